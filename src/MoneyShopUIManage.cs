/*
 * Runs the real-money shop panel. It opens with a scale tween and shows either six coin or gem
 * offers read from the config table, or a scrollable list of gem-priced pay props. Awake loads
 * saved purchase counts, and Start fills the pay-prop list and hides the object until
 * OpenMoneyShopUI is called. Opening chains OpenMoneyShopUI, then ScaleBackUp after 0.2s, then
 * ScaleBackUpFinished after 0.2s more, which pauses time outside the select-level scene;
 * CloseMoneyShopUI resumes time, cancels pending invokes and restores the calling scene's previous
 * UI state. Behaviour branches on the loaded scene index: 2 for level select, 3 to 6 for play
 * scenes and 7 for the dress scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoneyShopUIManage : MonoBehaviour
{
    /// <summary>
    /// Offsets passed to the select-level manager's SetUIAnchor for the back button each time the
    /// ad-free event fires.
    /// </summary>
    private Vector4 backBtnAnchor = new Vector4 (24f, 116f, 12f, 90f);
	/// <summary>
	/// Prefix for PlayerPrefs keys: pay prop i is stored under this text followed by i, so index 3
	/// uses "itemNum3".
	/// </summary>
	private string itemNum = "itemNum";
	/// <summary>
	/// Number of offer slots, ItemBg1 to ItemBg6; itemArr gets one extra entry so indices 0 to 6
	/// cover the pay props read by DetectUI and GiftBtn.
	/// </summary>
	private const int ITEM_NUM = 6;
	
	public TweenScale _myScale;
	public GameObject bg;
	public GameObject backBtn;
	private GameObject uiManage;
	/// <summary>
	/// Set in Start only when scene 2 is loaded; it decides whether time is paused and whether the
	/// gift tab is shown.
	/// </summary>
	private bool inSelectLevel;
	public Transform shopCenter;
	private Transform _myTransform;
	private Dictionary<int, CoinInfo> coinInfoDict;
	
	public UIButton coinBtn;
	public UIButton gemBtn;
	public UIButton giftBtn;
	
	public Transform[] items;
	public UIScrollView scrollView;
	
	/// <summary>
	/// BuyBtn adds 6 to the billing index when this is false.
	/// </summary>
	private bool isCoin = true;//true:coin false:gem
	private string coinSpriteName = "ui_img_jinbi";
	private string gemSpriteName = "ui_img_zuanshi";
	private string giftSpriteName = "ui_img_xianshi_03";
	
	void Awake()
	{
		uiManage = GameObject.Find("UI Root");
		// A missing key reads as 0, meaning the prop was never bought.
		itemArr = new int[ITEM_NUM + 1];
        for (int i = 0; i < itemArr.Length; i++)
        {
            itemArr[i] = PlayerPrefs.GetInt(itemNum + i, 0);
        }
		_myTransform = transform;
	}
    
    void Start()
    {
		coinInfoDict = ReadConfigTable.CoinInfoDict;
        InitialPayPropUI();
        ShowCoinShop(MoneyType.Coin);
		// Re-anchors the back button whenever the ad-free event fires.
		GameVar.adFreeEvent += SetUIAnchor;
		
		if(Application.loadedLevel == 2)
			inSelectLevel = true;
		else
			inSelectLevel = false;
		
		// Start runs while the object is active, so the panel is filled before it is hidden;
		// ScaleBackUp activates it again on open.
		gameObject.SetActiveRecursively(false);
    }
    
    public void OpenMoneyShopUI()
    {
		if((int)GlobalInf.CurrentQuality < 200)
			System.GC.Collect();
			
		if(Application.loadedLevel == 2)
		{
			Debug.Log("open money shop: " + Time.time);
			// The state pushed here is popped in CloseMoneyShopUI when scene 2 is loaded, so every
			// open needs a matching close.
			UIManageSelectLevel.stateStack.Push(UIState.MoneyShopUI);
		}
		if(inSelectLevel)
		{
			// previousState is captured before currentState is overwritten further down, so
			// CloseMoneyShopUI can restore it.
			uiManage.GetComponent<UIManageSelectLevel>().previousState = uiManage.GetComponent<UIManageSelectLevel>().currentState;
		}
		else if(Application.loadedLevel == 7)
		{
			GameObject.Find("Main Camera").GetComponent<DressSceneManage>().currentState = UIState.MoneyShopUI;
		}
			
		giftBtn.gameObject.SetActiveRecursively(!inSelectLevel);
		
		if(Application.loadedLevel > 2 && Application.loadedLevel < 7)
		{
			if((int)GlobalInf.CurrentQuality < 200 && !ExecuteEnter.inSmallGameMode)
			{
				uiManage.GetComponent<UIManageScene>().LowMobileClose();
			}
			
			if(GameVar.exitGameRun)
				DispatchMessage.Instance().MessageDispatch((int)EntityName.m_uimanage, 0, Message.ExitGameRun, 0, null);
		}
		
		if(inSelectLevel)
		{
			uiManage.GetComponent<UIManageSelectLevel>().currentState = UIState.MoneyShopUI;	
		}
		
		Platform.HideFeatureView();
		
		// ScaleBackUp is timed to fire as this 0.2s tween from zero scale ends.
		_myScale.from = new Vector3(0f, 0f, 0f);
		_myScale.duration = 0.2f;
		_myScale.PlayForward();
		// Invoke runs on scaled time; the chain only completes because timeScale stays nonzero
		// until ScaleBackUpFinished calls TimePause.
		Invoke("ScaleBackUp", 0.2f);
    }
	
	private void ScaleBackUp()
	{
		_myScale.from = new Vector3(1f, 1f, 1f);
		_myScale.duration = 0.2f;
		_myScale.PlayReverse();
		// The whole panel is activated, then the scroll view is hidden so the coin offers show
		// first.
		gameObject.SetActiveRecursively(true);
		scrollView.gameObject.SetActiveRecursively(false);
		Invoke("ScaleBackUpFinished", 0.2f);
		MakePixelPrefect();
		SetAnchor();
	}
	
	/// <summary>
	/// Anchors this object to the UI Root with 5 units of margin outward on every side; in scene 7
	/// it is anchored through its UIWidget rather than a UIPanel.
	/// </summary>
	private void SetAnchor()
	{
		if(Application.loadedLevel != 7)
		{
			UIPanel p = _myTransform.GetComponent<UIPanel>();
			p.SetAnchor(uiManage.transform);
			p.leftAnchor.absolute = -5;
			p.rightAnchor.absolute = 5;
			p.topAnchor.absolute = 5;
			p.bottomAnchor.absolute = -5;
		}
		else
		{
			UIWidget p = _myTransform.GetComponent<UIWidget>();
			p.SetAnchor(uiManage.transform);
			p.leftAnchor.absolute = -5;
			p.rightAnchor.absolute = 5;
			p.topAnchor.absolute = 5;
			p.bottomAnchor.absolute = -5;
		}
	}

	/// <summary>
	/// Selects the coin tab, which also rebinds the tab buttons, then refreshes this object's
	/// panel, or the parent's panel in scene 7.
	/// </summary>
	private void ScaleBackUpFinished()
	{
		bg.gameObject.active = true;
	    NGUITools.SetActive(backBtn, true);
		CoinBtn();
		if(Application.loadedLevel != 7)
		{
			gameObject.GetComponent<UIPanel>().SetDirty();
			gameObject.GetComponent<UIPanel>().Refresh();
		}
		else
		{
			transform.parent.gameObject.GetComponent<UIPanel>().SetDirty();
			transform.parent.gameObject.GetComponent<UIPanel>().Refresh();
		}
	if((int)GlobalInf.CurrentQuality < 200 && Application.loadedLevel > 2 && Application.loadedLevel < 7){
	    giftBtn.gameObject.SetActiveRecursively(false);
	    }
		
		giftBtn.gameObject.SetActiveRecursively(!inSelectLevel);
		
	    // Time is paused last, after both invoked steps have already run on scaled time.
	    TimePause();
	}
    
    public void TimePause()
    {
	if(!inSelectLevel)
	    Time.timeScale = 0;
    }
    
	/// <summary>
	/// Waits 0.1 seconds of real time rather than scaled time, so it still finishes while timeScale
	/// is 0, then runs the action.
	/// </summary>
	private System.Collections.IEnumerator DelayRealtime(Action action)
	{
		float end = Time.realtimeSinceStartup + 0.1f;
		while (Time.realtimeSinceStartup < end)
			yield return null;
		action();
	}
    
	/// <summary>
	/// Sets the Coin sprite in each of ItemBg1 to ItemBg6 under shopCenter to its native size; a
	/// missing child throws.
	/// </summary>
	private void MakePixelPrefect()
	{
		string item = "ItemBg";
		for (int i = 1; i <= ITEM_NUM; i++)
		{
			Transform t = shopCenter.FindChild(item + i);
			Transform tr = t.FindChild("Coin");
			tr.GetComponent<UISprite>().MakePixelPerfect();
		}
	}
	
    public void CloseMoneyShopUI()
    {
		// Time is restored first so the closing tween and the button sound run at normal speed.
		Time.timeScale = 1;
	    // Cancels any pending ScaleBackUp or ScaleBackUpFinished calls, so a quick close cannot
	    // reactivate the panel.
	    CancelInvoke();

		// Indices above 2 include the dress scene 7, so the exit message can be sent there too;
		// the stack pop happens only in scene 2, matching the push in OpenMoneyShopUI.
		if(Application.loadedLevel > 2)
		{
			if(GameVar.exitGameRun)
				DispatchMessage.Instance().MessageDispatch((int)EntityName.m_uimanage, 0, Message.GameEndState, 0, null);
		}
	else if(Application.loadedLevel == 2)
	{
	    UIManageSelectLevel.stateStack.Pop();
	    Debug.Log("pop: " + Time.time);
	}
	
	if(Application.loadedLevel == 7)
	{
		GameObject.Find("Main Camera").GetComponent<DressSceneManage>().currentState = UIState.DressUI;
	}
	
		NGUITools.SetActive(backBtn, false);
	
		_myScale.from = new Vector3(0f, 0f, 0f);
		_myScale.duration = 0.5f;
		_myScale.PlayReverse();
		bg.gameObject.active = false;
		SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
		
		if(Application.loadedLevel < 7 && Application.loadedLevel > 2)
		{
			UIManageScene manageScene = GameObject.Find("UI Root").GetComponent<UIManageScene>();
			// Restores the play-scene state that was current before the shop opened.
			manageScene.currentState = manageScene.previousState;
			
			if((int)GlobalInf.CurrentQuality < 200 && !ExecuteEnter.inSmallGameMode)
			{
				uiManage.GetComponent<UIManageScene>().LowMobileOpen();
			}
		}
		
		if(Application.loadedLevel == 2)
		{
			// The feature view hidden on open comes back only in scene 2, and only when ADFree is
			// 0.
			if(GameVar.ADFree == 0)
				Platform.ShowFeatureView();
			UIManageSelectLevel manageSelect = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
			manageSelect.currentState = manageSelect.previousState;
		}

		gameObject.SetActiveRecursively(false);
    }
	
	/// <summary>
	/// Does anything only in the level-select scene.
	/// </summary>
	public void SetUIAnchor()
	{
		if(inSelectLevel)
			uiManage.GetComponent<UIManageSelectLevel>().SetUIAnchor(backBtn, _myTransform, backBtnAnchor);
	}
	
	
	/// <summary>
	/// The three tab buttons keep their places but swap sprites and handlers: the first button
	/// always shows and calls the active tab. After GemBtn, coinBtn shows the gem sprite and calls
	/// GemBtn, while gemBtn shows coins and calls CoinBtn. Handlers are rebound 0.1s of real time
	/// later by DelayCoinBtn.
	/// </summary>
	public void CoinBtn()
	{
		isCoin = true;
		ShowCoinShop(MoneyType.Coin);
		coinBtn.normalSprite = coinSpriteName;
		gemBtn.normalSprite = gemSpriteName;
		giftBtn.normalSprite = giftSpriteName;
		coinBtn.GetComponent<UISprite>().MakePixelPerfect();
		gemBtn.GetComponent<UISprite>().MakePixelPerfect();
		isCoin = true;
		StartCoroutine(DelayRealtime(DelayCoinBtn));
		SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
	}
	
	void DelayCoinBtn()
	{
		// Each list is cleared before one handler is added, so repeated tab taps never stack
		// handlers.
		coinBtn.onClick.Clear();
		coinBtn.onClick.Add(new EventDelegate(CoinBtn));
		gemBtn.onClick.Clear();
		gemBtn.onClick.Add(new EventDelegate(GemBtn));
		giftBtn.onClick.Clear();
		giftBtn.onClick.Add(new EventDelegate(GiftBtn));
	}
	
	public void GemBtn()
	{
		ShowCoinShop(MoneyType.Gem);
		coinBtn.normalSprite = gemSpriteName;
		gemBtn.normalSprite = coinSpriteName;
		giftBtn.normalSprite = giftSpriteName;
		coinBtn.GetComponent<UISprite>().MakePixelPerfect();
		gemBtn.GetComponent<UISprite>().MakePixelPerfect();
		isCoin = false;
		StartCoroutine(DelayRealtime(DelayGemBtn));
		SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
	}
	
	void DelayGemBtn()
	{
		coinBtn.onClick.Clear();
		coinBtn.onClick.Add(new EventDelegate(GemBtn));
		gemBtn.onClick.Clear();
		gemBtn.onClick.Add(new EventDelegate(CoinBtn));
		giftBtn.onClick.Clear();
		giftBtn.onClick.Add(new EventDelegate(GiftBtn));
	}
	
	/// <summary>
	/// Shows the pay-prop list and greys out props 3 to 6 that are already owned; DetectUI may then
	/// grey out more.
	/// </summary>
	public void GiftBtn()
	{
		if((int)GlobalInf.CurrentQuality < 200)
			System.GC.Collect();
		ShowGift();
		coinBtn.normalSprite = giftSpriteName;
		gemBtn.normalSprite = gemSpriteName;
		giftBtn.normalSprite = coinSpriteName;
		gemBtn.GetComponent<UISprite>().MakePixelPerfect();
		giftBtn.GetComponent<UISprite>().MakePixelPerfect();
		StartCoroutine(DelayRealtime(DelayGiftBtn));
		SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
		
		// Indices 3 to 6 are one-time purchases, so owning one is enough to disable its button.
		for(int i = 3; i < 7; i++)
		{
			if(itemArr[i] > 0)
			{
				DisableUI(i);
			}
		}
		
		DetectUI();
	}
	
	void DelayGiftBtn()
	{
		coinBtn.onClick.Clear();
		coinBtn.onClick.Add(new EventDelegate(GiftBtn));
		gemBtn.onClick.Clear();
		gemBtn.onClick.Add(new EventDelegate(GemBtn));
		giftBtn.onClick.Clear();
		giftBtn.onClick.Add(new EventDelegate(CoinBtn));
	}

    /// <summary>
    /// Re-shows the six offer slots, hides the pay-prop list and fills each slot from the config.
    /// With (int)type equal to t, slot i reads key 6000 + t + i; a missing key throws.
    /// </summary>
    public void ShowCoinShop(MoneyType type)
    {
		for(int i = 0; i < items.Length; i++)
		{
			if(!items[i].gameObject.active)
				NGUITools.SetActive(items[i].gameObject, true);
		}
		if(scrollView.gameObject.active)
		NGUITools.SetActive(scrollView.gameObject, false);
		string item = "ItemBg";
		int id = (int)type + 6000;
		for(int i = 1; i <= ITEM_NUM; i++)
		{
			int key = i + id;
			Transform tr = shopCenter.FindChild(item + i);
			float price = ReadConfigTable.CoinInfoDict[key].price;
			int number = ReadConfigTable.CoinInfoDict[key].number;
			bool b = true;
			if(i == 1)
				b = false;
			SetItemUI(tr, type, price, number, b);
		}
    }
	
	/// <summary>
	/// Writes "$" + price and "x" + number into the slot's labels, so price 0.99 and number 500
	/// show "$0.99" and "x500", then sets the coin or gem icon.
	/// </summary>
	public void SetItemUI(Transform item, MoneyType type, float price, float number, bool showAdFree)
	{
		UILabel price_label = item.FindChild("Btn/Label").GetComponent<UILabel>();
		price_label.text = "$" + price;
		
		UILabel number_label = item.FindChild("CoinLabel").GetComponent<UILabel>();
		number_label.text = "x" + number;
		
		UISprite sprite = item.FindChild("Coin").GetComponent<UISprite>();
		
		if (type == MoneyType.Coin)
		{
			sprite.spriteName = coinSpriteName;
		}
		else
		{
			sprite.spriteName = gemSpriteName;
		}
		sprite.MakePixelPerfect();
	}
    
    /// <summary>
    /// Hides the six offer slots, shows the scroll view and resets each grid child to unit scale.
    /// </summary>
    public void ShowGift()
    {
		for(int i = 0; i < items.Length; i++)
		{
			if(items[i].gameObject.active)
				NGUITools.SetActive(items[i].gameObject, false);
		}
		if(!scrollView.gameObject.active)
			NGUITools.SetActive(scrollView.gameObject, true);
		Transform tr = scrollView.transform.FindChild("Grid");
		for(int i = 0; i < tr.childCount; ++i)
		{
			Transform child = tr.GetChild(i);
			child.localScale = Vector3.one;
		}
    }
	
	void InitalGiftUI(Transform parent)
	{
		for(int i = 0; i < parent.childCount; ++i)
		{
			string str = (i + 1).ToString();
			Transform t = parent.FindChild(str);
		}
	}
	
	/// <summary>
	/// Owned count per pay prop, indexed by id - 12001 from 0 to 6, and filled in Awake.
	/// </summary>
	private int[] itemArr;
	
	/// <summary>
	/// In scene 7 the grid path has no MoneyShopUI level. Grid children are named "1", "2" and so
	/// on, and child i maps to config id 12001 + i.
	/// </summary>
	void InitialPayPropUI()
	{
		Transform t = null;
		if(Application.loadedLevel != 7)
			t = _myTransform.FindChild("MoneyShopUI/Center/ShopBg/Scroll View/Grid");
		else
			t = _myTransform.FindChild("Center/ShopBg/Scroll View/Grid");
		
		for(int i = 0; i < t.childCount; ++i)
		{
			string s = (i + 1).ToString();
			string name = s + "/GiftBg/Name";
			string price = s + "/PriceBg/Label";
			string buyBtn = s + "/BuyBtn";
            int id = 12001 + i;
			
			t.FindChild(buyBtn).GetComponent<UIButton>().onClick.Add(new EventDelegate(BuyPayProp));
			
			// Quote characters are stripped from the configured name.
			t.FindChild(name).GetComponent<UILabel>().text = ReadConfigTable.PayPropInfoDict[id].name.Replace("\"", string.Empty);
			t.FindChild(price).GetComponent<UILabel>().text = "x" + ReadConfigTable.PayPropInfoDict[id].price.ToString();
		}
		
		DetectUI();
	}
	
	public AudioClip btnClip;
	
	/// <summary>
	/// Finds the item from the clicked button's parent name: parent "4" gives id 12004 and index 3.
	/// </summary>
	void BuyPayProp()
	{
		SoundManage.Instance.PlaySingle(btnClip);
		Transform t = UIButton.current.transform;
		int id = int.Parse(t.parent.name) - 1 + 12001 ;
		int price = ReadConfigTable.PayPropInfoDict[id].price;
		
		// The purchase is recorded only when SetGems returns true.
		if (GameVar.SetGems(-price))
		{
			int index = id - 12001;
		    // PlayerPrefs stores 1 as an owned flag, while the in-memory count is incremented.
		    PlayerPrefs.SetInt(itemNum + index, 1);
		    itemArr[index]++;
			
		    if (index == 3 || index == 4 || index == 5 || index == 6)
		    {
				DisableUI(index);
		    }
		   
		    DetectUI();
		    UnlockWeapon(id);
		}
	}
	
	/// <summary>
	/// Index 0 unlocks every weapon, 1 and 2 add a OneShot or OverTime charge, and 3 to 6 unlock
	/// weapon types 1 to 4; analytics event 1501 + index is logged afterwards.
	/// </summary>
	void UnlockWeapon(int id)
	{
		int index = id - 12001;
		
		if (index == 0)
		{
			UnlockWeaponHandler(0);
		}
		else if (index == 1)
		{
			SetOneShot();
		}
		else if (index == 2)
		{
			SetOverTime();
		}
		else if (index == 3)
		{
			UnlockWeaponHandler(1);
		}
		else if (index == 4)
		{
			UnlockWeaponHandler(2);
		}
		else if (index == 5)
		{
			UnlockWeaponHandler(3);
		}
		else if (index == 6)
		{
			UnlockWeaponHandler(4);
		}

		Platform.FlurryLogEvent(1500 + 1 + index);
	}
	
	/// <summary>
	/// Adds one saved OneShot charge.
	/// </summary>
	void SetOneShot()
	{
		int num = PlayerPrefs.GetInt("OneShot", 0);
		num++;
		PlayerPrefs.SetInt("OneShot", num);
		// The counter is shown only in the battle scenes; elsewhere the saved count is enough.
		GameObject rightContent = GameObject.Find("GameRunUI/RightContent");
		if (rightContent != null)
			rightContent.GetComponent<PropShow>().UpdateUI();
	}

	void SetOverTime()
	{
		int num = PlayerPrefs.GetInt("OverTime", 0);
		num++;
		PlayerPrefs.SetInt("OverTime", num);
		// The counter is shown only in the battle scenes; elsewhere the saved count is enough.
		GameObject rightContent = GameObject.Find("GameRunUI/RightContent");
		if (rightContent != null)
			rightContent.GetComponent<PropShow>().UpdateUI();
	}
	
	/// <summary>
	/// Type 0 unlocks every configured weapon, while any other type unlocks only matching weapons.
	/// The weapon shop that is open is then refreshed: the cloned shop in scene 2, or WeaponPackage
	/// in play scenes.
	/// </summary>
	void UnlockWeaponHandler(int type)
	{
		foreach (KeyValuePair<int, WeaponInfo> dict in ReadConfigTable.WeaponInfoDict)
		{
			if (type == 0)
			{
				WeaponVar.SetUnlockWeapon(dict.Key);
				continue;
			}
			
			if (dict.Value.type == type)
			{
				WeaponVar.SetUnlockWeapon(dict.Key);
				continue;
			}
		}
		
		if (Application.loadedLevel == 2)
		{
			GameObject obj = GameObject.Find("WeaponShopAndBg(Clone)");
			if (obj != null)
			{
				WeaponShopUIManage shopUI = obj.GetComponent<WeaponShopUIManage>();
				shopUI.UpdateWeaponShop();
			}
		}
		else if (Application.loadedLevel > 2 && Application.loadedLevel < 7)
		{
			GameObject obj = GameObject.Find("WeaponPackage");
			if (obj != null)
			{
				WeaponShopUIManage shopUI = obj.GetComponent<WeaponShopUIManage>();
				shopUI.UpdateWeaponShop();
			}
		}
	}
	
	/// <summary>
	/// Owning prop 0, or all four of props 3 to 6, greys out all five buttons 0 and 3 to 6; props 1
	/// and 2 stay buyable.
	/// </summary>
	void DetectUI()
	{
		if (itemArr[0] > 0
            || (itemArr[3] > 0 && itemArr[4] > 0 && itemArr[5] > 0 && itemArr[6] > 0)
		    )
		{
			DisableUI(0);
			for (int i = 3; i < 7; i++)
			{
				DisableUI(i);
			}
		}
	}
	
	/// <summary>
	/// Paints every colour state of the slot's buy button black and turns off its UIButton
	/// component.
	/// </summary>
	void DisableUI(int i)
	{
		Transform t = null;
		if(Application.loadedLevel != 7)
			t = _myTransform.FindChild("MoneyShopUI/Center/ShopBg/Scroll View/Grid");
		else
			t = _myTransform.FindChild("Center/ShopBg/Scroll View/Grid");
		
		string s = (i + 1).ToString();
		string buyBtn = s + "/BuyBtn";
			
		UISprite[] sprites = t.FindChild(s).GetComponentsInChildren<UISprite>();
			
		UIButton b = t.FindChild(buyBtn).GetComponent<UIButton>();
		b.defaultColor = Color.black;
		b.pressed = Color.black;
		b.hover = Color.black;
		b.disabledColor = Color.black;
		b.enabled = false;
	}
	
	/// <summary>
	/// Maps the first of the digits 1 to 6 found in the name, checked in that order, to slot 0 to
	/// 5; a name with none of them stays at 0. On the gem tab 6 is added, so billing indices 0 to 5
	/// come from the coin tab and 6 to 11 from the gem tab.
	/// </summary>
	public void BuyBtn(GameObject id)
    {
		int index = 0;
		if (id.name.Contains("1"))
		{
			index = 0;
		}
		else if (id.name.Contains("2"))
		{
			index = 1;
		}
		else if (id.name.Contains("3"))
		{
			index = 2;
		}
		else if (id.name.Contains("4"))
		{
			index = 3;
		}
		else if (id.name.Contains("5"))
		{
			index = 4;
		}
		else if (id.name.Contains("6"))
		{
			index = 5;
		}

		if (!isCoin)
			index += 6;

        Platform.Billing(index);
		
		return;
    }
}
