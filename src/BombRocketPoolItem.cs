/*
 * Wraps one rocket transform for the pool: the parameterless constructor instantiates the prefab
 * from Resources, and the other wraps an existing instance.
 */
using UnityEngine;

public class BombRocketPoolItem : RocketBase
{
    public Transform rocketItem;

    public BombRocketPoolItem()
    {
        GameObject boomRocket = Resources.Load("WeaponPrefab/BombRocket", typeof(GameObject)) as GameObject;

        rocketItem = (Object.Instantiate(boomRocket) as GameObject).transform;
    }

    public BombRocketPoolItem(Transform rocketInstance)
    {
        // A null argument leaves rocketItem null.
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
