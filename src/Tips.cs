/*
 * Moves the tip to a local position and hides it showTime seconds later. Opening it again cancels
 * the pending hide, so the timer restarts.
 */
using UnityEngine;

// 提示框：子物体 UILabel 显示文字，OpenTips 后显示一会儿自动隐藏
public class Tips : MonoBehaviour
{
	public float showTime = 2f;

	public void OpenTips(Vector3 pos)
	{
		transform.localPosition = pos;
		CancelInvoke("CloseTips");
		Invoke("CloseTips", showTime);
	}

	public void SetTips(string desc)
	{
		GetComponentInChildren<UILabel>().text = desc;
	}

	void CloseTips()
	{
		gameObject.SetActiveRecursively(false);
	}
}
