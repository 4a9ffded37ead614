/*
 * Pools thrown weapon transforms separately for each of eight weapon IDs. New serves the currently
 * selected weapon from its stack of stored objects; failing that, it creates one through
 * WeaponFactory while under maxSize, and otherwise recycles the oldest one created. The returned
 * object is unparented, activated, unrotated and put on layer 14. Store returns an object to the
 * stack of the given ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyCutterPool
{
    Stack<Transform> flyCutterStack;
    List<Transform> flyCutterList;

    PublicWeaponData weaponData;

    Dictionary<PublicWeaponData.WeaponID, Stack<Transform>> flyWeaponStack;
    Dictionary<PublicWeaponData.WeaponID, List<Transform>> flyWeaponList;
    int count = 0;

    PublicWeaponData.WeaponID[] weaponID = {PublicWeaponData.WeaponID.FlyCutter_ID,
                                            PublicWeaponData.WeaponID.FruitStick_ID,
                                            PublicWeaponData.WeaponID.Pin_ID,
                                            PublicWeaponData.WeaponID.Pencil_ID,
                                            PublicWeaponData.WeaponID.Prick_ID,
                                            PublicWeaponData.WeaponID.BombDart_ID,
                                            PublicWeaponData.WeaponID.SecFlyCutter_ID,
                                            PublicWeaponData.WeaponID.RoninFork_ID
                                           };

	/// <summary>
	/// The maxSize initializer runs before this body, so maxSize starts at 8 and becomes 3 below
	/// medium quality; initialSize is only the capacity hint for flyCutterStack.
	/// </summary>
	public FlyCutterPool (int initialSize)
	{
        if (GlobalInf.CurrentQuality < Quality.Medium)
        {
            maxSize = 3;
        }

        flyCutterList = new List<Transform>(maxSize);
        flyCutterStack = new Stack<Transform> (initialSize);

        weaponData = Camera.main.GetComponent<PublicWeaponData>();

        flyWeaponStack = new Dictionary<PublicWeaponData.WeaponID, Stack<Transform>>();
        flyWeaponList = new Dictionary<PublicWeaponData.WeaponID, List<Transform>>();

        for (int i = 0; i < weaponID.Length; i ++)
        {
            flyWeaponStack[weaponID[i]] = new Stack<Transform>();
            flyWeaponList[weaponID[i]] = new List<Transform>();
        }
	}

    int maxSize = 8;
	public Transform New ()
	{
		Transform spawnedFlyCutter = null;
        // selectWeapon must be one of the eight IDs, because the dictionaries hold no other keys
        // and an unknown key throws KeyNotFoundException.
        if (flyWeaponStack[weaponData.selectWeapon].Count > 0)
        {
            spawnedFlyCutter = flyWeaponStack[weaponData.selectWeapon].Pop();
        }
        else if (flyWeaponList[weaponData.selectWeapon].Count < maxSize)
        {
            spawnedFlyCutter = WeaponFactory.CreateWeapon(weaponData.selectWeapon);
            flyWeaponList[weaponData.selectWeapon].Add(spawnedFlyCutter);
        }
        else
        {
            // With maxSize 8 and nothing stored, the ninth request returns the first object
            // created for that weapon and moves it to the end of the list.
            spawnedFlyCutter = flyWeaponList[weaponData.selectWeapon][0];
            flyWeaponList[weaponData.selectWeapon].RemoveAt(0);
            flyWeaponList[weaponData.selectWeapon].Add(spawnedFlyCutter);
        }
        if (spawnedFlyCutter != null)
        {
            spawnedFlyCutter.parent = null;
            spawnedFlyCutter.gameObject.SetActiveRecursively(true);
            spawnedFlyCutter.eulerAngles = Vector3.zero;
            spawnedFlyCutter.gameObject.layer = 14;
        }

		return spawnedFlyCutter;
	}

    /// <summary>
    /// id must be the weapon the object was created for, or the object lands in another weapon's
    /// stack.
    /// </summary>
    public void Store(PublicWeaponData.WeaponID id, Transform flyWeapon)
    {
        flyWeapon.parent = null;
        flyWeapon.gameObject.SetActiveRecursively(false);
        flyWeaponStack[id].Push(flyWeapon);
    }

    /// <summary>
    /// Every object ever created is pushed again; each stack is emptied first so no object is held twice.
    /// </summary>
    public void RecycleAll()
    {
        for (int i = 0; i < weaponID.Length; i++)
        {
            flyWeaponStack[weaponID[i]].Clear();
            for (int j = 0; j < flyWeaponList[weaponID[i]].Count; j++)
            {
                Store(weaponID[i], flyWeaponList[weaponID[i]][j]);
            }
        }
    }
}
