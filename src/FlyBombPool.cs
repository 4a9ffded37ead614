/*
 * A lazily created singleton pool of flying bombs, capped at 5 created objects, or 2 below medium
 * quality. New pops a stored bomb first, creates one while under the cap, and otherwise reuses the
 * one issued longest ago; lists keeps issue order with the most recent last.
 */
using UnityEngine;
using System.Collections.Generic;
public class FlyBombPool : RocketPool
{
    private static FlyBombPool instance;
    int MAX_NUM = 5;

    Stack<RocketBase> bombPool;
    static List<RocketBase> lists; //FIFO队列

    public FlyBombPool(System.Action<RocketBase> ResetAction = null, System.Action<RocketBase> OneTimeInitAction = null) : base(null, null)
    {
        if (GlobalInf.CurrentQuality < Quality.Medium)
        {
            MAX_NUM = 2;
        }
        bombPool = new Stack<RocketBase>();
        lists = new List<RocketBase>();
    }

    public override RocketBase New()
    {
        if (bombPool.Count > 0)
        {
            // A reused item moves to the end of the issue order, so it becomes the last candidate
            // for forced reuse.
            RocketBase item = bombPool.Pop();

            lists.Remove(item);
            lists.Add(item);

            if (m_resetAction != null)
            {
                m_resetAction(item);
            }

            return item;
        }
        else if (lists.Count < MAX_NUM)
        {
            RocketBase item = new FlyBombItem();
            lists.Add(item);

            if (m_onetimeInitAction != null)
            {
                m_onetimeInitAction(item);
            }
            return item;
        }
        else
        {
            // Example with cap 5 and nothing stored: the sixth request returns the first bomb
            // issued, even if it is still flying, and moves it to the end.
            RocketBase oldestitem = lists[0];
            lists.RemoveAt(0);
            lists.Add(oldestitem);

            return oldestitem;
        }
    }

    public override void Store(RocketBase obj)
    {
        // Deactivates the bomb before pushing it, so New can hand it out again.
        NGUITools.SetActive(obj.GetRocket().gameObject, false);
        bombPool.Push(obj);
    }

    /// <summary>
    /// With the instance dropped, the next Instance call builds a fresh pool and a fresh issue
    /// list.
    /// </summary>
    public static void ClearRocketPool()
    {
        instance = null;
    }

    public static FlyBombPool Instance()
    {
        if (instance == null)
        {
            instance = new FlyBombPool(null, null);
        }

        return instance;
    }
}
