using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Keeps at most four live traps per type; once full, the oldest (front of the list) is reused
/// instead of creating another, so the list order is oldest first.
/// </summary>
public class TrapPool
{
    private const int MAX_NUMBER = 4;
    PublicWeaponData.WeaponID[] trapTypeArr = new PublicWeaponData.WeaponID[] { PublicWeaponData.WeaponID.TrapGround_ID, PublicWeaponData.WeaponID.FixedChainsaw_ID };
    Dictionary<PublicWeaponData.WeaponID, List<Transform>> trapDict;

    public TrapPool()
    {
        trapDict = new Dictionary<PublicWeaponData.WeaponID, List<Transform>>();
        foreach (var item in trapTypeArr)
        {
            trapDict.Add(item, new List<Transform>());
        }
    }

    /// <summary>
    /// Returns null for a type outside trapTypeArr. A trap handed out, new or reused, is moved to
    /// the end of its list.
    /// </summary>
    public Transform GetTrap(PublicWeaponData.WeaponID weaponID)
    {
         //判断是否有该物品的key值
        if (!trapDict.ContainsKey(weaponID))
        {
            return null;
        }
        Transform trap = null;
        //数量小于上限
        if (trapDict[weaponID].Count < MAX_NUMBER)
        {        
            // Below the cap a new trap is always created, even if an inactive one is in the list,
            // so the list grows to four before any reuse.
            trap = WeaponFactory.CreateWeapon(weaponID);
        }
        //超出上限
        else
        {           
            //获取List0的数据并删除
            trap = trapDict[weaponID][0];
            trapDict[weaponID].RemoveAt(0);
        }
        NGUITools.SetActive(trap.gameObject, true);
        //把该物品加入trapDict的List 尾端
        trapDict[weaponID].Add(trap);
        return trap;       
    }

    /// <summary>
    /// Deactivates the trap and moves it to the front of its list, so it becomes the first candidate
    /// for reuse. The weapon ID must be a pooled type or the dictionary lookup throws.
    /// </summary>
    public void RecycleTrap(PublicWeaponData.WeaponID weaponID, Transform weapon)
    {
        NGUITools.SetActive(weapon.gameObject, false); 

        //移除
        trapDict[weaponID].Remove(weapon);
        //放回前端
        trapDict[weaponID].Insert(0, weapon);
    }

    public void RecycleAllHandle(PublicWeaponData.WeaponID weaponID, Transform weapon)
    {
        weapon.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Only deactivates the traps; they stay in their lists and keep counting toward the cap.
    /// </summary>
    public void RecycleAll()
    {
        foreach (var weaponID in trapTypeArr)
        {
            for (int i = 0; i < trapDict[weaponID].Count; i++)
            {
                RecycleAllHandle(weaponID, trapDict[weaponID][i]);
            }
        }
    }
    
}
