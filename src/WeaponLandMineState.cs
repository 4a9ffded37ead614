/*
 * Holds one instance per type argument and places up to four land mines where the player touches
 * the weapon cursor. A touch that begins away from UI sends a ray through layers 11 and 13. A mine
 * is placed only if the ray meets a WeaponPos collider and no ground collider. Mines come from
 * landMinePool, and landMineList keeps them in placement order. The static
 * ObjectPoolLandMineItem.LandMineCount counts placed mines: it goes up here and down whenever an
 * item wraps a returned mine. Recycle returns every placed mine at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponLandMineState<entity_type> : State<entity_type> where entity_type : Weapon
{
    private static WeaponLandMineState<entity_type> instance;
    private Camera myMainCamera;
    private Transform weapon;
    /// <summary>
    /// initialSize is never assigned, so the pool and list are created with 0.
    /// </summary>
    private int initialSize;
    private ObjectPool<ObjectPoolLandMineItem> landMinePool;
    private List<Transform> landMineList;

    private int maxLandmineNum = 4;
    private PublicSenceData senceData;
    private PublicWeaponData weaponData;

    private WeaponLandMineState()
    {
        landMinePool = new ObjectPool<ObjectPoolLandMineItem>(initialSize, null, null);
        landMineList = new List<Transform>(initialSize);
        myMainCamera = Camera.mainCamera;
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
    }

    public ObjectPool<ObjectPoolLandMineItem> LandMinePool
    {
        get
        {
            return landMinePool;
        }
    }

    public override void Enter(entity_type player)
    {
    }

    public override void Execute(entity_type player)
    {
        if (ExecuteEnter.HandleTouch)
        {
            return;
        }
        if (ExecuteEnter.CurrTouchPhase != TouchPhase.Began)
        {
            return;
        }
        if (UICamera.hoveredObject != null && UICamera.hoveredObject.CompareTag("UI"))
        {
            return;
        }
        int layerMask = 8192;
        // Combines layers 13 and 11 (8192 | 2048) so that a single RaycastAll sees both the cursor
        // and the ground.
        layerMask |= 2048;
        float distance = 1000;

        bool isInWeaponPos = false;
        bool isInGround = false;
        Vector3 hitPos = Vector3.zero;
        // RaycastAll returns hits in no set order; if several WeaponPos colliders are hit, the
        // last one in the array sets hitPos.
        RaycastHit[] hitInfos = Physics.RaycastAll(myMainCamera.ScreenPointToRay(Input.mousePosition), distance, layerMask);
        for (int i = 0; i < hitInfos.Length; ++i)
        {
            if (hitInfos[i].collider.CompareTag("WeaponPos"))
            {
                isInWeaponPos = true;
                hitPos = hitInfos[i].point;
            }
            else if (hitInfos[i].collider.CompareTag("ground"))
            {
                isInGround = true;
            }
        }
        // Any ground hit along the ray cancels placement, even when the cursor is nearer.
        if (isInWeaponPos && !isInGround)
        {
            senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);

            // With four mines placed, the oldest goes back to the pool; wrapping it drops the
            // count to 3, so the next check places a new mine and raises the count back to 4.
            if (ObjectPoolLandMineItem.LandMineCount == maxLandmineNum) // 判断地雷数量
            {
                landMinePool.Store(new ObjectPoolLandMineItem(landMineList[0]));
                landMineList.RemoveAt(0);
            }

            if (ObjectPoolLandMineItem.LandMineCount < maxLandmineNum)
            {
                weapon = landMinePool.New().LandMine;
                landMineList.Add(weapon);
                // The hit point is copied component by component into a new position.
                weapon.position = new Vector3(hitPos.x, hitPos.y, hitPos.z);
                MyActive(weapon);
                ObjectPoolLandMineItem.LandMineCount++;
            }
        }
    }

    public override void Exit(entity_type player)
    {
    }

    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        if (message.msg == Message.TO_NULL_WEAPON)
        {
            player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
        }
        return base.OnMessage(player, ref message);
    }

    public static WeaponLandMineState<entity_type> Instance()
    {
        if (WeaponLandMineState<entity_type>.instance == null)
        {
            WeaponLandMineState<entity_type>.instance = new WeaponLandMineState<entity_type>();
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(WeaponLandMineState<Weapon>.instance);
        }
        return WeaponLandMineState<entity_type>.instance;
    }

    public override void ClearStateInstance()
    {
        // The base clear runs first, then the static reference is dropped so the next Instance()
        // call builds a fresh state.
        base.ClearStateInstance();
        WeaponLandMineState<entity_type>.instance = null;
    }

    public void MyActive(Transform myTransform)
    {
        myTransform.gameObject.active = true;
        for (int i = 0; i < myTransform.childCount; ++i)
        {
            myTransform.GetChild(i).gameObject.active = true;
        }
    }

    private void MyUnActive(Transform myTransform)
    {
        myTransform.gameObject.active = false;
        for (int i = 0; i < myTransform.childCount; ++i)
        {
            myTransform.GetChild(i).gameObject.active = false;
        }
    }

    /// <summary>
    /// Every placed mine is stored in the pool, which decrements LandMineCount per mine (3 mines
    /// take it from 3 to 0). Each mine and its direct children are then deactivated, and the list
    /// is emptied.
    /// </summary>
    public void Recycle()
    {
        for (int i = 0; i < landMineList.Count; ++i)
        {
            landMinePool.Store(new ObjectPoolLandMineItem(landMineList[i]));
            landMineList[i].gameObject.active = false;
            MyUnActive(landMineList[i]);
        }

        landMineList.Clear();
    }
}
