/*
 * Fills the weapon shop grid for the selected tab. A toggle callback waits two frames, refreshes
 * the scroll panel, returns every grid child to UIPool, and fills the grid for the tab whose digit
 * appears in the toggle's name. ActiveBgs reopens the shop on the tab stored in the static
 * weaponShopIndex.
 */
using UnityEngine;
using System.Collections;

public class WeaponToggleManage : MonoBehaviour
{
	private UIToggle activeToggle;
	public GameObject mainBgs;
	public WeaponShopUIManage shopUIManage;
	private bool first = false;
	
	public static int weaponShopIndex=0;//记录当前打开的是武器商店第几个页面
	
	public WeaponShopUIManage weaponShop;
	public UIScrollView scroll;
	public UIGrid grid;
	
	public void WeaponSpriteShow(GameObject index)
	{
		// In levels above index 2 the grid updates only while the shop is open; in earlier levels
		// it always updates.
		if(Application.loadedLevel>2)
		{
			if(GameRunUIManage.Instance.openWeaponShop)
			{
				StartCoroutine(WeaponShow(index));
			}
		}
		else{
			StartCoroutine(WeaponShow(index));
		}
	}
	
	private IEnumerator WeaponShow(GameObject index)
	{
		yield return null;
		yield return null;
		scroll.panel.Refresh();//实时刷新panel上的子物件的坐标
		
		for(int i=0;i<grid.transform.childCount;i++)
		{
			UIPool.Instance.StoreUI(UIType.WeaponShopItem,grid.transform.GetChild(i));//先存储在对象池里面
		}
		
		SetMainBg(index.name);
	}
	
	private void SetMainBg(string name)
	{
		// Digits are tested from 1 to 4, so a name containing several uses the lowest; a name with
		// none adds nothing and leaves weaponShopIndex unchanged.
		if(name.Contains("1"))//近战
		{
			weaponShop.AddItem(0);
			weaponShopIndex = 0;
		}
		else if(name.Contains("2"))//投掷
		{
			weaponShop.AddItem(1);
			weaponShopIndex = 1;
		}
		else if(name.Contains("3"))//弩炮
		{
			weaponShop.AddItem(2);
			weaponShopIndex = 2;
		}
		else if(name.Contains("4"))//箭塔
		{
			weaponShop.AddItem(3);
			weaponShopIndex = 3;
		}
	}
	
	public void ActiveBgs()
	{
		// A garbage collection is forced only below Medium quality.
		if(GlobalInf.CurrentQuality<Quality.Medium)
		{
			System.GC.Collect();
		}
		
		mainBgs.gameObject.SetActive(true);
		scroll.gameObject.SetActive(true);
		grid.gameObject.SetActive(true);
		
		for(int i=0;i<grid.transform.childCount;i++)
		{
			// Only active children are pooled here, whereas WeaponShow pools every child.
			if(grid.transform.GetChild(i).gameObject.activeSelf)
			{
				UIPool.Instance.StoreUI(UIType.WeaponShopItem,grid.transform.GetChild(i));
			}
		}
		
		// Converts the stored index back into a tab name, e.g. 2 becomes "3", which reloads
		// AddItem(2).
		SetMainBg((weaponShopIndex+1).ToString());
	}
	
	private void Refresh()
	{
		mainBgs.SetActiveRecursively(true);
		scroll.panel.SetDirty();
		scroll.panel.Refresh();//实时刷新panel上的子物件的坐标
	}
	
	public void CloseAll()
	{
		if(mainBgs.active)
			NGUITools.SetActive(mainBgs,false);
	}
}
