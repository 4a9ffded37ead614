using UnityEngine;
/// <summary>
/// Battle-screen HUD singleton; the static instance is cleared through IClearInterface when the
/// select scene takes over.
/// </summary>
public class GameRunUIManage : MonoBehaviour,IClearInterface
{
	
	private static GameRunUIManage instance;
	
	public TweenPosition myTweenPos;
	public TweenPosition weaponPackageTweenPos;
	public UILabel moneyLabel;
	public UILabel gemsLabel;
	public UILabel scoreLabel;
	//血条
	public UISprite lifeSprite;
	public UISprite myLifeContainer;
	public UISprite myLifeSprite;
	public UILabel myLifeEffect;
	public UILabel myLifeNumber;
	
	private float playerlife;
	private int score;
	private float starNum;
	
	public Vector3 playerPos;
	public Quaternion playerRotation;
	
	public UISprite arrowUp;
	
	public Transform weaponBarScrollView;
	
	private float myTimer;
	const  float duration=0.2f;
	public UIManageScene uiManage;
	private float timerLimit;
	private PublicSenceData senceData;
	private PublicWeaponData weaponData;
	
	
	[SerializeField]private TweenScale gunAttackScale;
	[SerializeField]private AttackComboCount attackComboCount;
	[SerializeField] private GameObject aimSprite;
	
	public Transform grid;
	private Transform myTrans;
	public AudioClip clip;
	public const int WinCondition=50;
    private Vector3 relativePos;
	public static GameRunUIManage Instance {
		get { return GameRunUIManage.instance; }
		set { GameRunUIManage.instance = value; }
	}
	
	public WeaponToggleManage toggle;
	
	public delegate void ChangeOperateHandler();
	public static event ChangeOperateHandler changeOperateEvent;
	
	/// <summary>
	/// Event subscriptions happen here rather than in Start so they are in place before any coin or
	/// mini-game event fires on the first frame.
	/// </summary>
	void Awake(){
		
		GameRunUIManage.instance=this;
		myTrans=transform;
		
		ExecuteEnter.smallGameEvent += HideUIInSmallGame; 
		
		// In the face mini-game scene the small-game coin label is not updated; that scene tracks
		// hits through SetSGameHit instead.
		if(Application.loadedLevel!=(int)SCENEID.Scene02){
			GameVar.sGameCoinChangeEvent +=SetSmallGameCoin;	
		}
		
		GameVar.sGameCoinChangeEvent +=SetMoneyUI;
		WeaponToggleManage.weaponShopIndex=0;

        hasWin = false;
	}
	public void ClearStaticReference(){
		
		GameRunUIManage.instance=null;
	}
	void Start () 
	{
		PlayerSmothAtkState<Player>.attackCount = 0;
		if(Platform.IsAdsFree()){
			GameVar.SetADFree(1);
		}
		else{
			GameVar.SetADFree(0);
		}
		
		
		senceData=Camera.main.GetComponent<PublicSenceData>();
		weaponData=Camera.main.GetComponent<PublicWeaponData>();
        // Offset from the player root to the skill anchor, captured once so the unique-skill
        // effect can later be placed relative to wherever the root has moved.
        relativePos=skillPos.position-senceData.root.position;
		SwitchToSelectSceneMag.Instance.RegisterStaticReference(GameRunUIManage.instance);
		// Player life starts at 125 while the bar shows at most 100, so the first 25 points of
		// damage leave the bar full.
		GameVar.SetMyLife(125);
		GameVar.SetLife((float)GameVar.bossHealthy);
		GameVar.SetScore(0);
		GameVar.SetStarNum(0);
		GameVar.SetLevelGetCoins();
		GameVar.SetLevelGetExp();
		
		SetMoneyUI();
		SetGemsUI();
		SetScoreUI();
		SetPlayerLifeUI();
		SetMyLifeUI();
		myLifeContainer.gameObject.SetActiveRecursively(true);
		myLifeEffect.gameObject.SetActiveRecursively(false);

        weaponBar = weaponBarScrollView.FindChild("WeaponBar");
        showMode.spriteName = modeStr[0];
        showMode.MakePixelPerfect();
		
		Platform.HideFeatureView();
		
		GameVar.gemsNumberEvent += SetGemsUI;
		GameVar.coinNumberEvent += SetMoneyUI;
		OpenWeaponBar();
		LevelUpUIManage.onCloseLevelUp = null;
        RateUI.onCloseRate = null;
        FullSCreenClosed.onAdsClose = null;

        GameVar.gameWin = false;
		
		WeaponOperateMode mode=WeaponVar.operateMode;
		switch(mode){
		case WeaponOperateMode.First_Person:{
			operateFlag=false;
			showMode.spriteName = modeStr[1];
			break;
		}
		default:{
			operateFlag=true;
			showMode.spriteName = modeStr[0];
			break;
		}
		}
		
		if(ExecuteEnter.inSGameFace){
			GameVar.sGameHitEvent +=SetSGameHit;	
		}

        GameVar.exitGameRun = false;
        GameLoseUIManage.gamelose = false;
        GameWinUIManage.winTheGame = false;
	}
	
