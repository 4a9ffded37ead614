/*
 * Drives a popup that shows one weapon's name, image, stats and price, with buttons to buy, level
 * up, combine or equip it. IniWeaponInfoUI fills the panel from ReadConfigTable.WeaponInfoDict by
 * weapon id and the player's level for it, and keeps the id, unlock state and price that
 * BuyLevelUpBtn and EquipBtn later read. Opening and closing run chains of Invoke-timed TweenScale
 * steps: open grows past full size, then settles back and anchors; close grows slightly, then
 * shrinks and deactivates. Scenes above index 2 report to UIManageScene, while the others push and
 * pop UIManageSelectLevel.stateStack. SetEquipBtn must be called before equipping or buying, since
 * both use the stored shop item.
 */
using UnityEngine;

public class WeaponInfoUI : MonoBehaviour {		

	public UILabel weaponLevelLabel;
	public UILabel weaponNameLabel;
	public UILabel attackLabel;
	public UILabel rangeLabel;
	public UILabel coinLabel;
	public UILabel descLabel;
	public UIButton btn;
	
	public UIButton equipBtn;
	public UISprite weaponSprite;
	public UISprite priceSprite;
	public Transform bg;
	
	// mini tween
	public TweenScale myTweenScale;	
	private Transform myTrans;
	
	/// <summary>
	/// Set through SetEquipBtn; EquipBtn calls Equip on it, and a purchase reaches its parent's
	/// WeaponShopItem to remove the price.
	/// </summary>
	private WeaponShopDragDropItem item;
	/// <summary>
	/// Set by IniWeaponInfoUI and reused by the buy, equip and delayed-refresh handlers.
	/// </summary>
	private int weaponID;
	
	private bool weaponIsUnlock;
	/// <summary>
	/// Cost of the next level, stored only by the unlocked branch of IniWeaponInfoUI; BuyLevelUpBtn
	/// reads it only for unlocked weapons.
	/// </summary>
	private float price;
	
	/// <summary>
	/// When both buttons show, level-up sits at -60 and equip at +60; a button shown alone is
	/// centered at 0.
	/// </summary>
	private const int PosX = 60;
	/// <summary>
	/// Overshoot factor: open and close tweens pass through 1.2 times full size.
	/// </summary>
	private const float scaleMul = 1.2f;
	private const float bgDur = 0.01f;
	private const float mainDur = 0.24f;
	private const float secMainDur = 0.14f;
	private const float delayTime = 0f;
	
	public AudioClip clip;
	public AudioClip levelUpClip;
	public AudioClip buyClip;
	
	private GameObject uiRoot;
	/// <summary>
	/// Price icon names: coin for coin costs, gem for gem costs.
	/// </summary>
	private string coinSpriteName = "ui_img_jinbi";
	private string gemSpriteName = "ui_img_zuanshi";

	// Use this for initialization
	void Awake () {
		myTrans = transform;			
		uiRoot = GameObject.Find("UI Root");
	}
		
	public void OpenWeaponInfoUI() {
		if (Application.loadedLevel > 2) {
			// In missions, quality at or below 200 notifies the scene manager; outside missions
			// the state pushed here is popped by CloseWeaponInfoUI.
			if ((int)GlobalInf.CurrentQuality <= 200) {
				uiRoot.GetComponent<UIManageScene>().LowWeaponInfOpen();
			}
		} else {
			UIManageSelectLevel.stateStack.Push(UIState.WeaponInfoUI);
		}
		// Drops any pending tween steps from an earlier open or close, so a half-finished close
		// cannot deactivate the newly opened panel.
		CancelInvoke();
		PlayMainTweenScale();
	}
	
	void SetAnchor() {
		// Anchors the panel to UI Root with a 2-unit overhang on every side; it runs once the
		// opening tween has settled.
		UIPanel uip = myTrans.GetComponent<UIPanel>();
		uip.SetAnchor(uiRoot.transform);
		uip.leftAnchor.absolute = -2;
		uip.rightAnchor.absolute = 2;
		uip.topAnchor.absolute = 2;
		uip.bottomAnchor.absolute = -2;
	}
	
