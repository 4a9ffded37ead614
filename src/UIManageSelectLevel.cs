/*
 * Runs the level-select scene's UI: Awake resets guide and delegate state and frees unused assets,
 * and Start sets the ad-free flag, seeds the static stateStack with SelectLevelUI, subscribes
 * anchor and energy handlers, and may advance the level and run the staged function-unlock
 * sequence. Panels come from prefabs: each is instantiated on first open, cached in a private
 * field, and only reactivated on later opens. Many Open methods push a UIState onto stateStack,
 * while others only set currentState. When Escape is pressed, Update peeks at the top of the stack
 * and calls the matching panel's close method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIManageSelectLevel : MonoBehaviour
{
	public GameObject moneyShopPre;
	/// <summary>
	/// Null until the first OpenMoneyShopUI call instantiates moneyShopPre; later opens reactivate
	/// this same instance. The other private fields paired with a prefab follow the same pattern.
	/// </summary>
	private GameObject _moneyShopUI = null;
	
	public GameObject _selectLevelBottomUI;
	
	public GameObject _selectLevelUI;
	
	public GameObject levelRewardPre;
	private GameObject _levelRewardUI = null;
	
	public GameObject lotteryPre;
	private GameObject _lotteryUI = null;
	
	public GameObject combinPre; 
	private GameObject _combinUI = null;
	
	public GameObject _quitGameUI;
	public GameObject _missionUI;
	
	public GameObject achvPre;
	private GameObject _achievementUI = null;
	
	public GameObject _dailyLandUI;
	
	public GameObject _giftShopping;
	
	public GameObject _gemsPriceUI;
	
	public TopContainerUIManage _gameTopUI;
	private Transform _transfrom;
	
	/// <summary>
	/// previousState is written only by OpenMoneyShopUI, so that closing the money shop with Escape
	/// restores whatever state was current when it opened.
	/// </summary>
	public UIState currentState = UIState.SelectLevelUI;
	public UIState previousState = UIState.SelectLevelUI;
	public CoinGemsEffect coinGemsEffect;
	
	/// <summary>
	/// Static, so it is shared by every instance of this class and keeps its contents across scene
	/// loads. Start pushes SelectLevelUI, and Escape on SelectLevelUI clears the stack.
	/// </summary>
	public static Stack<UIState> stateStack = new Stack<UIState>();
	
	public GameObject weaponShopPre;
	private WeaponShopUIManage weaponShop = null;
	
	public GameObject revEnergyUI;
	private RecoverEnergyUI recoverEnergyUI = null;
	
	public GameObject endModePre;
	private EndlessModeUI endlessModeUI = null;
	
	public GameObject sGamePre;
	private SGameUI sGameUI = null;
	
	public GameObject taskPre;
	private TaskUI taskUI = null;
	
	public GameObject weaponInfoPre;
	private WeaponInfoUI weaponInfoUI = null;
	
	public GameObject weaponRecomPre;
	private GameObject weaponRecommUI = null;
	
	public GameObject unlockFuncPre;
	private GameObject unlockFuncUI = null;
	
	public GameObject tipsUI;
	
	public WinLotteryUIManage winLotteryUI;
	
	public AudioClip clip;
	
	/// <summary>
	/// Set by UnlockFunc whenever it shows an unlock popup; OpenMission reads it to skip the
	/// mission panel in that case.
	/// </summary>
	private bool isUnlock = false;
	
	/// <summary>
	/// Indexed by the unlock step read before UnlockFunc advances it; UnlockFunc uses indices 0 and
	/// 2 through 6.
	/// </summary>
	private string[] unlockSpriteStr = {
		"special",
		"diyishijiao",
		"fittingroom",
		"endless",
		"lottery",
		"lv",
		"ui_bt_zhuye03",
	};
	
	void Awake()
	{
		// Awake runs before Start, so the guide flag and delegate clearing below happen before
		// Start subscribes this scene's adFreeEvent and energyNumberEvent handlers.
		_transfrom = transform;
		
		GameGuideManage.InGuide = false;
		
		GameVar.ClearDelegate();

		// Runs on every load of this scene: unused assets are unloaded first, and then a full
		// garbage collection is forced.
		Resources.UnloadUnusedAssets();

		System.GC.Collect();
	}
	
	// Use this for initialization
	void Start ()
	{
		// Resets the mode flags so the level-select screen always starts outside small-game, FPS,
		// face and endless modes.
		GameVar.inSmallGame = false;
		
		GameVar.inEndlessMode = false;
		
		ExecuteEnter.inSmallGameMode = false;
		ExecuteEnter.inSGameFPS = false;
		ExecuteEnter.inSGameFace = false;
		
		// Ads are off when there is no network access or the platform reports the game as ad-free;
		// otherwise the flag is 0 and the feature view is shown.
		if (!Platform.IsNetworkAccess() || Platform.IsAdsFree()) {
			GameVar.SetADFree (1);
		}
		else {
			GameVar.SetADFree (0);
			Platform.ShowFeatureView();
		}
		
		currentState = UIState.SelectLevelUI;
		
		stateStack.Push(UIState.SelectLevelUI);
		
		// When already ad-free, the two containers are re-anchored now; the subscriptions below
		// repeat the same call whenever adFreeEvent fires later.
		if (GameVar.ADFree == 1) {
			_selectLevelBottomUI.GetComponent<BottomContainerManage>().SetUIAnchor();
	        _selectLevelUI.GetComponent<GameSelectLevelUIMag>().SetUIAnchor ();
		}
		
		GameVar.adFreeEvent += _selectLevelBottomUI.GetComponent<BottomContainerManage>().SetUIAnchor;
		GameVar.adFreeEvent += _selectLevelUI.GetComponent<GameSelectLevelUIMag>().SetUIAnchor;
		
		// After a cleared level the level number moves up by one and is capped at 100, so 99
		// becomes 100 and 100 stays 100. The mission panel is activated here, before the delayed
		// OpenMission.
		if(GameVar.nextLevel){
			GameVar.CurrentLevelNum++;
            if (GameVar.CurrentLevelNum > 100)
                GameVar.CurrentLevelNum = 100;

			NGUITools.SetActive (_missionUI.gameObject, true);
		}

		//新手引导开始的时候跳过 能量引导
		if (!GameGuideManage.guideEnergy)
		{
            // UnlockFunc runs before the 0.5 s delayed OpenMission, so any unlock popup has
            // already set isUnlock by the time OpenMission checks it. When guideEnergy is set,
            // nextLevel is not cleared here.
            UnlockFunc();
			if(GameVar.nextLevel){
				GameVar.nextLevel = false;
				this.Invoke("OpenMission",0.5f);
			}
		}

        // OpenRecoverEnergyUI is the handler; it opens only when recoverEnergyFlag is negative.
        GameVar.energyNumberEvent += OpenRecoverEnergyUI;

		SoundManage.Instance.bgAudio.loop = true;
		SoundManage.Instance.PlayBgClip(clip);
	}
	
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is ignored entirely while a guide or a lottery draw is running.
			if (GameGuideManage.InGuide)
			{
				return;
			}

            if (LotteryUIManage.inLottery)
            {
                return;
            }
			
			// Peek does not remove the entry, so this method only reads the top of the stack and
			// never pops it.
			currentState = stateStack.Peek();
			
			switch(currentState)
			{
				case UIState.SelectLevelUI:
	                // Escape on the base screen sets SceneNum to 1, empties the stack and hands
	                // control to NoEnergySence.
	                SelectLevelSenceManage.Instance.SceneNum = 1;
					stateStack.Clear();
		            SelectLevelSenceManage.Instance.NoEnergySence();
					break;
				case UIState.CombinUI:
					_combinUI.GetComponent<GameCombinUIMag>().SwitchToSelectLevelUI();
					currentState = UIState.SelectLevelUI;
					break;
				case UIState.LotteryUI:
					_lotteryUI.GetComponent<LotteryUIManage>().SwitchToSelectLevelUI();
					currentState = UIState.SelectLevelUI;
					break;
				case UIState.LevelRewardUI:
					_levelRewardUI.GetComponent<LevelRewardUIManage>().BackBtn();
					currentState = UIState.SelectLevelUI;
					break;
				case UIState.MoneyShopUI:
					_moneyShopUI.GetComponent<MoneyShopUIManage>().CloseMoneyShopUI();
					// Restores the state saved by OpenMoneyShopUI instead of always returning to
					// SelectLevelUI.
					currentState = previousState;
					break;
				case UIState.GameQuitUI:
					_quitGameUI.GetComponent<QuitGameUI>().BackBtn();
					currentState = UIState.SelectLevelUI;
					break;
				case UIState.GameMissionUI:
					_missionUI.GetComponent<GameMissionUIMag>().OpenOrCloseMissionUI(false);
					currentState = UIState.SelectLevelUI;
					break;
				case UIState.DailyBonus:
					CloseDailyLandUI();
					currentState = UIState.SelectLevelUI;
					break;
				case UIState.AchievementUI:
					CloseAchievementUI();
					currentState = UIState.SelectLevelUI;
					break;
				case UIState.WeaponShopUI:
					weaponShop.SwitchToSelectLevel();
					currentState = UIState.SelectLevelUI;
					break;	
				case UIState.GemsPriceUI:
					CloseGemsPriceUI();
					// OpenCombinUI finds the gems price panel inside the combin UI, so closing it
					// returns to CombinUI.
					currentState = UIState.CombinUI;
					break;
				case UIState.TaskUI:
					// This case and several below do not assign currentState, which keeps the
					// value just peeked.
					CloseTaskUI ();
					break;
				
				case UIState.SgameUI:
					CloseSGameUI();
					break;
				
				case UIState.EndlessUI:
					CloseEndlessModeUI();
					break;
				
				case UIState.RecovEnergy:
					recoverEnergyUI.CloseRecoverEnergyUI();
					// The energy panel is parented beside the mission panel, and closing it
					// returns currentState to GameMissionUI.
					currentState = UIState.GameMissionUI;
					break;
				
				case UIState.WeaponRecommend:
					weaponRecommUI.GetComponent<WeaponRecommend>().CloseWeaponRecomUI ();
					break;
					
				case UIState.WeaponInfoUI:
					weaponInfoUI.CloseWeaponInfoUI ();
					break;
				
				case UIState.FunUnlock:
					unlockFuncUI.GetComponent<UnlockGameFunc>().CloseUnlockGameFunc ();
					break;
				
				// 奖励界面back按钮处理大破头
				case UIState.LotteryReward:
				// All three reward states share the single win-lottery panel and close it the same
				// way.
				case UIState.CombinReward:
				case UIState.TaskReward:
					winLotteryUI.CloseWinLotteryUI();
					break;
			}
		}
	}
	
	public void OpenLotteryUI ()
	{
		// Create-or-reactivate, then push the state, then tell the panel to open. Several other
		// Open methods here repeat this order.
		if (_lotteryUI == null) {
			_lotteryUI = Instantiate (lotteryPre) as GameObject;
		} else {
			_lotteryUI.SetActiveRecursively (true);
		}
		
		stateStack.Push(UIState.LotteryUI);
		
		_lotteryUI.GetComponent<LotteryUIManage> ().OpenLotteryUI ();
	}
	
	public void OpenLevelAward ()
	{
		if (_levelRewardUI == null) {
			_levelRewardUI = Instantiate (levelRewardPre) as GameObject;
		} else {
			_levelRewardUI.SetActiveRecursively (true);
		}
		
		stateStack.Push(UIState.LevelRewardUI);
		
		_levelRewardUI.GetComponent<LevelRewardUIManage> ().OpenLevelRewardUI ();
	}
	
	public void OpenCombinUI ()
	{
		// The prefab root itself is not cached; only its "CombinUI" child is. Later opens
		// reactivate that child only.
		if (_combinUI == null) {
			GameObject _combinRoot = Instantiate (combinPre) as GameObject;
			_combinRoot.transform.localScale = Vector3.one;
			_combinRoot.transform.localPosition = Vector3.zero;
			_combinUI = _combinRoot.transform.Find ("CombinUI").gameObject;
			// Overwrites the inspector-assigned _gemsPriceUI with the instance nested in the new
			// combin UI, so that CloseGemsPriceUI reaches this copy.
			_gemsPriceUI = _combinUI.transform.Find ("CullsionPanel/GemsPriceUI").gameObject;
		} else {
			_combinUI.SetActiveRecursively (true);
		}
		
		stateStack.Push(UIState.CombinUI);
		
		_combinUI.GetComponent<GameCombinUIMag> ().OpenOrCloseCombinUI (true);
	}
	
	/// <summary>
	/// Called by name through Invoke from Start. It does nothing if an unlock popup was shown in
	/// this scene.
	/// </summary>
	void OpenMission ()
	{
        if (!isUnlock)
        {
            _missionUI.GetComponent<GameMissionUIMag>().OpenOrCloseMissionUI(true);
			OpenWeaponRecom();
        }
	}

	/// <summary>
	/// Looks for a locked weapon to recommend, scanning the two weapon tiers that follow the
	/// player's level in tens. Nothing happens until more than 3 levels are unlocked.
	/// </summary>
	public void OpenWeaponRecom(bool funUnlock = false)
	{
		if (GameVar.GetUnlockedLevelNum() > 3)
		{
			bool isOpened = false;
			int level = (int)GameVar.GetLevels();
			// Worked example: level 25 gives startIndex 3 and endIndex1 5, so tiers 3 and 4 are
			// scanned. Level 95 gives 10 and 12, capped to 11, so only tier 10 is scanned. Level
			// 100 gives 11 and 11, so the loop does not run.
			int startIndex = level/10 + 1;
			int endIndex1 = startIndex + 2;
			if (endIndex1 > 11)
			{
				endIndex1 = 11;
			}
			for(int i = startIndex; i < endIndex1; i++)
			{
			    // The first locked weapon found in dictionary enumeration order wins for each
			    // tier.
			    foreach (KeyValuePair<int, WeaponInfo> kvp in ReadConfigTable.WeaponInfoDict)
				{
					if (kvp.Value.weaponLevel == i)
					{
						if (!WeaponVar.WeaponIsUnlock(kvp.Key))
						{
							if (weaponRecommUI == null)
							{
								weaponRecommUI = Instantiate(weaponRecomPre) as GameObject;
								// funUnlock chooses the parent, the UI Root instead of the mission
								// panel's parent, but only when the panel is first created; a
								// reused panel keeps its original parent.
								if(!funUnlock)
									weaponRecommUI.transform.parent = _missionUI.transform.parent;
								else
									weaponRecommUI.transform.parent = GameObject.Find("UI Root").transform;
								weaponRecommUI.transform.localScale = Vector3.one;
							}
							else
							{
								weaponRecommUI.SetActiveRecursively(true);
							}
							
							isOpened = true;
							weaponRecommUI.GetComponent<WeaponRecommend>().OpenWeaponRecomUI(kvp.Key);
							// This break leaves only the foreach; isOpened then ends the outer
							// tier loop.
							break;
						}
					}
				}
				
				if (isOpened)
				{
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Steps through a fixed unlock sequence stored by GameVar. Each step fires only when the
	/// unlocked-level count equals its trigger: 0 at 2, 2 at 3, 3 at 5, 4 at 6, 5 at 7 and 6 at 9.
	/// It then logs an event, stores the next step, shows the unlock popup and sets isUnlock.
	/// </summary>
	public void UnlockFunc()
    {
        int unlockOprt = GameVar.GetUnlockFunc();
		// 7 is the final step, reached from step 6. A stored value of 1 matches no branch below
		// and returns without effect.
		if (unlockOprt == 7) {
			return;	
		}
        int unlockLevel = GameVar.GetUnlockedLevelNum();
		if (unlockOprt == 0)
        {
	        if (unlockLevel == 2)
	        {
				OpenWeaponRecom(true);
				Platform.FlurryLogEvent(101);
                GameVar.SetUnlockFunc(1);

                // Only this branch falls back to the mission panel's parent when no guide UI is
                // present. The other branches either parent under the guide if one is found or
                // leave the new instance unparented.
                if (unlockFuncUI == null)
                {
                    unlockFuncUI = Instantiate(unlockFuncPre) as GameObject;

                    GameObject guide = GameObject.Find("GuideUI(Clone)");
                    if (guide != null)
                    {
                        unlockFuncUI.transform.parent = guide.transform;
                    }
                    else
                    {
                        unlockFuncUI.transform.parent = _missionUI.transform.parent;
                    }
                    unlockFuncUI.transform.localScale = Vector3.one;
                    unlockFuncUI.transform.localPosition = Vector3.zero;
                }
                else 
                {
                    unlockFuncUI.SetActiveRecursively(true);
                }
                // unlockOprt still holds the step read before SetUnlockFunc, so step 0 shows
                // unlockSpriteStr[0] even though the stored step is now 1.
                unlockFuncUI.GetComponent<UnlockGameFunc>().OpenUnlockGameFunc (unlockSpriteStr[unlockOprt]);
				// Each branch highlights a different button index, and step 6 highlights none.
				_selectLevelUI.GetComponent<GameSelectLevelUIMag>().ShowLight(0);
				isUnlock = true;
            }
        }
        else if (unlockOprt == 2)
        {
            if (unlockLevel == 3)
            {
				OpenWeaponRecom(true);
				Platform.FlurryLogEvent(103);
                GameVar.SetUnlockFunc(3);
								
				if (unlockFuncUI == null)
				{
					unlockFuncUI = Instantiate(unlockFuncPre) as GameObject;
					
					GameObject guide = GameObject.Find ("GuideUI(Clone)");
					if(guide != null)
					{
						unlockFuncUI.transform.parent = guide.transform;	
						unlockFuncUI.transform.localScale = Vector3.one;
						unlockFuncUI.transform.localPosition = Vector3.zero;
					}
				}
				else 
				{
					unlockFuncUI.SetActiveRecursively(true);
				}
                unlockFuncUI.GetComponent<UnlockGameFunc>().OpenUnlockGameFunc (unlockSpriteStr[unlockOprt]);
				_selectLevelUI.GetComponent<GameSelectLevelUIMag>().ShowLight(1);
				isUnlock = true;
            }
        }
		else if(unlockOprt == 3)
		{
			if (unlockLevel == 5)
            {
				OpenWeaponRecom(true);
				Platform.FlurryLogEvent(104);
                GameVar.SetUnlockFunc(4);
				
				if (unlockFuncUI == null)
                {
                    unlockFuncUI = Instantiate(unlockFuncPre) as GameObject;
                }
                else 
                {
                    unlockFuncUI.SetActiveRecursively(true);
                }
                unlockFuncUI.GetComponent<UnlockGameFunc>().OpenUnlockGameFunc (unlockSpriteStr[unlockOprt]);
				_selectLevelUI.GetComponent<GameSelectLevelUIMag>().ShowLight(4);
				isUnlock = true;
			}
		}
		else if(unlockOprt == 4)
		{
			if(unlockLevel == 6)
			{
				Platform.FlurryLogEvent(105);
                GameVar.SetUnlockFunc(5);
				
				if (unlockFuncUI == null)
                {
                    unlockFuncUI = Instantiate(unlockFuncPre) as GameObject;
					GameObject guide = GameObject.Find ("GuideUI(Clone)");
					if(guide != null)
					{
						unlockFuncUI.transform.parent = guide.transform;	
						unlockFuncUI.transform.localScale = Vector3.one;
						unlockFuncUI.transform.localPosition = Vector3.zero;
					}
                }
                else 
                {
                    unlockFuncUI.SetActiveRecursively(true);
                }
                unlockFuncUI.GetComponent<UnlockGameFunc>().OpenUnlockGameFunc (unlockSpriteStr[unlockOprt]);
				_selectLevelUI.GetComponent<GameSelectLevelUIMag>().ShowLight(2);
				isUnlock = true;
			}
		}
		else if (unlockOprt == 5)
		{
			if (unlockLevel == 7)
	        {
				OpenWeaponRecom(true);
				Platform.FlurryLogEvent(106);
                GameVar.SetUnlockFunc(6);
				
				if (unlockFuncUI == null)
                {
                    unlockFuncUI = Instantiate(unlockFuncPre) as GameObject;
                }
                else 
                {
                    unlockFuncUI.SetActiveRecursively(true);
                }
                unlockFuncUI.GetComponent<UnlockGameFunc>().OpenUnlockGameFunc (unlockSpriteStr[unlockOprt]);
				_selectLevelUI.GetComponent<GameSelectLevelUIMag>().ShowLight(3);
				isUnlock = true;
            }
        }
		else if (unlockOprt == 6)
		{
			if (unlockLevel == 9)
	        {
				OpenWeaponRecom(true);
				Platform.FlurryLogEvent(107);
                GameVar.SetUnlockFunc(7);
				
				if (unlockFuncUI == null)
                {
                    unlockFuncUI = Instantiate(unlockFuncPre) as GameObject;
                }
                else 
                {
                    unlockFuncUI.SetActiveRecursively(true);
                }
                unlockFuncUI.GetComponent<UnlockGameFunc>().OpenUnlockGameFunc (unlockSpriteStr[unlockOprt]);
				isUnlock = true;
            }
		}
		
    }
	
	public void OpenTips()
	{
		// Activates the tips object before opening it at the origin, so the Tips component is
		// active when OpenTips runs.
		tipsUI.SetActiveRecursively(true);
		tipsUI.GetComponent<Tips>().OpenTips(Vector3.zero);
	}
	
	public void SetTips(string desc)
	{
	    tipsUI.GetComponent<Tips>().SetTips(desc);
	}
	
	/// <summary>
	/// The Vector4 components map to the anchors in the order x left, y right, z bottom, w top, not
	/// x, y, z, w as left, bottom, right, top. The int casts truncate, so 10.7 becomes 10.
	/// </summary>
	public void SetUIAnchor(GameObject uiGameOb, Transform parent, Vector4 anchorPoint)
	{
	    UIWidget uiWid = uiGameOb.GetComponent<UIWidget>();
	    uiWid.SetAnchor(parent);
	    uiWid.leftAnchor.absolute = (int)anchorPoint.x; 
	    uiWid.rightAnchor.absolute = (int)anchorPoint.y; 
	    uiWid.bottomAnchor.absolute = (int)anchorPoint.z; 
	    uiWid.topAnchor.absolute = (int)anchorPoint.w;
	}
		
	/// <summary>
	/// Static copy of SetUIAnchor for callers that hold no instance of this class.
	/// </summary>
	public static void SetAnchor(GameObject uiGameOb, Transform parent, Vector4 anchorPoint)
	{
	    UIWidget uiWid = uiGameOb.GetComponent<UIWidget>();
	    uiWid.SetAnchor(parent);
	    uiWid.leftAnchor.absolute = (int)anchorPoint.x; 
	    uiWid.rightAnchor.absolute = (int)anchorPoint.y; 	
	    uiWid.bottomAnchor.absolute = (int)anchorPoint.z; 
	    uiWid.topAnchor.absolute = (int)anchorPoint.w;
	}
	public void OpenMoneyShopUI()
	{
	    // Saves the current state before replacing it, so the Escape handler can return to it.
	    // This method does not push onto stateStack.
	    previousState = currentState;
		currentState = UIState.MoneyShopUI;
		
		if(_moneyShopUI == null){
			_moneyShopUI = Instantiate(moneyShopPre) as GameObject;
			_moneyShopUI.transform.parent = transform;
			_moneyShopUI.transform.localScale = Vector3.one;
			_moneyShopUI.transform.localPosition = Vector3.zero;
		}else{
			_moneyShopUI.SetActiveRecursively(true);
		}
		_moneyShopUI.GetComponent<MoneyShopUIManage>().OpenMoneyShopUI();	
	}
	
	public void OpenSelectLevelUI()
	{
		_selectLevelUI.GetComponent<GameSelectLevelUIMag>().OpenOrCloseSelectLevelUI(true);
    }
	
    public void OpenAchievementUI()
    {
	    currentState = UIState.AchievementUI;
		
	    if (_achievementUI == null)
	    {
			// Instantiated without a parent, so the local position and scale set here act at scene
			// root level.
			_achievementUI = Instantiate(achvPre.gameObject) as GameObject;
			_achievementUI.transform.localPosition = Vector3.zero;
			_achievementUI.transform.localScale = Vector3.one;
	    }
	    else 
	    {
	        _achievementUI.gameObject.SetActiveRecursively(true);
	    }
		stateStack.Push(UIState.AchievementUI);
	    _achievementUI.GetComponent<AchievementUIManage>().OpenAchievementUI();
    }
	
    public void CloseAchievementUI()
    {    
        _achievementUI.GetComponent<AchievementUIManage>().CloseAchievementUI();
    }

    public void OpenDailyLandUI()
    {
        // Uses an object already placed in the scene instead of a prefab, and sets only
        // currentState without touching stateStack.
        currentState = UIState.DailyBonus;
		NGUITools.SetActive(_dailyLandUI, true);
        _dailyLandUI.GetComponent<DailyLandUIManage>().OpenDailyUIManage();
    }
	
    public void CloseDailyLandUI()
    {    
        _dailyLandUI.GetComponent<DailyLandUIManage>().CloseDailyUIManage();
    }
	
	public void PlayCoinTween(bool play)
	{
		_gameTopUI.PlayCoinTween(play);
	}
	
	public void PlayGemTween(bool play)
	{
		_gameTopUI.PlayGemTween(play);
	}
	
	public void OpenWeaponShop()
	{
		if (weaponShop == null)
		{
			// Caches the component rather than the GameObject, so reactivation goes through
			// weaponShop.gameObject.
			GameObject weaponShopObject = Instantiate(weaponShopPre) as GameObject;
		    weaponShop = weaponShopObject.GetComponent<WeaponShopUIManage>();
		}
		else
		{
			weaponShop.gameObject.SetActiveRecursively(true);
		}
		
		currentState = UIState.WeaponShopUI;
		stateStack.Push(UIState.WeaponShopUI);
		
		weaponShop.OpenWeaponShop();
	}
	
	public void CloseWeaponShop()
	{
		weaponShop.CloseWeaponShop();
	}
	
	public void OpenGiftShop()
	{
		_giftShopping.GetComponent<GiftShoppingUIManage>().OpenGiftShopping();
	}
	
	public void CloseGiftShop()
	{
		_giftShopping.GetComponent<GiftShoppingUIManage>().CloseGiftShopping();
	}
	
	public void CloseGemsPriceUI()
	{
		_gemsPriceUI.GetComponent<GemsPriceUIManage>().CloseGemsPriceUI ();
	}
	
	public void OpenRecoverEnergyUI()
	{
		// Opens only when recoverEnergyFlag is negative. The panel is parented beside the mission
		// panel, and only currentState is set, with no push.
		if (GameVar.recoverEnergyFlag < 0f) {
			
			if (recoverEnergyUI == null) {
				GameObject revEnergy = Instantiate(revEnergyUI) as GameObject;
				revEnergy.transform.parent = _missionUI.transform.parent;
				revEnergy.transform.localScale = Vector3.one;
				revEnergy.transform.localPosition = Vector3.zero;
				recoverEnergyUI = revEnergy.GetComponent<RecoverEnergyUI>();
			}
			else {
				NGUITools.SetActive (recoverEnergyUI.gameObject, true);
			}
			currentState = UIState.RecovEnergy;
			recoverEnergyUI.OpenRecoverEnergyUI ();
		}
	}
	
	public void OpenEndlessModeUI()
	{
		if (endlessModeUI == null) {
			GameObject endlessMode = Instantiate (endModePre) as GameObject;
		    endlessModeUI = endlessMode.GetComponent<EndlessModeUI>();
		}
		else {
			NGUITools.SetActive(endlessModeUI.gameObject, true);
        }
		// Pushed so that Escape peeks EndlessUI and calls CloseEndlessModeUI.
		stateStack.Push(UIState.EndlessUI);
		endlessModeUI.OpenEndlessModeUI();
	}
	
	public void CloseEndlessModeUI()
	{
		 endlessModeUI.CloseEndlessModeUI();
	}
    
    public void OpenSGameUI()
    {
		if (sGameUI == null) {
			GameObject sGame = Instantiate (sGamePre) as GameObject;
		    sGameUI = sGame.GetComponent<SGameUI>();
		}
		else {
		    NGUITools.SetActive (sGameUI.gameObject, true);
        }
        
		// Pushed so that Escape peeks SgameUI and calls CloseSGameUI.
		stateStack.Push(UIState.SgameUI);
		sGameUI.OpenSGameUI();
	}
	
	public void CloseSGameUI()
	{
		 sGameUI.CloseSGameUI();
	}
   	
	public void OpenTaskUI()
	{
		if (taskUI == null) {
			GameObject taskSystem = Instantiate(taskPre) as GameObject;
			taskUI = taskSystem.GetComponent<TaskUI> ();
		}
		else {
			NGUITools.SetActive(taskUI.gameObject, true);
        }
        
		// Pushed so that Escape peeks TaskUI and calls CloseTaskUI.
		stateStack.Push(UIState.TaskUI);
		taskUI.OpenTaskUI ();
	}
	
	public void CloseTaskUI()
	{
		taskUI.CloseTaskUI ();
    }
    
    public void OpenWeaponInfoUI()
	{
		if (weaponInfoUI == null) {
			GameObject weaponInfo = Instantiate(weaponInfoPre) as GameObject;
			weaponInfo.transform.parent = this.transform;
			weaponInfo.transform.localScale = Vector3.one;
			weaponInfo.transform.localPosition = Vector3.zero;
			weaponInfoUI = weaponInfo.GetComponent<WeaponInfoUI>();
		}
		else {
			NGUITools.SetActive(weaponInfoUI.gameObject, true);
        }
        
		// Sets only currentState; WeaponInfoUI is not pushed onto stateStack.
		currentState = UIState.WeaponInfoUI;
		weaponInfoUI.OpenWeaponInfoUI();
	}
	
	public void InitialWeaponInfoUI(int id)
	{
		// weaponInfoUI stays null until OpenWeaponInfoUI first runs, so this method and
		// SetWeaponEquipBtn need that call first.
		weaponInfoUI.IniWeaponInfoUI(id);
	}
    
    public void SetWeaponEquipBtn(WeaponShopDragDropItem item)
    {
        weaponInfoUI.SetEquipBtn(item);
    }
}