	void Update () 
	{
		// Displayed player life drains toward its target one point every 0.1 seconds instead of
		// jumping, e.g. a 10-point hit takes about one second to show.
		if(GameVar.GetMyLife() > GameVar.GetMyLifeTarget())
		{
			myLifeTimer -= Time.deltaTime;
			if(myLifeTimer < 0)
			{
				myLifeTimer = 0.1f;
				GameVar.ChangeMyLife(-1);
				SetMyLifeUI();
			}
		}

#if UNITY_EDITOR
        if (Input.GetKey(KeyCode.W))
        {
            uiManage.OpenGameWin();
        }
#endif
	}
	
	private bool flag=true;
	private float flagRotatePosy=-390f;
	private float flagPosStopy=-354f;
	
	/// <summary>
	/// The arrow flips only when the scroll view crosses y = -390; the flag keeps each rotation
	/// from being reapplied every frame.
	/// </summary>
	void LateUpdate(){
		if (weaponBarScrollView.localPosition.y >= flagRotatePosy && flag)
        {
			arrowUp.transform.eulerAngles=new Vector3(0f,0f,180f);
			flag=false;
        }
		else if(weaponBarScrollView.localPosition.y < flagRotatePosy && flag == false)
		{
			arrowUp.transform.eulerAngles=new Vector3(0f,0f,0f);
			flag=true;
		}
	}
	public void OpenGameRunUI()
	{
		uiManage.ActiveDragDropSurface();
		uiManage.currentState=UIState.GameRunUI;
		myTweenPos.PlayReverse();
        ResetGameRunUI();
		isFirst=true;
		myTimer=0;
	}
	
	public void SetShowMode(){
		showMode.spriteName="disanshijiao";
	}
	
	public void CloseGameRunUI()
	{
		uiManage.UnActiveDragDropSurface();
		myTweenPos.PlayForward();
		senceData.weaponPos.gameObject.active=false;
		DispatchMessage.Instance().MessageDispatch(2,(int)EntityName.m_weapon,Message.TO_NULL_WEAPON,0,null);
		DispatchMessage.Instance().MessageDispatch(2,(int)EntityName.m_boss,Message.STAND_TO_STANDUP,0.0f,null);
	}
	
	public void OpenWeaponPackage()
	{
		weaponPackageTweenPos.PlayForward();
	}
	
	public void CloseWeaponPackage()
	{
    }
	