	public void CloseWeaponInfoUI() {
		// in weapon guide status
		if (ThirdGuideUI.inGuide && !ThirdGuideUI.equipWeapon) return;
		if (Application.loadedLevel > 2) {
			GameObject.Find("UI Root").GetComponent<UIManageScene>().currentState = UIState.GameRunUI;
		}
		else {
			UIManageSelectLevel.stateStack.Pop();
			GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>().currentState = UIState.WeaponShopUI;
		}
		// Also cancels a pending DelayIniWeaponUI, so closing within 0.2 s of a purchase skips
		// that refresh.
		CancelInvoke();
		// Grows from 1 to 1.2 over 0.14 s, then CloseTweenScale shrinks the panel once that time
		// has passed.
		SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
		myTweenScale.PlayForward();
		Invoke("CloseTweenScale", myTweenScale.duration);
	}
	
	public void SetEquipBtn(WeaponShopDragDropItem item) {
		this.item = item;
	}
	
	/// <summary>
	/// the equip button response
	/// </summary>
	public void EquipBtn() {
		// Set before CloseWeaponInfoUI so the guide check there lets the close go ahead.
		ThirdGuideUI.equipWeapon = true;
		SoundManage.Instance.PlayOneShot(clip);
		item.Equip();
		CloseWeaponInfoUI();	
		if (Application.loadedLevel > 2) {
			// Config ids count up from 2001, so id 2005 maps to weaponIDArr[4].
			int index = weaponID - 2001;
			Camera.main.GetComponent<PublicWeaponData>().selectWeapon = WeaponVar.weaponIDArr[index];
			GameObject.Find("UI Root/Camera").
					GetComponent<RegisterWeapon>().SelectWeaponInName(ReadConfigTable.WeaponInfoDict[weaponID].img);
		}
	}
	
