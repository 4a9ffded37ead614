/*
 * Wraps a bomb transform for the rocket pool: the parameterless constructor instantiates a new
 * bomb from the WeaponPrefab/FlyBomb resource, and the other wraps an existing transform, leaving
 * it null when given null.
 */
using UnityEngine;

public class FlyBombItem : RocketBase
{
    public Transform rocketItem;

    public FlyBombItem() : base() 
    {
        GameObject rocketPrefab = Resources.Load("WeaponPrefab/FlyBomb", typeof(GameObject)) as GameObject;
        rocketItem = (GameObject.Instantiate(rocketPrefab) as GameObject).transform;
    }

    public FlyBombItem(Transform rocketInstance)
    {
        if (rocketInstance != null)
        {
            rocketItem = rocketInstance;
        }
    }

    public override Transform GetRocket()
    {
        return rocketItem;
    }
}
