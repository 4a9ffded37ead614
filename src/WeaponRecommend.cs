using UnityEngine;

public class WeaponRecommend : MonoBehaviour {
	public UISprite weaponSprite;
	public UILabel weaponName;
	public UILabel atkLabel;
	public UILabel rangeLabel;
	public UISprite priceSprite;
	public UILabel priceLabel;
	private int coinPrice;
	private int gemPrice;
	private int weaponID;
	private UIManageSelectLevel uiManage;
	private Transform myTrans;
	
	/**
	 * Open Weapon Recommend page for the given weapon id
	 */
	public void OpenWeaponRecomUI(int id)
	{
		myTrans=transform;
		if(uiManage==null)
		{
			uiManage=GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
		}
		// Pushes onto the shared state stack. CloseWeaponRecomUI pops it, so every open needs a
		// matching close.
		UIManageSelectLevel.stateStack.Push(UIState.WeaponRecommend);
		uiManage.previousState=UIState.GameMissionUI;
		uiManage.currentState=UIState.WeaponRecommend;
		InitialUI(id);
		SetAnchor();
	}
	private void SetAnchor()
	{
		UIWidget uiWidget=myTrans.GetComponent<UIWidget>();
		uiWidget.SetAnchor(uiManage.transform);
		// These offsets stretch the popup 2 units past each edge of the UI root.
		uiWidget.leftAnchor.absolute=-2;
		uiWidget.rightAnchor.absolute=2;
		uiWidget.topAnchor.absolute=2;
		uiWidget.bottomAnchor.absolute=-2;
	}
	/**
	 * Initial UI of Weapon Recommend page use Weapon id 
	 */
	private void InitialUI(int weaponID)
	{
		this.weaponID=weaponID;
		weaponSprite.spriteName=ReadConfigTable.WeaponInfoDict[weaponID].img;
		weaponName.text=ReadConfigTable.WeaponInfoDict[weaponID].name;
		atkLabel.text=ReadConfigTable.WeaponInfoDict[weaponID].attackLv1.ToString();
		rangeLabel.text=ReadConfigTable.WeaponInfoDict[weaponID].rangeLv1.ToString();
		coinPrice=ReadConfigTable.WeaponInfoDict[weaponID].price;
		gemPrice=ReadConfigTable.WeaponInfoDict[weaponID].gem;
		// A positive coin price wins; otherwise the gem price is shown and charged, even when it
		// is zero.
		int price=coinPrice>0?coinPrice:gemPrice;
		priceSprite.spriteName=coinPrice>0?"ui_img_jinbi":"ui_img_zuanshi";
		priceLabel.text=price.ToString();
	}
	/**
	 * Close Weapon Recommend page
	 */
	public void CloseWeaponRecomUI()
	{
		UIManageSelectLevel.stateStack.Pop();
		uiManage.currentState=UIState.GameMissionUI;
		gameObject.SetActiveRecursively(false);
	}
	/**
	 * Button respond of Buy Weapon button
	 */
	public void Buy()
	{
		bool ifCoin=coinPrice>0?true:false;
		if(ifCoin)
		{
			// On a false result SetCoins (or SetGems) has opened the money shop and the weapon is
			// not unlocked.
			if(GameVar.SetCoins(-coinPrice))
			{
				WeaponVar.SetUnlockWeapon(weaponID);
				CloseWeaponRecomUI();
			}
		}
		else
		{
			if(GameVar.SetGems(-gemPrice))
			{
				WeaponVar.SetUnlockWeapon(weaponID);
				CloseWeaponRecomUI();
			}
		}
	}
}
