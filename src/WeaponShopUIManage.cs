/*
 * Builds the weapon shop grid and animates opening and closing the shop. Start fills the grid with
 * pooled WeaponShopItem entries for the first weapon type from the config table, and AddItem can
 * list other type pages. Opening grows the shop past full size and then settles it, which also
 * refreshes every item, re-anchors the widget and turns on the toggle backgrounds. Closing pops
 * the select-level state stack, shrinks and deactivates the shop, and shows the feature view again
 * when GameVar.ADFree is 0.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// load item, open and close the weaponshop ui
/// </summary>
public class WeaponShopUIManage : MonoBehaviour {

	/// <summary>
	/// Config ids are read as consecutive from this base: AddItem uses key i + 2001 for i in
	/// 0..Count-1, so every such id must exist in the dictionary.
	/// </summary>
	private const int WEAPON_ID_BASE = 2001;
	
	private const float scaleMul = 1.2f;
	private const float bgDur = 0.01f;
	private const float mainDur = 0.2f;
	private const float secMainDur = 0.1f;
	private const float delayTime = 0f;
	
	// weapon bar pos
	public Transform weaponBar;
	
	// local trans
	public Transform myTransform;
	// main ui manage
	private UIManageSelectLevel uiManage;
	public UIManageScene sceneUIManage;
	// grid
	public Transform grid;
	// prefab
	public GameObject itemPrefab;
	// weapon info dict
	private Dictionary<int, WeaponInfo> weaponInfoDict;
	
	// bg main trans
	public Transform bg;
	public TweenScale myTweenScale;
	
	// weapon bg
	public Transform[] weaponBg;
	
	// called once
	private bool first = true;
	
	// toggle manage
	public WeaponToggleManage toggleManage;
	public WeaponToggleManage toggle;
	
	void Awake() {
		myTransform = transform;
		uiManage = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
		// At quality below 200, the weapon backgrounds are hidden.
		if ((int)GlobalInf.CurrentQuality < 200) {
			for (int i = 0; i < weaponBg.Length; i++) {
				weaponBg[i].gameObject.active = false;
			}
		}
	}
	
	void Start() {
		weaponInfoDict = ReadConfigTable.WeaponInfoDict;
		AddItem();
		// when run
		if (Application.loadedLevel == 2) {
			// In level 2 the shop sits 20 units up.
			myTransform.localPosition = new Vector3(0, 20, 0);		
		}
	}
	
	public void OpenWeaponShop() {
		if (myTransform == null) {
			myTransform = transform;
		}
	    // Drops pending close steps so they cannot hide the shop that is opening.
	    CancelInvoke();
		PlayMainTweenScale();
		Platform.HideFeatureView();		
	}
	
	public void CloseWeaponShop() {
		// Pops the top of UIManageSelectLevel.stateStack even when the shop is closed from a
		// mission scene.
		UIManageSelectLevel.stateStack.Pop();
		CancelInvoke();
		SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
		myTweenScale.PlayForward();
		Invoke("CloseTweenScale", myTweenScale.duration);
		if (GameVar.ADFree == 0)
			Platform.ShowFeatureView();
	}
	
	public void SwitchToSelectLevel() {
		CloseWeaponShop();
		uiManage._selectLevelUI.GetComponent<GameSelectLevelUIMag>().BottomContainerMove(false);
		SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
	}
	
	/// <summary>
	/// index is a zero-based type page, and an entry is listed when its config type equals index +
	/// 1 (for example, index 1 lists type 2). The listed items are added to the grid's existing
	/// children.
	/// </summary>
	public void AddItem(int index = 0) {
		for (int i = 0; i < weaponInfoDict.Count; i++) {
			int key = i + WEAPON_ID_BASE;
			if (key == 2035 || key == 2024 || key == 2023 || key == 2054)
				continue;
			if (weaponInfoDict[key].type != index + 1) continue;
			WeaponInfo winfo = weaponInfoDict[key];
			GameObject item = UIPool.Instance.GetUI(UIType.WeaponShopItem).gameObject;		
			WeaponShopItem wsi = item.GetComponent<WeaponShopItem>();
			int wType = winfo.type - 1;
			// A positive coin price gives priceType 0; otherwise the gem count is used with
			// priceType 1. For example, price 0 with gem 30 gives type 1 and price 30.
			int priceType = winfo.price > 0 ? 0 : 1;
			int price = winfo.price > 0 ? winfo.price : winfo.gem;
			string imgStr = winfo.img;
			wsi.WeaponUnlocked(key);
			if (winfo.combin == 1) {
				wsi.InitItem(winfo.name, priceType, price, imgStr, true);
			} else {
				wsi.InitItem(winfo.name, priceType, price, imgStr);
			}
			item.transform.parent = grid;
			item.transform.localPosition = Vector3.zero;
			UIWidget uiWidget = item.GetComponent<UIWidget>();
			uiWidget.MakePixelPerfect();	
		}
		// Pages 0 to 3 set 9, 5, 7 and 5 items per line; any other index keeps the grid's previous
		// value.
		if (index == 0) {
			grid.GetComponent<UIGrid>().maxPerLine = 9;
		} else if (index == 1) {		
			grid.GetComponent<UIGrid>().maxPerLine = 5;
		} else if (index == 2) {
			grid.GetComponent<UIGrid>().maxPerLine = 7;
		} else if (index == 3) {
			grid.GetComponent<UIGrid>().maxPerLine = 5;	
		}
		grid.GetComponent<UIGrid>().repositionNow = true;
		// In missions, the toggles close unless GameRunUIManage reports that the shop was opened.
		if (Application.loadedLevel > 2 && !GameRunUIManage.Instance.openWeaponShop) {
			toggleManage.CloseAll();
		}
        UpdateWeaponShop();
	}
	
	// when buy a new gun need update ui
	public void UpdateWeaponShop() {
		// Every grid child must carry a WeaponShopItem; the panel is redrawn only while the grid
		// is active.
		for (int i = 0; i < grid.childCount; i++) {
			grid.GetChild(i).GetComponent<WeaponShopItem>().UpdateWeaponItem();				
		}
		if (grid.gameObject.active) {
			grid.transform.parent.GetComponent<UIPanel>().SetDirty();
			grid.transform.parent.GetComponent<UIPanel>().Refresh();
		}
	}
	
	/// <summary>
	/// scroll twice will not be right problem, use this method
	/// </summary>
	void SetScroll() {
		if (first && grid.transform.parent.gameObject.active) {
			UIScrollView uisv = grid.transform.parent.GetComponent<UIScrollView>();
			uisv.Scroll(secMainDur);
			uisv.UpdatePosition();
			first = false;
		}
	}
	
	/// <summary>
	/// set the maintween scale
	/// </summary>
	/// <param name="from">
	/// the start of the tween scale<see cref="Vector3"/>
	/// </param>
	/// <param name="to">
	/// the end of the tween scale<see cref="Vector3"/>
	/// </param>
	/// <param name="duration">
	/// the duration of the tween<see cref="System.Single"/>
	/// </param>
	/// <param name="delay">
	/// the start time of the tween<see cref="System.Single"/>
	/// </param>
	void SetMainTweenScale(Vector3 from, Vector3 to, float duration = 1, float delay = 0) {
		myTweenScale.from = from;
		myTweenScale.to = to;
		myTweenScale.duration = duration;
		myTweenScale.delay = delay;
	}
	
	void PlayMainTweenScale() {
		NGUITools.SetActive(bg.gameObject, true);
		// Opens by growing from 0.5 to 1.2 over 0.2 s; RevMainTweenScale runs when that time has
		// passed.
		SetMainTweenScale(Vector3.one * 0.5f, Vector3.one * scaleMul, mainDur);
		myTweenScale.PlayForward();
		Invoke("RevMainTweenScale", myTweenScale.duration);
	}
	
	void RevMainTweenScale() {
		// Settles from 1.2 back to 1 over 0.1 s; the panel refresh in SetGridPos is timed for when
		// that settle ends.
		SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
		myTweenScale.PlayReverse();
		UpdateWeaponShop();
		Invoke("SetGridPos", myTweenScale.duration);
		SetAnchor();
		toggle.ActiveBgs();
	}
	
	void SetAnchor() {
		// Anchors the shop widget to the UI Root, which holds uiManage, with a 2-unit overhang on
		// each side.
		UIWidget uip = myTransform.GetComponent<UIWidget>();
		uip.SetAnchor(uiManage.transform);
		uip.leftAnchor.absolute = -2;
		uip.rightAnchor.absolute = 2;
		uip.topAnchor.absolute = 2;
		uip.bottomAnchor.absolute = -2;
	}
	
	void SetGridPos() {
		grid.transform.parent.GetComponent<UIPanel>().SetDirty();
		grid.transform.parent.GetComponent<UIPanel>().Refresh();
	}

	void CloseTweenScale() {
		// Shrinks from 1.2 to 0.5 over 0.3 s, after which CloseBg deactivates the background and
		// the shop.
		SetMainTweenScale(Vector3.one * 0.5f, Vector3.one * scaleMul, 0.3f);
		myTweenScale.PlayReverse();
		Invoke("CloseBg", myTweenScale.duration);
	}
	
	void CloseBg() {
		NGUITools.SetActive(bg.gameObject, false);
		NGUITools.SetActive(myTransform.gameObject, false);
	}
}
