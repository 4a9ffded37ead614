/*
 * Coordinates the in-game UI from one MonoBehaviour that is published through a static instance.
 * Most panels (money shop, missions, level-up, win, lose, energy recovery, weapon info, rate,
 * drops) are instantiated from a prefab on first open, reactivated on later opens, and driven
 * through their own manager component. currentState and previousState record which screen is on
 * top, and Update turns the Escape key into a back or close action for that screen. Start
 * subscribes to GameVar life and energy events, and ShowBoxingEffect with ShowX stages the combo
 * effect through timed Invoke calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManageScene : MonoBehaviour {

	// package the blitz effect
	public GameObject[] boxingEffect;

	// moneyshop ingame
	public GameObject moneyShopPre;
	/// <summary>
	/// Created by OpenMoneyShopUI and reused after that; LowMobileOpen destroys it and resets it to
	/// null, so the next open instantiates it again.
	/// </summary>
	private GameObject _moneyShopUI;

	// ingame operation tip
	public GameObject _tipUI;

	// all ingame misson
	public GameObject missUIPre;
	/// <summary>
	/// Holds the "MissionUI" child of the instantiated mission prefab, not its root; the root (this
	/// object's parent) is also where OpenRecoverEnergyUI places the energy panel.
	/// </summary>
	private GameObject _missionUI;

	// the levelup effect ingame
	public GameObject levelUpPre;
	private LevelUpUIManage _levelUpManage;

	public UIState currentState;
	/// <summary>
	/// Only one level of history: a nested open that saves state overwrites whatever was stored
	/// before.
	/// </summary>
	public UIState previousState;

	// first guide battle GUI
	public ThirdGuideUI guideUI;

	// the drag surface flare out when holding a weapon
	[SerializeField]
	public GameObject dragDropSurface;

	// ingame continuous hit effect
	public GameObject _gameRunUI;

	// the weapon chose panel ingame
	public WeaponShopUIManage weaponShop;

	// the target effect ingame
	public GameObject gunShotFlag;
	private Vector3 shotStarScreenPos;

	// the GUI camera
	public Camera myUICam;

	// damage display ingame
	public GameObject AttackTypeShow;

	// power outage UI
	public GameObject revEnergyPre;
	private RecoverEnergyUI recoverEnergyUI;

	// small game entrance UI
	public GameObject sGamePre;
	private SmallGameAccount sGameAccount;

	// lock weapon UI
	public GameObject weaponInfoPre;
	private WeaponInfoUI weaponInfoUI;

	// rate UI
	public GameObject rateUIPre;
	private GameObject rateUI;
	public GameObject tipsUI;

	// flying item from battle to game root
	public GameObject dropsUIPre;
	private GameObject dropsUI;

	// unlock feature ingame UI
	public UnlockGameFunc unlockFunc;

	// level lose UI
	public GameObject loseUIPre;
	private GameObject loseUIIns;

	// level win UI
	public GameObject winUIPre;
	private GameObject winUIIns;

	private Stack<UIState> stateStack;


	/// <summary>
	/// Set in Start from real time since startup; being static, it is shared rather than kept per
	/// instance.
	/// </summary>
	public static float enterTime = 0;


	/// <summary>
	/// Assigned in Awake, so Instance() returns null before any UIManageScene has awoken and the
	/// last one to awake otherwise.
	/// </summary>
	private static UIManageScene _instance;
	/// <summary>
	/// Slot of boxingEffect that the next ShowX call will show.
	/// </summary>
	private int indexEffect;

	// hide ingame UI and this root UI
	public SenceTaskUI senceTask;

	// ingame UI and this root UI for low tab
	public GameObject[] lowClose;

	// handle weapon tabs
	public WeaponToggleManage weaponToggle;

	// ingame weapon tabs for low tab
	public GameObject[] LowWeaponShop;

	/// <summary>
	/// True when no combo run is in progress; ShowBoxingEffect(true) only starts a run while it is
	/// true, and setting it stops pending ShowX calls.
	/// </summary>
	private bool indexEffectFinished = true;

	public static int levelCount = 0;

	/// <summary>
	/// Recomputed on every read, unlike the shotStarScreenPos field, which Start captures once.
	/// </summary>
	public Vector3 ShotStarScreenPos
	{
		get
		{
			return myUICam.WorldToScreenPoint(gunShotFlag.transform.position);
		}
	}

	public static UIManageScene Instance()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;

		// Guide flags are static, so they are cleared here to stop a guide state from a previous
		// scene from blocking Escape in Update.
		ThirdGuideUI.inGuide = false;
		ThirdGuideUI.inFirstPersonGuide = false;

		WeaponVar.operateMode = WeaponOperateMode.Commond;
	}

	// Use this for initialization
	void Start()
	{
		enterTime = Time.realtimeSinceStartup;

		GameVar.lifeEvent += PlayerAttackedSound;

		currentState = UIState.GameRunUI;
		// The shot-star screen position is cached only when scene index 5 is loaded.
		if (Application.loadedLevel == 5)
		{
			shotStarScreenPos = myUICam.WorldToScreenPoint(gunShotFlag.transform.position);
		}

		// hide the ingame continous hit effect initial every level
		ShowBoxingEffect(false);

		// power outage UI
		GameVar.energyNumberEvent += OpenRecoverEnergyUI;
	}

	/// <summary>
	/// With false, every effect is hidden and the run is marked finished, which also makes already
	/// scheduled ShowX calls return early. With true and 3 effects, ShowX is scheduled at 0, 0.5
	/// and 1.0 seconds.
	/// </summary>
	public void ShowBoxingEffect(bool active)
	{
		if (!active)
		{
			// clear and hide
			for (int i = 0; i < boxingEffect.Length; i++)
			{
				boxingEffect[i].gameObject.SetActiveRecursively(false);
			}
			indexEffectFinished = true;
		}
		else
		{
			// A second request while a run is still going is ignored rather than restarting the
			// sequence.
			if (indexEffectFinished)
			{
				indexEffect = 0;
				indexEffectFinished = false;

				for (int i = 0; i < boxingEffect.Length; i++)
				{
					// Invoke finds the method by name, so renaming ShowX would silently stop the
					// effect.
					Invoke("ShowX", 0.5f * i);
				}
			}
		}
	}

	public void ShowX()
	{
		if (indexEffectFinished)
		{
			return;
		}

		// An out-of-range or null slot shows nothing but still advances indexEffect, keeping the
		// schedule and the index in step.
		if (indexEffect >= 0 && indexEffect < boxingEffect.Length && boxingEffect[indexEffect] != null)
		{
			// do ease tween
			boxingEffect[indexEffect].gameObject.SetActiveRecursively(true);
			UISprite sprite = boxingEffect[indexEffect].GetComponent<UISprite>();
			
			// Alpha and scale are reset before the tweens replay, so a reused element starts fully
			// visible at normal size.
			sprite.alpha = 1f;
			boxingEffect[indexEffect].transform.localScale = Vector3.one;

			TweenAlpha alphaTween = boxingEffect[indexEffect].GetComponent<TweenAlpha>();
			// Rewinding and clearing the delay makes each tween restart at once from its start
			// values.
			alphaTween.ResetToBeginning();
			alphaTween.delay = 0;
			alphaTween.Play();

			TweenScale scaleTween = boxingEffect[indexEffect].GetComponent<TweenScale>();
			scaleTween.ResetToBeginning();
			scaleTween.delay = 0;
			scaleTween.Play();
		}

		indexEffect++;

		// Ends with the last element: with 3 effects, calls 0,1,2 show them and the third call
		// ends the run, so a new combo cannot restart until every scheduled call has fired.
		if (indexEffect >= boxingEffect.Length)
		{
			indexEffectFinished = true;
		}
	}

	// Update is called once per frame
	void Update()
	{

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (ThirdGuideUI.inGuide || ThirdGuideUI.inFirstPersonGuide)
			{
				return;
			}

			switch (currentState)
			{
				case UIState.GameRunUI:
					// no close or back, just pause
					_tipUI.GetComponent<PauseUIControl>().OpenPauseUI();
					break;

				// Escape on the lose screen acts like the retry button, then records the mission
				// screen as current with the lose screen as previous.
				case UIState.GameLoseUI:
					GameLoseUIManage.Instance.AgainBtn();
					previousState = UIState.GameLoseUI;
					currentState = UIState.GameMissionUI;
					break;

				case UIState.GameWinUI:

					GameWinUIManage.Instance.MenuBtn();
					previousState = UIState.GameWinUI;
					currentState = UIState.GameMissionUI;
					break;

				case UIState.MoneyShopUI:
					CloseMoneyShopUI();
					break;

				case UIState.GameTipUI:
					_tipUI.GetComponent<PauseUIControl>().ClosePauseUI();
					currentState = previousState;
					break;

				// Closing missions returns to the saved previousState.
				case UIState.GameMissionUI:
					_missionUI.GetComponent<GameMissionUIMag>().OpenOrCloseMissionUI(false);
					currentState = previousState;
					Debug.Log("current state: " + currentState);
					break;

				// Level-up always backs out to the win screen, because OpenLevelUpUI does not save
				// previousState.
				case UIState.LevelUpUI:
					_levelUpManage.CloseLevelUpUIManage();
					currentState = UIState.GameWinUI;
					break;

				case UIState.WeaponInfoUI:
					currentState = UIState.GameRunUI;
					weaponInfoUI.CloseWeaponInfoUI();
					break;

				case UIState.RateUI:
					currentState = previousState;
					rateUI.GetComponent<RateUI>().CloseRateUI();
					break;

				case UIState.FunUnlock:
					currentState = UIState.GameRunUI;
					unlockFunc.CloseUnlockGameFunc();
					break;

				// Escape is deliberately swallowed while the small-game account screen is open.
				case UIState.SgameAccount:
					break;

				// Drops close on Escape but currentState is left unchanged.
				case UIState.Drops:
					dropsUI.GetComponent<EndlessDrop>().CloseDrops();
					break;

			}
		}
	}

	#region level manage

	public void OpenGameLose()
	{
		// Unlike the shop, the win and lose panels are not parented under this transform.
		if (loseUIIns == null)
		{
			loseUIIns = (GameObject)Instantiate(loseUIPre);
		}
		else
		{
			loseUIIns.SetActiveRecursively(true);
		}

		// A UnityEngine.Object tests false when it is null or destroyed.
		if (guideUI)
		{
			guideUI.CloseAll();
		}

		if (GameRunUIManage.Instance != null)
		{
			GameRunUIManage.Instance.CloseLife();
		}

		loseUIIns.GetComponent<GameLoseUIManage>().OpenGameLoseUI();
	}

	public void OpenGameWin()
	{
		if (winUIIns == null)
		{
			winUIIns = (GameObject)Instantiate(winUIPre);
		}
		else
		{
			winUIIns.SetActiveRecursively(true);
		}

		if (guideUI)
		{
			guideUI.CloseAll();
		}

		if (GameRunUIManage.Instance != null)
		{
			GameRunUIManage.Instance.CloseLife();
		}

		winUIIns.GetComponent<GameWinUIManage>().OpenGameWinUI();
	}

	#endregion


	public void OpenDrops(string spriteName)
	{
		if (dropsUI == null)
		{
			dropsUI = (GameObject)Instantiate(dropsUIPre);
		}
		else
		{
			dropsUI.SetActiveRecursively(true);
		}

		// OpenDrops runs before SetDrops, so the sprite is applied to an already opened panel.
		dropsUI.GetComponent<EndlessDrop>().OpenDrops();

		dropsUI.GetComponent<EndlessDrop>().SetDrops(spriteName);
	}

	public void OpenTips(string tips)
	{
		tipsUI.SetActiveRecursively(true);
		tipsUI.GetComponent<Tips>().OpenTips(Vector3.zero);
		tipsUI.GetComponent<Tips>().SetTips(tips);
	}

	private void PlayerAttackedSound()
	{
		
		SoundManage.Instance.PlayOneShot(playerClip);
	}

	public AudioClip playerClip;
	#region moneyshop
	public void OpenMoneyShopUI()
	{
		if (_moneyShopUI == null)
		{
			_moneyShopUI = (GameObject)Instantiate(moneyShopPre);

			_moneyShopUI.transform.parent = transform;
			_moneyShopUI.transform.localPosition = Vector3.zero;
			_moneyShopUI.transform.localScale = Vector3.one;

			// A forced garbage collection follows loading the shop whenever the CurrentQuality
			// value casts to an integer below 200.
			if ((int)GlobalInf.CurrentQuality < 200)
			{
				GC.Collect();
			}
		}
		else
		{
			_moneyShopUI.SetActiveRecursively(true);
		}

		// The state is saved before it is replaced so closing the shop can return to whatever
		// screen opened it; opening the shop again keeps that saved state.
		if (currentState != UIState.MoneyShopUI)
		{
			previousState = currentState;
		}
		currentState = UIState.MoneyShopUI;

		_moneyShopUI.gameObject.GetComponent<MoneyShopUIManage>().OpenMoneyShopUI();
	}

	/// <summary>
	/// Expects the shop to have been created by OpenMoneyShopUI; restores the screen saved when the
	/// shop opened.
	/// </summary>
	public void CloseMoneyShopUI()
	{
		_moneyShopUI.gameObject.GetComponent<MoneyShopUIManage>().CloseMoneyShopUI();
		currentState = previousState;
	}
	#endregion


	#region game missionUI
	public void OpenMissionUI()
	{
		if (_missionUI == null)
		{
			// create mission root
			GameObject missionUIIns = (GameObject)Instantiate(missUIPre);
			missionUIIns.transform.parent = transform;
			missionUIIns.transform.localPosition = Vector3.zero;
			missionUIIns.transform.localScale = Vector3.one;

			// FindChild searches only direct children of the new root for the name "MissionUI".
			_missionUI = missionUIIns.transform.FindChild("MissionUI").gameObject;
		}
		else
		{
			_missionUI.transform.parent.gameObject.active = true;
			NGUITools.SetActive(_missionUI.gameObject, true);
		}

		_missionUI.transform.parent.gameObject.active = true;
		NGUITools.SetActive(_missionUI.gameObject, true);

		_missionUI.GetComponent<GameMissionUIMag>().OpenOrCloseMissionUI(true);
	}
	#endregion

	public void OpenLevelUpUI()
	{
		if (_levelUpManage == null)
		{
			GameObject levelUpUi = (GameObject)Instantiate(levelUpPre);
			_levelUpManage = levelUpUi.GetComponent<LevelUpUIManage>();
		}
		else
		{
			NGUITools.SetActive(_levelUpManage.gameObject, true);
		}

		// previousState is not saved here, which is why Escape from level-up goes to GameWinUI.
		currentState = UIState.LevelUpUI;
		_levelUpManage.OpenLevelUpUIManage();
	}

	public void ActiveDragDropSurface()
	{
		// The legacy active property switches only this object, not its children.
		dragDropSurface.active = true;
	}

	public void UnActiveDragDropSurface()
	{
		dragDropSurface.active = false;
	}

	public void ShowComboCount(int count)
	{
		_gameRunUI.GetComponent<GameRunUIManage>().ShowComboCount(count);
	}

	public void CloseComboCount()
	{
		_gameRunUI.GetComponent<GameRunUIManage>().CloseComboCount();
	}

	public void OpenWeaponShop()
	{
		weaponShop.OpenWeaponShop();
	}

	public void CloseWeaponShop()
	{
		weaponShop.CloseWeaponShop();
	}

	public void CloseWeaponBar()
	{
		_gameRunUI.GetComponent<GameRunUIManage>().CloseWeaponShop();
	}


	public void OpenShotStar()
	{
		gunShotFlag.GetComponent<ShotStarUIManage>().OpenShotStar();
	}

	public void CloseShotStar()
	{
		gunShotFlag.GetComponent<ShotStarUIManage>().CloseShotStar();
		gunShotFlag.GetComponent<ShotStarUIManage>().SetColor(Color.green);
	}

	public void SetShotStarMode()
	{
		gunShotFlag.GetComponent<ShotStarUIManage>().SetTweenFromAndDur();
		gunShotFlag.GetComponent<ShotStarUIManage>().SetTweenMode();
		gunShotFlag.GetComponent<ShotStarUIManage>().OpenShotStar();
	}

	public void SetShotStarColor(Color color)
	{
		gunShotFlag.GetComponent<ShotStarUIManage>().SetColor(color);
	}

	public void ShowDamage(Transform target, int damage = 1, bool isKeyAtt = false)
	{
		AttackTypeShow.GetComponent<AttackTypeShow>().ShowDamage(target, damage, isKeyAtt);
	}

	public void ShowSniperAim(bool show)
	{
		_gameRunUI.GetComponent<GameRunUIManage>().ShowSniperAim(show);
	}

	public void OpenRecoverEnergyUI()
	{
		// The panel opens only while recoverEnergyFlag is negative; other values make the event a
		// no-op.
		if (GameVar.recoverEnergyFlag < 0)
		{
			if (recoverEnergyUI == null)
			{
				// revEnergyPre
				GameObject energyUI = (GameObject)Instantiate(revEnergyPre);
				// Parents the panel under the mission root, so OpenMissionUI must already have
				// run.
				energyUI.transform.parent = _missionUI.transform.parent;
				energyUI.transform.localScale = Vector3.one;
				energyUI.transform.localPosition = Vector3.zero;

				recoverEnergyUI = energyUI.GetComponent<RecoverEnergyUI>();
			}
			else
			{
				NGUITools.SetActive(recoverEnergyUI.gameObject, true);
			}

			recoverEnergyUI.OpenRecoverEnergyUI();
		}
	}

	public void OpenSmallGameAccount()
	{
		currentState = UIState.SgameAccount;
		if (sGameAccount == null)
		{
			GameObject sgAccountIns = (GameObject)Instantiate(sGamePre);
			sgAccountIns.transform.parent = transform;
			sgAccountIns.transform.localScale = Vector3.one;
			sgAccountIns.transform.localPosition = Vector3.zero;

			sGameAccount = sgAccountIns.GetComponent<SmallGameAccount>();
		}
		else
		{
			NGUITools.SetActive(sGameAccount.gameObject, true);
		}

		sGameAccount.OpenSmallGamAccount();
	}

	private Transform sGamePos;
	// small game account shoot drops
	public void SetDrops(Vector3 position)
	{
		// The chest is found by hierarchy path on every call.
		sGamePos = GameObject.Find("SGameFps/Chest").transform;

		GameObject dropObj = (GameObject)Resources.Load("UIPrefab/Drops", typeof(GameObject));

		Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
		// The world point is projected to the screen with the main camera, then back into the UI
		// camera's world space so the drop spawns over the hit point.
		Vector3 posWorld = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
		// fly item
		GameObject dropsIns = (GameObject)Instantiate(dropObj, posWorld, dropObj.transform.rotation);
		// index chooses the chest child to fly to and stops growing at 5: the first drop targets
		// child 0, and the sixth and later drops all target child 5. Nothing here resets it.
		dropsIns.GetComponent<Drops>().SetTarget(sGamePos.GetChild(index).position);

		if (index < 5)
			index++;
	}
	private int index;

	public void OpenWeaponInfoUI()
	{
		if (weaponInfoUI == null)
		{
			GameObject weaponInfoIns = (GameObject)Instantiate(weaponInfoPre);
			weaponInfoIns.transform.parent = transform;
			weaponInfoIns.transform.localScale = Vector3.one;
			weaponInfoIns.transform.localPosition = Vector3.zero;

			weaponInfoUI = weaponInfoIns.GetComponent<WeaponInfoUI>();

			if ((int)GlobalInf.CurrentQuality < 200)
			{
				GC.Collect();
			}
		}
		else
		{
			NGUITools.SetActive(weaponInfoUI.gameObject, true);
		}

		// Unlike the shop, this always overwrites previousState, even when weapon info is already
		// current.
		previousState = currentState;
		currentState = UIState.WeaponInfoUI;

		weaponInfoUI.OpenWeaponInfoUI();
	}

	public void InitialWeaponInfoUI(int id)
	{
		weaponInfoUI.IniWeaponInfoUI(id);
	}

	public void SetWeaponEquipBtn(WeaponShopDragDropItem item)
	{
		weaponInfoUI.SetEquipBtn(item);
	}

	public void OpenRateUI()
	{
		if (rateUI == null)
		{
			rateUI = (GameObject)Instantiate(rateUIPre);
		}
		else
		{
			rateUI.SetActiveRecursively(true);
		}

		rateUI.GetComponent<RateUI>().OpenRateUI();
	}

	public void LowMobileClose()
	{
		// Low-setting mode hides the scene task UI and every object in lowClose.
		senceTask.gameObject.SetActiveRecursively(false);

		for (int i = 0; i < lowClose.Length; i++)
		{
			lowClose[i].gameObject.SetActiveRecursively(false);
		}
	}

	public void LowMobileOpen()
	{
		senceTask.gameObject.SetActiveRecursively(true);

		// Destroying the shop and collecting frees its memory; OpenMoneyShopUI recreates it later.
		GameObject.Destroy(_moneyShopUI.gameObject);
		_moneyShopUI = null;
		GC.Collect();

		for (int i = 0; i < lowClose.Length; i++)
		{
			lowClose[i].gameObject.SetActiveRecursively(true);
		}

		weaponToggle.ActiveBgs();
	}

	public void LowWeaponShopOpen()
	{
		// Hides the task UI and the listed tabs while the weapon shop is shown on low settings.
		senceTask.gameObject.SetActiveRecursively(false);
		for (int i = 0; i < LowWeaponShop.Length; i++)
		{
			LowWeaponShop[i].gameObject.SetActiveRecursively(false);
		}

	}

	public void LowWeaponShopClose()
	{
		senceTask.gameObject.SetActiveRecursively(true);
		for (int i = 0; i < LowWeaponShop.Length; i++)
		{
			LowWeaponShop[i].gameObject.SetActiveRecursively(true);
		}
	}

	public void LowWeaponInfOpen()
	{
	}

	public void LowWeaponInfClose()
	{
		// After this, InitialWeaponInfoUI and SetWeaponEquipBtn need OpenWeaponInfoUI to recreate
		// the panel first.
		GameObject.Destroy(weaponInfoUI.gameObject);
		weaponInfoUI = null;
		GC.Collect();
	}
}
