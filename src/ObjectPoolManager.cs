/*
 * Pools rocket wrappers for the AK-style guns through one static AKRocketPool instance. New
 * prefers stored items. Otherwise it creates up to MAX_NUM new ones, each instantiating the
 * scene's rocket prefab inactive. After that it recycles the item used longest ago. The static
 * list tracks use order, with the most recent at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class AKRocketPool : RocketPool
{
    private static AKRocketPool instance;
    private static List<RocketBase> lists;
    /// <summary>
    /// Capacity is 5, or 4 when the quality level is below 200. It is fixed when the instance is
    /// built.
    /// </summary>
    private int MAX_NUM = 5;

    /// <summary>
    /// Both constructor arguments are ignored; the base always receives null actions.
    /// </summary>
    public AKRocketPool(System.Action<RocketBase> ResetAction = null, System.Action<RocketBase> OneTimeInitAction = null)
        : base(null, null)
    {
        if ((int)GlobalInf.CurrentQuality < 200)
        {
            this.MAX_NUM = 4;
        }
        base.m_objectStack = new Stack<RocketBase>();
        lists = new List<RocketBase>();
    }

    public override RocketBase New()
    {
        // A stored item is moved to the end of lists (removed if present, then appended) and gets
        // the reset action.
        if (base.m_objectStack.Count > 0)
        {
            RocketBase rocketBase = base.m_objectStack.Pop();
            lists.Remove(rocketBase);
            lists.Add(rocketBase);
            if (m_resetAction != null)
            {
                m_resetAction(rocketBase);
            }
            return rocketBase;
        }
        else if (lists.Count < this.MAX_NUM)
        {
            // With MAX_NUM 5, the first five calls on an empty stack each instantiate a new rocket
            // here.
            RocketBase rocketBase = new ObjectPoolRocketItem();
            lists.Add(rocketBase);
            if (m_onetimeInitAction != null)
            {
                m_onetimeInitAction(rocketBase);
            }
            return rocketBase;
        }
        else
        {
            // At capacity with nothing stored, the oldest entry is reused and moved to the end.
            // The reset action is not run on it. For example, a sixth call returns the first item
            // created.
            RocketBase rocketBase = AKRocketPool.lists[0];
            AKRocketPool.lists.RemoveAt(0);
            AKRocketPool.lists.Add(rocketBase);
            return rocketBase;
        }
    }
    public override void Store(RocketBase obj)
    {
        NGUITools.SetActive(obj.GetRocket().gameObject, false);
        base.Store(obj);
    }
	/// <summary>
	/// Drops the singleton so the next Instance() builds a fresh pool, which also replaces the
	/// static list.
	/// </summary>
	public static void ClearRocketPool(){
		instance=null;
	}
    public static AKRocketPool Instance()
    {
        if (instance == null)
        {
            instance = new AKRocketPool(null, null);
        }
        return instance;
    }
}
public class ObjectPoolRocketItem : RocketBase
{
    public Transform rocketItem;

    /// <summary>
    /// Instantiates PublicSenceData.rocketPrefab from the main camera and keeps it inactive until
    /// fired.
    /// </summary>
    public ObjectPoolRocketItem()
    {
        PublicSenceData pub = Camera.main.GetComponent<PublicSenceData>();
        rocketItem = (Transform)GameObject.Instantiate(pub.rocketPrefab);
        rocketItem.gameObject.active = false;
    }

    /// <summary>
    /// Wraps an existing rocket transform; a null argument leaves rocketItem null.
    /// </summary>
    public ObjectPoolRocketItem(Transform rocketInstance)
    {
        if (rocketInstance != null)
        {
            this.rocketItem = rocketInstance;
        }
    }

    public override Transform GetRocket()
    {
        return rocketItem;
    }
}
public class RocketBase 
{
    public RocketBase()
    {
    }
    public virtual Transform GetRocket()
    {
        return null;
    }
}
