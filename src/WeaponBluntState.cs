/*
 * Holds one instance per type argument and drives a blunt weapon that the player places and swings
 * with a click. Enter takes the weapon from PublicWeaponData, finds its Blunt component and hides
 * it, and Exit hands it back through RecycleWeapon. Each frame the weapon cursor's z is pinned to
 * the root's z. On a click, three screen rays choose a target point; then the weapon is shown,
 * moved and turned toward the root when Blunt allows, and Attack is called.
 */
using System;
using UnityEngine;

public class WeaponBluntState<entity_type> : State<entity_type> where entity_type : Weapon
{
    private static WeaponBluntState<entity_type> instance;
    private Transform weapon;
    private PublicSenceData senceData;
    private PublicWeaponData weaponData;
    private RaycastHit hitInfo;
    private float distance = 50.0f;
    private int layerMask = 10240;
    private Blunt bluntScp;

    private WeaponBluntState()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
    }

    public static WeaponBluntState<entity_type> Instance()
    {
        if (WeaponBluntState<entity_type>.instance == null)
        {
            WeaponBluntState<entity_type>.instance = new WeaponBluntState<entity_type>();
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(WeaponBluntState<Weapon>.instance);
        }
        return WeaponBluntState<entity_type>.instance;
    }

    public override void ClearStateInstance()
    {
        WeaponBluntState<entity_type>.instance = null;
    }

    public override void Enter(entity_type player)
    {
        weapon = weaponData.GetWeapon();
        bluntScp = weapon.GetComponentInChildren<Blunt>();
        weapon.gameObject.SetActiveRecursively(false);
    }

    public override void Execute(entity_type player)
    {
        bool isIn = false;
        // This alignment runs every frame, before the UI checks, so the cursor stays level with
        // the root even while clicks are ignored.
        Vector3 temp = senceData.weaponPos.position;
        temp.z = senceData.root.position.z;
        senceData.weaponPos.position = temp;

        if (DetectUIState.clickUI)
        {
            return;
        }

        if (UICamera.hoveredObject != null && !UICamera.hoveredObject.name.Equals("DragDropSurface"))
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A layer-9 collider (mask 512) anywhere within 50 units cancels the click, because
            // this mask ignores every other layer.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, distance, 512))
            {
                return;
            }

            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, distance, 2048))
            {
                isIn = true;
            }

            RaycastHit secondHit;
            // When both rays succeed, the layer-13 hit (mask 8192) replaces the layer-11 hit (mask
            // 2048) as the target.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out secondHit, distance, 8192))
            {
                hitInfo = secondHit;
                isIn = true;
            }

            if (!isIn)
            {
                return;
            }


            // The weapon hidden in Enter becomes visible on the first accepted click.
            if (!weapon.gameObject.active)
            {
                weapon.gameObject.SetActiveRecursively(true);
            }

            // The weapon is moved and turned only when AbleAttack is true, but Attack is still
            // called either way. The turn copies only the yaw from LookAt, keeping the weapon's x
            // and z angles.
            if (bluntScp.AbleAttack())
            {
                weapon.position = hitInfo.point;
                Vector3 eulerAngles = weapon.eulerAngles;
                weapon.LookAt(senceData.root);
                eulerAngles.y = weapon.eulerAngles.y;
                weapon.eulerAngles = eulerAngles;
            }

            senceData.guideMagScp.SetGuide(WeaponOperateMode.Commond, weaponData.selectWeapon);
            senceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person, weaponData.selectWeapon);
            bluntScp.Attack();
        }
    }

    public override void Exit(entity_type player)
    {
        weaponData.RecycleWeapon(weapon);
    }

    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        if (message.msg == Message.TO_NULL_WEAPON)
        {
            player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
            // Unlike the other weapon states here, this one reports the switch as handled and
            // skips the base handler.
            return true;
        }

        return base.OnMessage(player, ref message);
    }
}