	/// <summary>
	/// init the weapon info ui
	/// </summary>
	/// <param name="id">
	/// weapon id<see cref="System.Int32"/>
	/// </param>
	public void IniWeaponInfoUI(int id) {
		// Anchors, the price and the button are reset because the COMBINE layout shifts the anchors
		// by 12 and hides the price, level 4 hides the button, and the panel is reused between
		// weapons.
		descLabel.bottomAnchor.absolute = 0;
		descLabel.topAnchor.absolute = 0;
		priceSprite.gameObject.active = true;
		coinLabel.gameObject.active = true;
		NGUITools.SetActive(btn.gameObject, true);
		weaponID = id;
		// The level picks which stats and price are shown; levels outside 1..4 leave the stat
		// texts null and the price 0.
		int weaponLevel = WeaponVar.GetWeaponLevel(id);
		string name = ReadConfigTable.WeaponInfoDict[id].name;
		SetWeaponNameLabel(name);
		string imgName = ReadConfigTable.WeaponInfoDict[id].img;
		SetWeaponSprite(imgName);
		string detail = "BUY";
		float attack1= 0f, attack2 = 0f, range1 = 0f, range2 = 0f, price = 0f;
		string atk = null, rag = null;
		if (WeaponVar.WeaponIsUnlock(id)) {
			weaponIsUnlock = true;
			NGUITools.SetActive(weaponLevelLabel.gameObject, true);
			SetWeaponLevelLabel("Lv." + weaponLevel);
			NGUITools.SetActive(equipBtn.gameObject, true);
			equipBtn.onClick.Clear();
			equipBtn.onClick.Add(new EventDelegate(EquipBtn));
			Vector3 lp = equipBtn.transform.localPosition;
			lp.x = PosX;			
			equipBtn.transform.localPosition = lp;
			// bind levelup response
			btn.onClick.Clear();
			btn.onClick.Add(new EventDelegate(BuyLevelUpBtn));
			lp = btn.transform.localPosition;
			lp.x = -PosX;
			btn.transform.localPosition = lp;
			priceSprite.spriteName = coinSpriteName;
			// Level N shows stats N -> N+1 and the price of level N+1: for example, level 1 shows
			// attackLv1 -> attackLv2 and costs priceLv2 coins.
			if (weaponLevel == 1) {
				attack1 = ReadConfigTable.WeaponInfoDict[id].attackLv1;
				attack2 = ReadConfigTable.WeaponInfoDict[id].attackLv2;
				atk = attack1 + " -> " + attack2;
				range1 = ReadConfigTable.WeaponInfoDict[id].rangeLv1;
				range2 = ReadConfigTable.WeaponInfoDict[id].rangeLv2;
				rag = range1 + " -> " + range2;
				price = ReadConfigTable.WeaponInfoDict[id].priceLv2;
				SetCoinLabel("x" + price);
				detail = "Level UP";
				SetDescLabel(detail);
			}
			else if (weaponLevel == 2) {
				attack1 = ReadConfigTable.WeaponInfoDict[id].attackLv2;
				attack2 = ReadConfigTable.WeaponInfoDict[id].attackLv3;
				atk = attack1 + " -> " + attack2;
				range1 = ReadConfigTable.WeaponInfoDict[id].rangeLv2;
				range2 = ReadConfigTable.WeaponInfoDict[id].rangeLv3;
				rag = range1 + " -> " + range2;
				price = ReadConfigTable.WeaponInfoDict[id].priceLv3;
				SetCoinLabel("x" + price);
				detail = "Level UP";
				SetDescLabel(detail);
			}
			else if (weaponLevel == 3) {
				attack1 = ReadConfigTable.WeaponInfoDict[id].attackLv3;
				attack2 = ReadConfigTable.WeaponInfoDict[id].attackLv4;
				atk = attack1 + " -> " + attack2;
				range1 = ReadConfigTable.WeaponInfoDict[id].rangeLv3;
				range2 = ReadConfigTable.WeaponInfoDict[id].rangeLv4;
				rag = range1 + " -> " + range2;
				price = ReadConfigTable.WeaponInfoDict[id].priceLv4;
				SetCoinLabel("x" + price);
				// Only the step from level 3 to 4 is priced in gems, matching the gem payment in
				// BuyLevelUpBtn.
				priceSprite.spriteName = gemSpriteName;
				detail = "Level UP";
				SetDescLabel(detail);
			}
			else if (weaponLevel == 4) {
				attack1 = ReadConfigTable.WeaponInfoDict[id].attackLv4;
				atk = attack1.ToString();
				range1 = ReadConfigTable.WeaponInfoDict[id].rangeLv4;
				rag = range1.ToString();		
				// At the top level nothing is left to buy, so only the centered equip button
				// remains.
				NGUITools.SetActive(btn.gameObject, false);
				Vector3 pos = equipBtn.transform.localPosition;
				pos.x = 0;
				equipBtn.transform.localPosition = pos;
			}
			SetAttackLabel(atk);
			SetRangeLabel(rag);
			this.price = price;
		}
		else {
			weaponIsUnlock = false;
			attack1 = ReadConfigTable.WeaponInfoDict[id].attackLv1;
			SetAttackLabel(attack1.ToString());
			range1 = ReadConfigTable.WeaponInfoDict[id].rangeLv1;
			SetRangeLabel(range1.ToString());
			// A coin price of 0 means the weapon costs gems instead, and the icon switches to the
			// gem sprite.
			price = ReadConfigTable.WeaponInfoDict[id].price;
			if (price == 0) {
				price = ReadConfigTable.WeaponInfoDict[id].gem;
				priceSprite.spriteName = gemSpriteName;
			} else {
				priceSprite.spriteName = coinSpriteName;
			}
			SetCoinLabel("x" + price);		
			// Combined weapons cannot be bought directly, so the price is hidden and the
			// description moves 12 units.
			if (ReadConfigTable.WeaponInfoDict[weaponID].combin == 1) {
				detail = "COMBINE";
				priceSprite.gameObject.active = false;
				coinLabel.gameObject.active = false;
				descLabel.bottomAnchor.absolute = 12;
				descLabel.topAnchor.absolute = 12;
			}
			else {
				detail = "BUY";
			}
			SetDescLabel(detail);
			NGUITools.SetActive(weaponLevelLabel.gameObject, false);
			btn.onClick.Clear();
			btn.onClick.Add(new EventDelegate(BuyLevelUpBtn));		
			Vector3 lp = btn.transform.localPosition;
			lp.x = 0;
			btn.transform.localPosition = lp;
			NGUITools.SetActive(equipBtn.gameObject, false);
		}
	}
	
