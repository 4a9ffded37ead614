/*
 * When the ad-free event fires, re-anchors this bottom panel through the select-level UI manager
 * and moves its position tween's start point to y = -347.
 */
using UnityEngine;

public class BottomContainerManage : MonoBehaviour {

	
	private Transform _myTransform;
	public UIManageSelectLevel uiManage;
	
	private Vector4 botUIAnchor = new Vector4(1, -1, 0 ,106);
	private Vector3 tweenPos=new Vector3(0,-347,0);
	void Awake () {

        _myTransform = transform;
    }
	
	void Start ()
	{
		// Subscribed in Start, after Awake has cached the transform that SetUIAnchor reads.
		GameVar.adFreeEvent +=new GameVar.ADFreeHandler(SetUIAnchor);
	}

    // Update is called once per frame
    void Update ()
	{
	}

	public void SetUIAnchor()
	{
		uiManage.SetUIAnchor(_myTransform.gameObject , _myTransform.parent, botUIAnchor);
		_myTransform.GetComponent<TweenPosition>().from = tweenPos;
	}
}
