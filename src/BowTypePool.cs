/*
 * Pools bow-type projectiles in one list per weapon type, capped at maxSize. New creates an object
 * through WeaponFactory until a type's list is full; after that it reuses the entry at the front
 * and appends it at the back. Store deactivates a returned object and moves it to the front, so it
 * is the next one reused. RecyclePool detaches and deactivates every tracked object but keeps all
 * of them in their lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class BowTypePool {
    
    Dictionary<PublicWeaponData.WeaponID,List<Transform>> pool;
    PublicWeaponData weaponData;
    int count ; 
    
    
    /// <summary>
    /// Only these four IDs get a list, so New or Store with any other ID throws
    /// KeyNotFoundException from the dictionary indexer.
    /// </summary>
    PublicWeaponData.WeaponID[] weaponIDStr = new PublicWeaponData.WeaponID[]{ 
        PublicWeaponData.WeaponID.Arrow_ID , 
        PublicWeaponData.WeaponID.WaterSpear_ID , 
        PublicWeaponData.WeaponID.CrossArrow_ID , 
        PublicWeaponData.WeaponID.SlingshotRocket};
    /// <summary>
    /// The cap is 8 per type, or 3 when the quality value is below 200.
    /// </summary>
    int maxSize = 8;
    public BowTypePool(){
        if((int)GlobalInf.CurrentQuality < 200){
            maxSize = 3;
        }
        
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        pool = new Dictionary<PublicWeaponData.WeaponID, List<Transform>>();
        for(int i = 0 ; i < weaponIDStr.Length ; ++ i){
            pool[weaponIDStr[i]] = new List<Transform>();
        }
        
    }
    
    /// <summary>
    /// 从对象池中拿出一个游戏物体
    /// </summary>
    /// <returns>对象池中的游戏物体</returns>
    public Transform New(PublicWeaponData.WeaponID id){
        Transform t = null;
        // At the cap (for example 3 entries on low quality), index 0 is deactivated, removed and
        // re-added at the end, so entries rotate in order.
        if(pool[id].Count < maxSize){
            t = WeaponFactory.CreateWeapon(id);
        }
        else {
            t = pool[id][0];
            NGUITools.SetActive(t.gameObject , false);
            pool[id].RemoveAt(0);
        }
        pool[id].Add(t);
        if(t != null){
            // count is shared across all types, so each handed-out object gets a new number as its
            // name.
            t.name = count.ToString();
            count ++ ;
            NGUITools.SetActive(t.gameObject , true);
        }
       
        return t;
    }
    /// <summary>
    /// 将有弓发射出的游戏物体放回对象池中
    /// </summary>
    /// <param name='weapon'>
    /// 入池的游戏物体
    /// </param>
    public void Store(PublicWeaponData.WeaponID id ,Transform weapon){
        weapon.parent = null;
        NGUITools.SetActive(weapon.gameObject , false);
        
        // Moving the stored object to the front makes it the next one to be reused.
        pool[id].Remove(weapon);
        pool[id].Insert(0, weapon);
    }
    /// <summary>
    /// 将对象池中子弹全部回收
    /// </summary>
    public void RecyclePool(){
        for(int i = 0 ; i < weaponIDStr.Length ; ++ i){
            for(int j = 0 ; j < pool[weaponIDStr[i]].Count ; ++ j){
                Transform trans = pool[weaponIDStr[i]][j];
                trans.parent = null;
                trans.gameObject.SetActiveRecursively(false);
            }
        }
    }
}
