/*
 * Defines pool items for land mines and time bombs. The parameterless constructors create a fresh
 * object from a prefab held by PublicWeaponData on the main camera. The Transform constructors
 * wrap an object being returned to its pool and decrement that type's static count. The time-bomb
 * wrapper also detaches and deactivates the bomb before storing it.
 */
using System;
using UnityEngine;

public class ObjectPoolLandMineItem
{
    /// <summary>
    /// Shared by every land-mine item. WeaponLandMineState raises it through the setter; each
    /// Transform constructor lowers it.
    /// </summary>
    private static int landMineCount = 0;
    private Transform landMine;
    public ObjectPoolLandMineItem()
    {
        PublicWeaponData weaponData = Camera.main.GetComponent<PublicWeaponData>();
        landMine = UnityEngine.Object.Instantiate(weaponData.landMinePrefab) as Transform;
    }

    public ObjectPoolLandMineItem(Transform landMine)
    {
        this.landMine = landMine;
        // The decrement runs on every construction from a Transform, so this constructor is meant
        // for mines being handed back.
        landMineCount--;
    }

    public static int LandMineCount
    {
        get
        {
            return landMineCount;
        }
        set
        {
            landMineCount = value;
        }
    }

    public Transform LandMine
    {
        get
        {
            return landMine;
        }
    }
}



public class ObjectPoolTimeBombItem
{
    private Transform timeBomb;
    private static int timeBombCount = 0;
    private int myTimeBombCount;
    public ObjectPoolTimeBombItem()
    {
        PublicWeaponData weaponData = Camera.main.GetComponent<PublicWeaponData>();
        timeBomb = UnityEngine.Object.Instantiate(weaponData.timeBombPrefab) as Transform;
    }

    public ObjectPoolTimeBombItem(Transform bomb)
    {
        // The bomb is made inactive before it is stored, so pooled bombs stay hidden until they
        // are reused.
        MyUnactive(bomb);
        this.timeBomb = bomb;
        timeBombCount--;
    }

    public Transform TimeBomb
    {
        get
        {
            return timeBomb;
        }
    }

    public static int TimeBomeCount
    {
        get
        {
            return timeBombCount;
        }
        set
        {
            timeBombCount = value;
        }
    }

    private void MyUnactive(Transform myTransform)
    {
        myTransform.parent = null;
        myTransform.gameObject.active = false;
        // Velocity is reset only when a Rigidbody exists and is not kinematic, so a reused bomb
        // does not keep its old motion.
        if (myTransform.rigidbody && !myTransform.rigidbody.isKinematic)
        {
            myTransform.rigidbody.velocity = Vector3.zero;
        }
        for (int i = 0; i < myTransform.childCount; ++i)
        {
            myTransform.GetChild(i).gameObject.active = false;
        }
    }
}