	public void SetMoneyUI()
	{
		moneyLabel.text=GameVar.GetCoins().ToString();
	}
	public void SetGemsUI()
	{
		gemsLabel.text=GameVar.GetGems().ToString();
	}
	public void SetScoreUI()
	{
		score=GameVar.GetScore();
		scoreLabel.text=score.ToString();
	}
	public void SetPlayerLifeUI()
	{
		playerlife=GameVar.GetLife();
        // The boss bar fills as the boss loses health, capped at 0.9; e.g. 30 of 100 health left
        // gives (1 - 0.3) * 0.9 = 0.63.
        float val = (1f - playerlife / (float)GameVar.bossHealthy) * 0.9f;
		if (val >= 0.9f)
			val = 0.9f;
        lifeSprite.fillAmount = val;
    }

    bool isFirst = true;
	
	public void ShowBloodEffect(int val)
	{
		myLifeEffect.gameObject.SetActiveRecursively(true);
		// val is expected to be negative damage, so negating it prints e.g. "-15hp" for -15.
		myLifeEffect.text="-"+(-val)+"hp";
		myLifeEffect.alpha=1f;
		myLifeEffect.transform.localPosition=new Vector3(150,2,0);
		
		TweenAlpha tweenAlpha=myLifeEffect.GetComponent<TweenAlpha>();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.Play();
		
		TweenPosition tweenPos=myLifeEffect.GetComponent<TweenPosition>();
		tweenPos.ResetToBeginning();
		tweenPos.Play();
	}
	public void SetMyLifeUI()
	{
		int life=GameVar.GetMyLife();
		// Life above 100 is clamped so the fill never exceeds 1 and the text never shows more than
		// 100/100.
		if(life>=100){
			life=100;	
		}
		
		var uiValue=life/100f;
		myLifeSprite.fillAmount=uiValue;
		myLifeNumber.text=life+"/"+100;
	}
    public void CloseLife()
    {
        myLifeContainer.gameObject.SetActiveRecursively(false);
    }
	
	public void ExitEndlessMode()
	{
		CancelInvoke();
	}

    float myLifeTimer = duration;
	
	public void  UpdateGameRunUI(){
        
		SetPlayerLifeUI();
		SetMyLifeUI();
		SetScoreUI();
		
		// While the unique skill plays, the boss-defeat check is skipped so a kill during the
		// skill does not end the round.
		if(GameVar.UniqueSkillMode){
			return;	
		}
			
			// isFirst and hasWin together make the defeat branch run once per kill; hasWin stays
			// set until ResetEndlessMode clears it.
			if(isFirst && playerlife<1){
			if(hasWin){
				return;	
			}
			else{
			
			GameVar.UpdateKillCount();
			if(GameVar.inEndlessMode){
                    hasWin = true;
                    GameVar.gameWin=true;
				// A full-screen ad is shown at most once every 180 seconds of real time.
				if(Time.realtimeSinceStartup-UIManageScene.enterTime>180f){
					UIManageScene.enterTime=Time.realtimeSinceStartup;
					Platform.ShowFullScreenSmall();
				}
				
				// Reward comes after 1 second and the next boss after 5, so the coin effect
				// finishes before health is reset.
				Invoke("GetReward",1f);
				Invoke("ResetEndlessMode",5f);
			}
			else{
				
				isFirst=false;
				GameVar.exitGameRun=true;

                GameWinUIManage.winTheGame = true;
                GameVar.gameWin = true;
                
                SetDrops();

				CloseGameRunUI();
				senceData.weaponPos.gameObject.active=false;
				DispatchMessage.Instance().MessageDispatch(2,(int)EntityName.m_weapon,Message.TO_NULL_WEAPON,0,null);
				
				weaponData.trapPool.RecycleAll();
				DispatchMessage.Instance().MessageDispatch(2,(int)EntityName.m_boss,Message.STAND_TO_STANDUP,0.0f,null);
			}
		}
		}
	}
	
