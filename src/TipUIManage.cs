/*
 * Pauses and resumes gameplay around an in-game tip panel. Opening stores the current UI state,
 * sets GameTipUI and plays the scale tween; after delayBgTime it shows the background and sets
 * timeScale to 0. Closing restores timeScale 1 and reverses the tween. Continue also restores the
 * stored state, Reset sends messages to the weapon and boss entities, and Menu loads the
 * level-select scene.
 */
using UnityEngine;

public class TipUIManage : MonoBehaviour
{
	[SerializeField]private TweenScale _tweenScale;
	private Transform  _myTransform;
	[SerializeField]private Transform bg;

	public UIManageScene uiManage;
	
	private PublicSenceData senceData;
	private PublicWeaponData weaponData;
	[SerializeField] private float delayBgTime=0.2f;
	

	void Awake()
	{
		_myTransform=transform;
	}

	void Start()
	{
		senceData=Camera.main.GetComponent<PublicSenceData>();
		weaponData=Camera.main.GetComponent<PublicWeaponData>();
	}

	void Update()
	{

	}

	#region Function Of In Game Tip
	public void OpenTipUI()
	{
		Invoke("DelayShowBg",delayBgTime);
		// Saved before switching so that ContinueBtn can return to it.
		uiManage.previousState=uiManage.currentState;
		uiManage.currentState=UIState.GameTipUI;
		_tweenScale.PlayForward();
	}

	void DelayShowBg()
	{
		NGUITools.SetActive(bg.gameObject,true);
		// Pausing with timeScale 0 halts gameplay; it starts once the panel is shown, since the
		// Invoke above waits on scaled time.
		Time.timeScale=0;
	}
	
	public void CloseTipUI()
	{
		Invoke("DelayCloseBg",delayBgTime);
		// Time resumes at once, so DelayCloseBg can fire after delayBgTime of scaled time.
		Time.timeScale=1;
		_tweenScale.PlayReverse();
		NGUITools.SetActive(bg.gameObject,false);
	}

	void DelayCloseBg()
	{
		NGUITools.SetActive(bg.gameObject,false);
	}
	
	public void ResetBtn()
	{
		Time.timeScale=1;
		CloseTipUI();
		senceData.weaponPos.gameObject.active=false;
		DispatchMessage.Instance().MessageDispatch((int)EntityName.m_uimanage,(int)EntityName.m_weapon,Message.TO_NULL_WEAPON,0,null);
		DispatchMessage.Instance().MessageDispatch((int)EntityName.m_uimanage,(int)EntityName.m_boss,Message.STAND_TO_STANDUP,0,null);
	}
	public void ContinueBtn()
	{
		CloseTipUI();
		uiManage.currentState=uiManage.previousState;
	}
	public void MenuBtn()
	{
		SwitchToSelectSceneMag.Instance.LoadingScene((int)SCENEID.SelectLevel);
		Time.timeScale=1;
	}
	#endregion
}
