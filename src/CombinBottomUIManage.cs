/*
 * Bottom bar of the combine screen: once GameVar.adFreeEvent fires, its slide tween starts from y
 * -350; its button sets SceneNum 7 and calls NoEnergySence.
 */
using UnityEngine;

public class CombinBottomUIManage : MonoBehaviour {

	public TweenPosition tweenPos;
	
	Vector3 ADFreePos = new Vector3(0, -350, 0);
	// Use this for initialization
	void Start () {	
		GameVar.adFreeEvent += this.SetUIAnchor;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetUIAnchor()
	{
		tweenPos.from = ADFreePos;
	}
	public void SwitchToFitRoom()
	{
		SelectLevelSenceManage.Instance.SceneNum = 7; 
		SelectLevelSenceManage.Instance.NoEnergySence();
		SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
	}
}