	private void SetDrops(){
		
		// Random.Range with ints excludes the upper bound, so value is 1, 2 or 3, one per
		// configured level drop.
		int value=Random.Range(1,4);
		int id=0;
		if(value==1){
			int one=GameLevelManage.gameLevelInfo.firstDrop;
			PropVar.SetPropNum(one,1);
			id=one;
		}
		else if(value==2){
			int two=GameLevelManage.gameLevelInfo.secondDrop;
			PropVar.SetPropNum(two,1);
			id=two;	
		}
		else if(value==3){
			int three=GameLevelManage.gameLevelInfo.thirdDrop;
			PropVar.SetPropNum(three,1);
			id=three;
		}
		
		uiManage.OpenDrops(ReadConfigTable.PropInfoDict[id].img);
	}
	
	public static bool hasWin;
	
	public static bool reset;
	
	private GameObject rebirthPre;
	private GameObject rebirthIns;
	
	private void ResetEndlessMode(){
		reset=true;
        GameVar.gameWin = false;
        hasWin=false;
		int levelNum=GameVar.GetUnlockedLevelNum();
		// Endless-mode boss stats are read from the config entry at the unlocked level number plus
		// 8000.
		int tempLevel=levelNum+8000;
		// The new boss health is at least WinCondition (50) and below the configured boss_energy,
		// since the int upper bound is exclusive.
		GameVar.bossHealthy = Random.Range(WinCondition, ReadConfigTable.GameLevelInfoDict[tempLevel].boss_energy);
		GameVar.SetLife((float)GameVar.bossHealthy);
		GameVar.SetMyLife(125);
		myLifeContainer.gameObject.SetActiveRecursively(true);
		myLifeEffect.gameObject.SetActiveRecursively(false);
		
		DispatchMessage.Instance().MessageDispatch(1,(int)EntityName.m_boss,Message.Attack_To_StandUp,0,null);
		UpdateGameRunUI();

        // The rebirth model is only shown at quality 200 or above; it is loaded once and
        // reactivated afterwards.
        if ((int)GlobalInf.CurrentQuality >= 200)
        {
 
            if (rebirthIns == null)
            {
                rebirthPre = Resources.Load("T_fuhuomoxing", typeof(GameObject)) as GameObject;
                rebirthIns = Instantiate(rebirthPre) as GameObject;
            }
            else
            {
                rebirthIns.SetActiveRecursively(true);
            }
            RaycastHit vHit;//用于记录碰撞结果
			// Cast down up to 50 units against layer mask 2048 (layer 11 only) to put the model on
			// the ground under the player.
			if (Physics.Raycast(senceData.root.position,Vector3.down, out vHit, 50, 2048)) {       					
                rebirthIns.transform.position=vHit.point; 
                rebirthIns.animation.Play("Take 001");

                Invoke("CloseAni", rebirthIns.animation["Take 001"].length);
            } 
           
           
        
        }

    }

    private void CloseAni()
    {

        rebirthIns.SetActiveRecursively(false);
    }
	private int coinNum;
	private void GetReward(){
		// Endless reward is one fifth of the boss health, truncated; e.g. health 123 gives 24
		// coins.
		coinNum=(int)(GameVar.bossHealthy/5f);
		
		GameObject tempGo=GameObject.Find("UI Root/CoinGemsEffect");
		Vector3 tempPos=Camera.main.WorldToScreenPoint(senceData.root.position);
		Vector3 pos=UICamera.currentCamera.ScreenToWorldPoint(tempPos);
		tempGo.GetComponent<CoinGemsEffect>().GetCoinEffect(pos,true);
		// Coins are credited 2 seconds after the effect starts so the count changes as the flying
		// coins arrive.
		Invoke("AddCoin",2f);
	}
	
	private void AddCoin(){
		GameVar.SetCoins(coinNum);
		
		
		
		// value runs 1 to 100, so values 1 to 19 give a 19% chance of a bonus prop with id 1001 to
		// 1033.
		int value=Random.Range(1,101);
		if(value<20){
			int propid=Random.Range(1001,1034);
			
			string propImg=ReadConfigTable.PropInfoDict[propid].img;
			uiManage.OpenDrops(propImg);
			
			PropVar.SetPropNum(propid,1);
		}
	}
	
