/*
 * Slides the limited-time shop panel in or out with its TweenPosition. While the panel is open, a
 * once-a-second countdown runs from the start time saved under firstTimeShopping. When the time is
 * up or the shop has been bought, the panel is switched off.
 */
using UnityEngine;
using System.Collections;

// 48 小时限时商店弹窗：倒计时，到期或已购买则隐藏
public class TimeShoppingManage : MonoBehaviour
{
	[SerializeField]
	private TweenPosition tweenPos;
	public UILabel timeLabel;

	public void OpenTimeShopping()
	{
		tweenPos.PlayForward();
		StopAllCoroutines();
		StartCoroutine(CountDown());
	}

	public void CloseTimeShopping()
	{
		StopAllCoroutines();
		tweenPos.PlayReverse();
	}

	IEnumerator CountDown()
	{
		long start = long.Parse(PlayerPrefs.GetString("firstTimeShopping", System.DateTime.Now.Ticks.ToString()));
		// Ticks are 100 ns, so dividing by 10,000,000 gives seconds, and 172800 s is 48 h. For
		// example, 3 h 30 min in gives 172800 − 12600 = 160200, shown as 44:30:00. With no saved
		// start, the start is now, so the full 48 h remain.
		long timeRemain = 172800 - (System.DateTime.Now.Ticks - start) / 10000000;
		while(timeRemain > 0 && !GameVar.GetTimeShopping())
		{
			timeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", timeRemain / 3600, timeRemain / 60 % 60, timeRemain % 60);
			yield return new WaitForSeconds(1);
			timeRemain = 172800 - (System.DateTime.Now.Ticks - start) / 10000000;
		}
		NGUITools.SetActive(gameObject, false);
	}
}
