/*
 * Shows the lose screen when a level fails. OpenGameLoseUI hides the guide, tips and task UI, sets
 * the static gamelose flag and swaps the background music for the lose clip. It then dispatches
 * the game-end and null-weapon messages and slides the panel in. After 0.1 s it shows the
 * background and anchors it to the UI Root. The buttons either dispatch ExitGameRun and reopen the
 * mission UI, or load scene 2.
 */
using UnityEngine;

public class GameLoseUIManage : MonoBehaviour,IClearInterface {
	public GameTopUIManage gameTopUIManage;
	public TweenPosition myTweenPos;
	
	private UIManageScene uiManage;
	[SerializeField]
	private Transform bg;
	
	private PublicSenceData senceData;
	private PublicWeaponData weaponData;
	public AudioClip clip;
	
	public static bool gamelose;
	
	private static GameLoseUIManage instance = null;
	
	private Transform myTrans;
    private GameObject uiRoot;
	public static GameLoseUIManage Instance
	{
		get
		{
			return instance;
		}
		set
		{
			instance = value;
		}
	}
	
	// Use this for initialization
	void Awake()
	{
		instance = this;
		myTrans = transform;
		senceData = Camera.main.GetComponent<PublicSenceData>();
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		// Registration runs in Awake, so SwitchToSelectSceneMag.Instance must already exist when
		// this component wakes.
		SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
		uiManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
        uiRoot = GameObject.Find("UI Root");
	}
	
	public void ClearStaticReference()
	{
		instance = null;
	}
	
	public void OpenGameLoseUI()
	{
		senceData.guideMagScp.slide.gameObject.active = false;
		senceData.guideMagScp.touch.gameObject.active = false;
		if(uiManage.tipsUI != null)
		{
			uiManage.tipsUI.SetActiveRecursively(false);
		}
		GameObject senceTaskUI = GameObject.Find("SenceTaskUI");
		if(senceTaskUI != null)
		{
			senceTaskUI.gameObject.SetActiveRecursively(false);
			SenceTaskUI.isOpen = false;
		}
		gamelose = true;
			
		// Ads are queued only from level 2 on. DelayShowAds also checks that GameVar.ADFree is 0
		// when it fires 0.4 s later.
		if(GameVar.CurrentLevelNum > 1)
		{
			Invoke("DelayShowAds", 0.4f);
		}
		
		GameRunUIManage.Instance.CloseWeaponShop();
		SoundManage.Instance.bgAudio.loop = false;
         	SoundManage.Instance.PlayBgClip(clip);
		DispatchMessage.Instance().MessageDispatch(2, 0, Message.GameEndState, 0, null);
		DispatchMessage.Instance().MessageDispatch(2, 1, Message.TO_NULL_WEAPON, 0, null);
		
		uiManage.currentState = UIState.GameLoseUI;
		myTweenPos.PlayForward();
		// The background stays hidden until DelayOpen re-enables it and sets the full-screen
		// anchor 0.1 s later.
		bg.gameObject.active = false;
		UpdateUI();
		Invoke("DelayOpen",0.1f);
		
		// The event number is 800 plus the level, e.g. level 3 logs 803.
		Platform.FlurryLogEvent(800 + GameVar.CurrentLevelNum);
	}
	
	private void SetAnchor()
	{
		//调整界面 Anchor为全屏
	    UIWidget widget = myTrans.GetComponent<UIWidget>();
		widget.SetAnchor(uiRoot.transform);
		widget.leftAnchor.absolute = -2;
		widget.rightAnchor.absolute = 2;
		widget.topAnchor.absolute = 2;
		widget.bottomAnchor.absolute = -2;
	}
	
	
	void DelayShowAds()
	{
		if(GameVar.ADFree == 0)
		{
			Platform.ShowFullScreenSmall();
			Platform.ShowFeatureView();
		}
	}
	
	void DelayOpen()
	{
		bg.gameObject.active = true;
		SetAnchor();
	}
	
	public void CloseGameLoseUI()
	{
		myTweenPos.PlayReverse();
	}
	
	//重新开始战斗按钮
	public void AgainBtn()
	{
		DispatchMessage.Instance().MessageDispatch(2, 0, Message.ExitGameRun, 0, null);
		uiManage.OpenMissionUI();
	}
	//菜单按钮
	public void MenuBtn()
	{
		SwitchToSelectSceneMag.Instance.LoadingScene(2);
	}
	
	public void UpdateUI()
	{
		gameTopUIManage.UpdateUI();
	}
}
