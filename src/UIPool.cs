/*
 * Pools NGUI objects by UIType. For each type it keeps a list of every object it has created, with
 * the most recently taken or stored last, and a stack of stored objects. GetUI takes from the
 * stack first, creates a new object while the type is under its cap, and otherwise recycles the
 * oldest listed object. StoreUI deactivates an object and stacks it. Instance is set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPool : MonoBehaviour
{
	public UILabel criticalAttackPre;
	private UIType[] typeStr = new UIType[]{
		UIType.Criti_Attack_Label,
		UIType.Combin_Item,
		UIType.LevelPass,
		UIType.LevelCurr,
		UIType.LevelUnlock,
		UIType.WeaponShopItem,
	};
	
	/// <summary>
	/// GetUI indexes this by the enum's integer value, not by position in typeStr, so the caps line
	/// up with typeStr only if those enum values are 0 to 5 in that order.
	/// </summary>
	private int[] maxSize = new int[]{
		3,
		20,
		33,
		1,
		33,
		27,
	};
	
	/// <summary>
	/// Stored objects stay in this list as well, so its count is the total created, which is what
	/// the cap limits.
	/// </summary>
	private Dictionary<UIType, List<Transform>> uiDict;
	private Dictionary<UIType, Stack<Transform>> uiStack;
	
	public GameObject combinItemPre;
	public GameObject levelPassPre;
	public GameObject levelCurPre;
	public GameObject levelNextPre;
	public GameObject weaponShopPre;
	
	public static UIPool Instance;
	
	void Awake()
	{
	    Instance = this;
		
	    uiDict = new Dictionary<UIType, List<Transform>>();
		for (int i = 0; i < typeStr.Length; i++)
		{
		    uiDict[typeStr[i]] = new List<Transform>();
		}
		
		uiStack = new Dictionary<UIType, Stack<Transform>>();
		for (int i = 0; i < typeStr.Length; i++)
		{
		    uiStack[typeStr[i]] = new Stack<Transform>();
		}
	}
	
	public Transform GetUI(UIType type)
	{
		Transform ui = null;
		int curType = (int)type;
		
		if (uiStack[type].Count > 0)
		{
		    ui = uiStack[type].Pop();
		}
		else if (uiDict[type].Count < maxSize[curType])
		{		    
		    ui = GenUI(type).transform;
		}
		else
		{
			// Pool is full and nothing is stored, so the least recently touched object is taken
			// even if it is still in use.
			ui = uiDict[type][0];
			uiDict[type].RemoveAt(0);
		}
		
		if (ui != null)
	    {
	    	// Remove followed by Add moves the object to the end, marking it as most recently
	    	// used.
	    	uiDict[type].Remove(ui);
	    	uiDict[type].Add(ui);
	    	NGUITools.SetActive(ui.gameObject, true);
	    }
		
		return ui;
	}
	
	// To create new UI object
	private GameObject GenUI(UIType type)
	{
		GameObject uiGameObj = null;
		
		switch (type)
		{
			case UIType.Criti_Attack_Label:
				uiGameObj = Instantiate(criticalAttackPre.gameObject) as GameObject;
				break;
			
			case UIType.Combin_Item:
				uiGameObj = Instantiate(combinItemPre) as GameObject;
				break;	
			
			case UIType.LevelPass:
				uiGameObj = Instantiate(levelPassPre) as GameObject;
				break;
			
			case UIType.LevelCurr:
				uiGameObj = Instantiate(levelCurPre) as GameObject;
				break;
				
			case UIType.LevelUnlock:
				uiGameObj = Instantiate(levelNextPre) as GameObject;
				break;
			
			case UIType.WeaponShopItem:
				if (weaponShopPre == null)
				{
				    // The prefab is loaded from Resources on first need and cached in the field
				    // for later calls.
				    weaponShopPre = (GameObject)Resources.Load("Item", typeof(GameObject));
				}
				uiGameObj = Instantiate(weaponShopPre) as GameObject;
				break;	
		}
		
		return uiGameObj;
	}
	
	public void StoreUI(UIType type, Transform ui)
	{
	    uiStack[type].Push(ui);
		
		// Moves the stored object to the end of the list as well, so it is the last choice for
		// forced recycling.
		uiDict[type].Remove(ui);
		NGUITools.SetActive(ui.gameObject, false);
		uiDict[type].Add(ui);
	}
	
	public static void ClearStaticReference()
	{
		Instance = null;
	}
}
