/*
 * Lazily created singleton that hands out laser projectiles. Stored ones are reused first, new
 * ones are made up to a cap, and otherwise the oldest in use is taken. lists orders handed-out
 * rockets from oldest to newest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LaserRocketPool : RocketPool
{
	private Stack<RocketBase> laserPool;
	/// <summary>
	/// The cap is 5, or 3 below Medium quality.
	/// </summary>
	private int MAX_NUM = 5;

	private static LaserRocketPool instance;
	private static List<RocketBase> lists;

	public LaserRocketPool(Action<RocketBase> ResetAction = null, Action<RocketBase> OneTimeInitAction = null) : base(null,null)
	{
		if( GlobalInf.CurrentQuality < Quality.Medium)
		{
			MAX_NUM = 3;
		}

		laserPool = new Stack<RocketBase>();
		lists = new List<RocketBase>();
	}

	public override RocketBase New()
	{
		if (laserPool.Count > 0)
		{
			RocketBase rocket = laserPool.Pop();

			lists.Remove( rocket);
			lists.Add( rocket);

			if( m_resetAction != null)
			{
				m_resetAction(rocket);
			}
			return rocket;
		}
		//修改粒子存在最大数量 暂定
		if( lists.Count < MAX_NUM)
		{
			RocketBase rocket = new LaserRocketItem();

			lists.Add( rocket);

			if( m_onetimeInitAction != null)
			{
				m_onetimeInitAction(rocket);
			}

			return rocket;
		}
		else
		{
			// At the cap, the oldest entry is moved to the end and returned without the reset
			// action.
			RocketBase rocket = lists[0];
			lists.RemoveAt( 0);
			lists.Add( rocket);
			return rocket;
		}
	}

	public override void Store( RocketBase obj)
	{
		NGUITools.SetActive( obj.GetRocket().gameObject, false);
		laserPool.Push(obj);
	}

	public static void ClearRocketPool()
	{
		// The next Instance() call builds a fresh pool.
		instance = null;
	}
	public static LaserRocketPool Instance()
	{
		if( instance == null)
		{
			instance = new LaserRocketPool( null, null);
		}
		return instance;
	}
}
