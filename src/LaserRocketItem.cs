/*
 * Wraps a laser projectile transform for the pool, either instantiating a fresh copy of
 * "WeaponPrefab/jiguang" or reusing a given transform; null leaves it empty.
 */
using UnityEngine;
using System;

public class LaserRocketItem : RocketBase
{
	public Transform rocketItem;
	public LaserRocketItem()
	{
		GameObject obj = Resources.Load( "WeaponPrefab/jiguang", typeof(GameObject)) as GameObject;
		rocketItem = (UnityEngine.Object.Instantiate( obj) as GameObject).transform;
	}

	public LaserRocketItem(Transform rocket)
	{
		if( rocket != null)
		{
			rocketItem = rocket;
		}
	}

	public override Transform GetRocket(){
		return this.rocketItem;
	}
}