	public void ResetGameRunUI(){
		GameVar.SetLife((float)GameVar.bossHealthy);
		GameVar.SetMyLife(125);
		myLifeContainer.gameObject.SetActiveRecursively(true);
		myLifeEffect.gameObject.SetActiveRecursively(false);
		GameVar.SetScore(0);
		GameVar.SetStarNum(0);
		GameVar.SetLevelGetCoins();
		GameVar.SetLevelGetExp();
		UpdateGameRunUI();
		
		
		SetGemsUI();
		SetMoneyUI();
		
	}
	
	
	public GameObject uniqueSkillPre;
	private GameObject uniqueSkillIns;
	public GameObject skillUIPre;
	private GameObject skillUIIns;
	
	public Transform skillPos;
	
	public void OpenUniqueSkill()
	{
		if(GameVar.playerInWind){
			return;	
		}
		
		// The skill UI and skill object are created once and reused; the sword directions are
		// wired to the UI's Left, Right, Top and Down children.
		if(skillUIIns==null){
			skillUIIns=Instantiate(skillUIPre) as GameObject;
			skillUIIns.transform.parent=uiManage.transform;
			skillUIIns.transform.localPosition=Vector3.zero;
			skillUIIns.transform.localScale=Vector3.one;
		}
		
		
		if(uniqueSkillIns==null){
			uniqueSkillIns=Instantiate(uniqueSkillPre) as GameObject;
			uniqueSkillIns.transform.position=senceData.root.position+relativePos;
			UniqueSkill uniSkillScript=uniqueSkillIns.GetComponent<UniqueSkill>();
			uniSkillScript.swordsDir[0]=skillUIIns.transform.FindChild("Left");
			uniSkillScript.swordsDir[1]=skillUIIns.transform.FindChild("Right");
			uniSkillScript.swordsDir[2]=skillUIIns.transform.FindChild("Top");
			uniSkillScript.swordsDir[3]=skillUIIns.transform.FindChild("Down");
			
			skillUIIns.SetActiveRecursively(false);
			skillUIIns.gameObject.active=true;
		}
		
		GameVar.UniqueSkillMode=true;
		CloseWeaponPackage();
		
		DispatchMessage.Instance().MessageDispatch(2,(int)EntityName.m_weapon,Message.TO_NULL_WEAPON,0,null);
		
		senceData.guideMagScp.slide.gameObject.active=false;
		senceData.guideMagScp.touch.gameObject.active=false;
		uiManage.tipsUI.SetActiveRecursively(false);
		
	}
	public void ShowComboCount(int count)
	{
		if(!attackComboCount.gameObject.active)
		{
			NGUITools.SetActive(attackComboCount.gameObject,true);
		}
		attackComboCount.ShowComboCount(count);	
	}
	