	public void BuyLevelUpBtn() {
		// The stored float is cast to int before payment.
		int price = (int)this.price;
		if (weaponIsUnlock) {
			bool isPayed = false;
			int level = WeaponVar.GetWeaponLevel(weaponID);
			if (level == 3) {
				// SetGems and SetCoins take a negative amount to charge, and a true result is
				// treated as paid; nothing changes when they return false.
				if (GameVar.SetGems(-price)) {
					isPayed = true;
				}
			}
			else if (GameVar.SetCoins(-price)) {
				isPayed = true;
			}
			if (isPayed) {
				int oldLevel = WeaponVar.GetWeaponLevel(weaponID);
				WeaponVar.SetWeaponLevel(weaponID, oldLevel + 1);
				SoundManage.Instance.PlayOneShot(levelUpClip);
				// Redraws the panel 0.2 s later so it shows the new level's stats and price.
				Invoke("DelayIniWeaponUI", 0.2f);
			}
		} 
		else {
			bool isPayed = false;
			// The price is re-read from config instead of the stored field, which the locked
			// branch never sets.
			int buyPrice = ReadConfigTable.WeaponInfoDict[weaponID].price;
			// Combine weapons are never paid for here: outside missions the shop closes and the
			// combine screen opens, and in a mission only a tip is shown.
			if (ReadConfigTable.WeaponInfoDict[weaponID].combin == 1) {
				if (Application.loadedLevel < 3) {
					CloseWeaponInfoUI();
					GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>().CloseWeaponShop();	
					GameObject.Find("SelectLevelUIWidget").GetComponent<GameSelectLevelUIMag>().SwitchToCombin();
				}
				else {
					UIManageScene msc = GameObject.Find("UI Root").GetComponent<UIManageScene>();
					msc.OpenTips("Can not combine in the mission.");
				}
				return;
			}
			if (buyPrice == 0) {
				buyPrice = ReadConfigTable.WeaponInfoDict[weaponID].gem;
				if (GameVar.SetGems(-buyPrice)) {
					isPayed = true;
				}
			}
			else if (GameVar.SetCoins(-buyPrice)) {
				isPayed = true;
			}
			if (isPayed) {
				WeaponVar.SetUnlockWeapon(weaponID);
				item.transform.parent.GetComponent<WeaponShopItem>().DestroyPrice();
				SoundManage.Instance.PlayOneShot(buyClip);
				if (ThirdGuideUI.inGuide) {
					ThirdGuideUI.buyWeapon = true;
				}
				Invoke("DelayIniWeaponUI", 0.2f);
			}						
		}
	}
	
	void DelayIniWeaponUI() {
		IniWeaponInfoUI(weaponID);
	}
	
	public void SetWeaponLevelLabel(string level) {
		weaponLevelLabel.text = level;
	}
	
	public void SetWeaponNameLabel(string name) {
		weaponNameLabel.text = name;
	}
	
	public void SetAttackLabel(string attack) {
		attackLabel.text = attack;
	}
	
	public void SetRangeLabel(string range) {
		rangeLabel.text = range;
	}
	
	public void SetCoinLabel(string val) {
		coinLabel.text = val;
	}
	
	public void SetWeaponSprite(string spriteName) {
		weaponSprite.spriteName = spriteName;
	}
	
	public void SetDescLabel(string desc) {
		descLabel.text = desc;
	}
	
	/// <summary>
	/// Only configures the tween; callers then play it forward or in reverse.
	/// </summary>
	void SetMainTweenScale(Vector3 from, Vector3 to, float duration = 1, float delay = 0) {
		myTweenScale.from = from;
		myTweenScale.to = to;
		myTweenScale.duration = duration;
		myTweenScale.delay = delay;
	}
	
	void PlayMainTweenScale() {
		NGUITools.SetActive(bg.gameObject, true);
		// Opens by growing from 0 to 1.2 over 0.24 s; RevMainTweenScale runs when that time has
		// passed.
		SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur);
		myTweenScale.PlayForward();
		Invoke("RevMainTweenScale", myTweenScale.duration);
	}
	
	void RevMainTweenScale() {
		// Playing 1 to 1.2 in reverse settles the panel from 1.2 back to 1 over 0.14 s.
		SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
		myTweenScale.PlayReverse();
		SetAnchor();
	}
	
	void CloseTweenScale() {
		// Reversing 0 to 1.2 shrinks the panel from 1.2 to 0 over 0.38 s before CloseBg hides it.
		SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, 0.38f);
		myTweenScale.PlayReverse();
		Invoke("CloseBg", myTweenScale.duration);
	}
	
	void CloseBg() {
		NGUITools.SetActive(myTrans.gameObject, false);	
		if (Application.loadedLevel > 2) {
			// In missions, quality below 200 tells the scene manager that the panel closed.
			if((int)GlobalInf.CurrentQuality < 200) {  
				uiRoot.GetComponent<UIManageScene>().LowWeaponInfClose();
			}
		}
	}
}
