/*
 * Singleton pool that caps the number of rockets at 5, or 2 below medium quality. New prefers a
 * stored rocket. Otherwise it creates a new one while under the cap, and past the cap it reuses
 * the rocket handed out longest ago. lists keeps handed-out rockets in order, oldest first; Store
 * deactivates a rocket and pushes it onto the stack.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 飞弹池类。
/// </summary>
public class BombRocketPool : RocketPool
{

    private static BombRocketPool instance;

    private Stack<RocketBase> bombPool;

    private static List<RocketBase> lists;

    private int MAX_NUM = 5;

    public BombRocketPool(System.Action<RocketBase> ResetAction = null, System.Action<RocketBase> OneTimeInitAction = null)
        : base(null, null)
    {
        // The cap is fixed by the quality setting when the pool is constructed.
        if (GlobalInf.CurrentQuality < Quality.Medium)
        {
            MAX_NUM = 2;
        }

        lists = new List<RocketBase>();
        bombPool = new Stack<RocketBase>();
    }

    public override RocketBase New()
    {
        if (bombPool.Count > 0)
        {
            RocketBase item = bombPool.Pop();
            // Moving the item to the end marks it as the most recently handed out.
            lists.Remove(item);
            lists.Add(item);
            if (m_resetAction != null) m_resetAction(item);
            return item;
        }
        else
        {
            if (lists.Count < MAX_NUM)
            {
                RocketBase item = new BombRocketPoolItem();
                lists.Add(item);
                if (m_onetimeInitAction != null) m_onetimeInitAction(item);
                return item;
            }
            else
            {
                // Past the cap, the oldest rocket is taken from the front: with cap 5 and nothing
                // stored, the sixth call returns the first rocket again.
                RocketBase item = lists[0];
                lists.RemoveAt(0);
                lists.Add(item);
                return item;
            }
        }
    }

    public override void Store(RocketBase obj)
    {
        NGUITools.SetActive((obj.GetRocket()).gameObject, false);
        bombPool.Push(obj);
    }

    public static void ClearBombRocketPool()
    {
        // The next Instance() builds a fresh pool, which also replaces the static list.
        instance = null;
    }

    public static BombRocketPool Instance()
    {
        if (instance == null)
        {
            instance = new BombRocketPool();
        }
        return instance;
    }
}