	public void CloseComboCount()
	{
		attackComboCount.CloseComboCount();	
	}
	
	
	public void SwitchToWeaponShop()
	{
		SoundManage.Instance.PlayOneShot(clip);
		if(ThirdGuideUI.inGuide){
			ThirdGuideUI.openWeaponShop=true;	
		}
		
		// Opening the shop reparents it under the weapon bar so it slides with the bar, and
		// repoints the arrow button to close it again.
		if(!openWeaponShop)
		{
			// On low quality the shop open and close paths call low-quality hooks and force a
			// garbage collection.
			if((int)GlobalInf.CurrentQuality<200){
				uiManage.LowWeaponShopOpen();
				System.GC.Collect();
			}
			
			uiManage.weaponShop.transform.parent=weaponBar;
			SetButtonScroll(false);
			openWeaponShop=true;
			SetTweenHigh();
			
			weaponBarTweenPos.enabled=true;
			weaponBarTweenPos.ResetToBeginning();
			weaponBarTweenPos.PlayForward();
			toggle.ActiveBgs();
			arrowButton.onClick.Clear();
			arrowButton.onClick.Add(new EventDelegate(SwitchToWeaponShop));
			uiManage.weaponShop.GetComponent<WeaponShopUIManage>().UpdateWeaponShop();
		}
		else
		{
			if(ThirdGuideUI.inGuide){
				ThirdGuideUI.closeWeaponShop=true;	
			}
			
			CloseWeaponShop();
			arrowButton.onClick.Clear();
			arrowButton.onClick.Add(new EventDelegate(OpenWeaponBar));
			openWeaponShop=false;
			toggle.CloseAll();
			if((int)GlobalInf.CurrentQuality<200){
				// Low-quality close restores normal time scale before returning to play.
				Time.timeScale=1;
				uiManage.LowWeaponShopClose();
				System.GC.Collect();
			}
		}
	}
	
	public void PauseTime()
	{
		uiManage._tipUI.GetComponent<PauseUIControl>().OpenPauseUI();
	}
	
	private void RestoreWeaponShopParent(){
		
		uiManage.weaponShop.transform.parent=uiManage._gameRunUI.transform;	
	}
	
	public void SetButtonScroll(bool dragable)
	{
		weaponBar.transform.FindChild("5More").GetComponent<UIDragScrollView>().enabled=dragable;
	}
	
	public void CloseWeaponShop()
	{
		weaponBarTweenPos.enabled=true;
		weaponBarTweenPos.PlayReverse();
		SetButtonScroll(true);
	}
	
	private static bool operateFlag=true;
	/// <summary>
	/// Toggles between first-person and command view; the mode event and saved preference are only
	/// touched when a UI button triggered the call.
	/// </summary>
	public void ChangeOperateMode()
	{
		if(UIButton.current!=null){
			if(changeOperateEvent!=null){
				GameVar.finishChangeOperMiss=true;
				changeOperateEvent();
				PlayerPrefs.SetInt(GameVar.str[24],1);
			}
		}
		
		if(Application.loadedLevel==(int)SCENEID.Scene02){
			ThirdGuideUI.firstPerson=true;	
		}
		
		WeaponOperateMode mode=WeaponVar.operateMode;
		switch(mode){
		case WeaponOperateMode.First_Person:{
			operateFlag=false;
			WeaponVar.ChangeOperateMode(WeaponOperateMode.Commond);
			showMode.spriteName="disanshijiao";
			break;
		}
		default:{
			DispatchMessage.Instance().MessageDispatch(0,(int)EntityName.m_boss,Message.RUN_FORREST_RUN,0,null);
			operateFlag=true;
			WeaponVar.ChangeOperateMode(WeaponOperateMode.First_Person);
			showMode.spriteName="diyishijiao";
			break;
		}
		}  
  
		showMode.MakePixelPerfect();
	}
	
	public void ShowSniperAim(bool show)
	{
		NGUITools.SetActive(aimSprite.gameObject,show);	
	}
	
	public UIButton arrowButton;
	
	public UIPlayTween playTween;
	
	public UISprite showMode;
	
	private string[] modeStr=new string[]{"disanshijiao","diyishijiao"};
	
	private bool weaponBarOpen=false;
	
	[SerializeField]private TweenPosition weaponBarTweenPos;
	private Transform weaponBar;
	public bool openWeaponShop;
	
	/// <summary>
	/// The bar moves from bottom to middle normally, or middle to high when the shop is open; each
	/// call toggles the tween direction.
	/// </summary>
	public void OpenWeaponBar(){
		SoundManage.Instance.PlayOneShot(clip);
		if(openWeaponShop){
			SetTweenHigh();
		}
		else{
			SetTweenLow();
		}
		
		if(!weaponBarOpen){
			weaponBarTweenPos.enabled=true;
			weaponBarTweenPos.PlayForward();
			weaponBarOpen=true;
		}
		else{
			weaponBarTweenPos.enabled=true;
			weaponBarTweenPos.PlayReverse();
			weaponBarOpen=false;
		}
	}
	
	private void SetTweenHigh(){
		
	weaponBarTweenPos.from=middlePos;
	weaponBarTweenPos.to=highPos;
	
	}
	private void SetTweenLow(){
		
		weaponBarTweenPos.from=bottomePos;
		weaponBarTweenPos.to=middlePos;
	}
	
	private Vector3 middlePos=new Vector3(0f,49f,0f);
	private Vector3 highPos=new Vector3(0f,467f,0f);
	private Vector3 bottomePos=new Vector3(0f,-37f,0f);
	
	public GameObject sGamePre;
	private Transform sGameShow;
	private UILabel sGameCoinLabel;
	private UILabel sGameHitLabel;
	
	/// <summary>
	/// Hides the normal HUD panels and creates the mini-game counter once, with position and name
	/// set per mini-game scene.
	/// </summary>
	public void HideUIInSmallGame(){
		Transform firstP=myTrans.FindChild("First_Person");
		NGUITools.SetActive(firstP.gameObject,false);
		Transform right=myTrans.FindChild("RightContent");
		NGUITools.SetActive(right.gameObject,false);
		Transform bottomScroll=myTrans.FindChild("BottomScrollView");
		NGUITools.SetActive(bottomScroll.gameObject,false);
		Transform leftTop=myTrans.FindChild("LeftTopContent");
		NGUITools.SetActive(leftTop.gameObject,false);
		
		if(sGameShow==null){
			GameObject sGameIns=Instantiate(sGamePre) as GameObject;
			sGameShow=sGameIns.transform;
			sGameShow.parent=myTrans;
			sGameShow.localScale=Vector3.one;
			
			if(Application.loadedLevel==(int)SCENEID.Scene03){
				sGameShow.localPosition=new Vector3(-131,350,0) ;
				sGameShow.name="SGameFps";
			}
			else if(Application.loadedLevel==(int)SCENEID.Scene02){
				sGameShow.localPosition=new Vector3(-153,368,0) ;
				sGameShow.name="SmallGameShow";
			}
			else if(Application.loadedLevel==(int)SCENEID.Scene01){
				sGameShow.localPosition=new Vector3(-148,367,0) ;
				sGameShow.name="SmallGameShow";
			}
		}
	}
	
	private void SetSmallGameCoin(){
		
		if(ExecuteEnter.inSGameFace){
			return;
		}
		
		// The counter is looked up by the name HideUIInSmallGame gave it, which depends on whether
		// the FPS mini-game is active.
		if(sGameShow==null){
			if(!ExecuteEnter.inSGameFPS){
				sGameShow=myTrans.FindChild("SmallGameShow");
			}
			else{
				sGameShow=myTrans.FindChild("SGameFps");
			}
		}
		
		if(sGameCoinLabel==null){
		  	sGameCoinLabel=sGameShow.FindChild("CoinCount/Label").GetComponent<UILabel>();
		}
		
		sGameCoinLabel.text=GameVar.smallGameCoinCount.ToString();
	}

	private void SetSGameHit(){
		
		sGameHitLabel=myTrans.FindChild("SmallGameShow/bg/Label").GetComponent<UILabel>();
		sGameHitLabel.text=GameVar.SGameHitCount.ToString();
	}
	
	private bool timePause;
	
	/// <summary>
	/// Toggles between a full pause (time scale 0) and normal speed.
	/// </summary>
	public void TimeButton()
	{
		if(!timePause)
		{
			Time.timeScale=0f;
			timePause=true;
		}
		else
		{
			Time.timeScale=1f;
			timePause=false;
		}
	}
}
