/*
 * Holds one instance per type argument and drops meteors onto the player root when the screen is
 * clicked. Enter swaps PlayerSmothAtkState's duration for 1.5 s, and Exit restores it, stops and
 * hides the meteors and clears the counters. With Aerolite selected, a click drops one meteor that
 * hits 1.5 s later. With StoneShower selected, a click lays out three meteors that start 0.2 s
 * apart and hit at 1.5, 1.7 and 1.9 s. aeroliteCount tracks the meteors in flight and blocks new
 * clicks until a drop finishes.
 */
using System;
using UnityEngine;

public class WeaponAeroliteState<entity_type> : State<entity_type> where entity_type : Weapon
{
    private static WeaponAeroliteState<entity_type> instance;
    private PublicWeaponData weaponData;
    private PublicSenceData senceData;
    private int aeroliteCount;
    /// <summary>
    /// Three slots are shared by both modes; slot 0 serves the single meteor and is also the first
    /// meteor of the shower.
    /// </summary>
    private GameObject[] aerolites;
    private float preDur;
    private UIManageScene sceneUIManage;
    private float preTime;
    /// <summary>
    /// The replacement attack duration is the same 1.5 s that passes between a click and the first
    /// hit.
    /// </summary>
    private float newDur = 1.50f;
    private bool genShowerMeteor;
    /// <summary>
    /// Index of the next shower meteor to hit; it is reset to 0 on each frame spent waiting for the
    /// third meteor.
    /// </summary>
    private int bombCount; // 用于流星雨时. 生成炸弹的数量
    private float damage;

    private WeaponAeroliteState()
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        senceData = Camera.main.GetComponent<PublicSenceData>();
        aerolites = new GameObject[3]; // 修改为3，目前涉及到两个武器，最多有3个陨石同时出现
        sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
    }

    public override void ClearStateInstance()
    {
        WeaponAeroliteState<entity_type>.instance = null;
    }

    public override void Enter(entity_type player)
    {
        preDur = PlayerSmothAtkState<Player>.duration; // 保存上次状态的量
        PlayerSmothAtkState<Player>.duration = newDur;
    }

    public override void Execute(entity_type player)
    {

        // Returning here skips the timed part below as well, so a pending hit waits while the
        // pointer is over UI other than DragDropSurface or while inUIState is set.
        if (UICamera.hoveredObject != null && !UICamera.hoveredObject.name.Equals("DragDropSurface"))
        {
            return;
        }
        if (DetectUIState.inUIState)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Aerolite_ID)
            {
                senceData.guideMagScp.SetGuide(WeaponOperateMode.Commond, weaponData.selectWeapon);
                senceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person, weaponData.selectWeapon);
                // Once a drop is under way aeroliteCount is at least 1, so clicks are ignored
                // until the hit code sets it back to 0.
                if (aeroliteCount < 1)
                {
                    ShowAerolite();
                    preTime = Time.time;
                }
            }
            else if (weaponData.selectWeapon == PublicWeaponData.WeaponID.StoneShower_ID)
            {
                senceData.guideMagScp.SetGuide(WeaponOperateMode.Commond, weaponData.selectWeapon);
                senceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person, weaponData.selectWeapon);
                if (aeroliteCount < 1)
                {
                    ShowerMeteor();
                    preTime = Time.time;
                }
            }
        }

        // This timed part runs every frame, not only on a click, and drives the hit once the delay
        // has passed.
        if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Aerolite_ID)
        {
            // For a click at 10.0 s, the meteor stops and hits on the first frame after 11.5 s.
            if (aeroliteCount >= 1 && Time.time - preTime > 1.50f)
            {
                aerolites[0].GetComponent<ParticleSystem>().Stop(true);
                AttackBomb(0);
                aeroliteCount = 0;
            }
        }
        else if (weaponData.selectWeapon == PublicWeaponData.WeaponID.StoneShower_ID)
        {
            if (genShowerMeteor)
            {
                PlayShowerMeteor();
            }
        }
    }

    public override void Exit(entity_type player)
    {
        // preDur is only set in Enter, so this restores the right value only when Enter ran before
        // this Exit.
        PlayerSmothAtkState<Player>.duration = preDur;
        for (int i = 0; i < aerolites.Length; ++i)
        {
            if (aerolites[i] != null)
            {
                aerolites[i].GetComponent<ParticleSystem>().Stop(true);
                aerolites[i].SetActiveRecursively(false);
            }
        }

        aeroliteCount = 0;
        genShowerMeteor = false;
    }

    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        if (message.msg == Message.TO_NULL_WEAPON)
        {
            player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
        }
        return base.OnMessage(player, ref message);
    }

    /// <summary>
    /// Returns null while ExecuteEnter.IsStopRun is set, so callers receive null then. Otherwise
    /// the instance is created once and registered so ClearStateInstance can drop it.
    /// </summary>
    public static WeaponAeroliteState<entity_type> Instance()
    {
        if (ExecuteEnter.IsStopRun)
        {
            return null;
        }

        if (WeaponAeroliteState<entity_type>.instance == null)
        {
            WeaponAeroliteState<entity_type>.instance = new WeaponAeroliteState<entity_type>();
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(WeaponAeroliteState<Weapon>.instance);
        }
        return WeaponAeroliteState<entity_type>.instance;
    }

    private void ShowAerolite()
    {
        // On first use the meteor is instantiated from the prefab, and below quality 200 its first
        // child is destroyed. Later uses only reactivate the existing object.
        if (aerolites[0] == null)
        {
            aerolites[0] = UnityEngine.Object.Instantiate(weaponData.aerolitePre) as GameObject;
            if ((int)GlobalInf.CurrentQuality < 200 && aerolites[0].transform.childCount > 0)
            {
                UnityEngine.Object.Destroy((aerolites[0].transform.GetChild(0).gameObject));
            }
        }
        else
        {
            aerolites[0].SetActiveRecursively(true);
        }

        // The meteor takes the root's x and z but keeps its own height, so it falls from above the
        // player.
        Vector3 temp = senceData.root.position;
        temp.y = aerolites[0].transform.position.y;
        aerolites[0].transform.position = temp;
        aerolites[0].GetComponent<ParticleSystem>().Play(true);
        aeroliteCount++;
    }

    private void ShowerMeteor()  // 流星雨
    {
        float startPos = -0.50f;
        for (int i = 0; i < aerolites.Length; ++i)
        {
            // startPos accumulates i * 0.5, giving -0.5, 0.0 and 1.0 for the three meteors.
            // Because Vector3.one is used and y is then overwritten, x and z shift by the same
            // amount.
            startPos += i * 0.5f;
            if (aerolites[i] == null)
            {
                aerolites[i] = UnityEngine.Object.Instantiate(weaponData.aerolitePre) as GameObject;
                if ((int)GlobalInf.CurrentQuality < 200 && aerolites[i].transform.childCount > 0)
                {
                    UnityEngine.Object.Destroy((aerolites[i].transform.GetChild(0).gameObject));
                }
            }
            else
            {
                aerolites[i].SetActiveRecursively(true);
            }

            Vector3 temp = senceData.root.position;
            temp += Vector3.one * startPos;
            temp.y = aerolites[i].transform.position.y;
            aerolites[i].transform.position = temp;

            // No particles start here; setting genShowerMeteor lets Execute call PlayShowerMeteor
            // each frame, which starts them in turn.
            genShowerMeteor = true;
        }
    }

    /// <summary>
    /// Acts as a small state machine keyed on aeroliteCount and timed from the click stored in
    /// preTime. At count 0, meteor 0 starts at once. At 1, meteor 1 starts once 0.2 s have passed.
    /// At 2, meteor 2 starts after 0.4 s. At 3, the hits follow.
    /// </summary>
    private void PlayShowerMeteor()
    {
        float pointPos = 0.2f;
        if (aeroliteCount == 0)
        {
            aerolites[aeroliteCount].GetComponent<ParticleSystem>().Play(true);
            aeroliteCount++;
        }
        else if (aeroliteCount == 1)
        {
            if (Time.time - preTime >= pointPos * aeroliteCount)
            {
                aerolites[aeroliteCount].GetComponent<ParticleSystem>().Play(true);
                aeroliteCount++;
            }
        }
        else if (aeroliteCount == 2)
        {
            if (Time.time - preTime >= pointPos * aeroliteCount)
            {
                aerolites[aeroliteCount].GetComponent<ParticleSystem>().Play(true);
                aeroliteCount++;
            }
            bombCount = 0; // 清零
        }
        else if (aeroliteCount == 3)
        {
            // The else-if chain lets at most one hit happen per frame. Hits come at >1.5, >1.7 and
            // >1.9 s for bombCount 0, 1 and 2. The last one resets aeroliteCount and
            // genShowerMeteor, which accepts clicks again.
            if ((Time.time - preTime) > 1.90f && bombCount == 2)
            {
                AttackBomb(bombCount);
                bombCount++;
                aeroliteCount = 0;
                genShowerMeteor = false;
            }
            else if ((Time.time - preTime) > 1.70f && bombCount == 1)
            {
                AttackBomb(bombCount);
                bombCount++;
            }
            else if ((Time.time - preTime) > 1.50f && bombCount == 0)
            {
                AttackBomb(bombCount);
                bombCount++;
            }
        }
    }

    /// <summary>
    /// 生成炸弹. 并伤害角色生命值
    /// </summary>
    private void AttackBomb(int index)
    {
        // Lands one meteor's hit: positions the particle, pushes the root, plays the sound,
        // applies damage with UI feedback, shakes the gun view and notifies listeners.
        RaycastHit hitInfo;
        if ((int)GlobalInf.CurrentQuality >= 200)
        {
            // At quality 200 or above, a ray cast 50 units straight down from the meteor against
            // layer 11 (mask 2048) places the particle. If it hits nothing, the particle goes to
            // the root's position.
            if (Physics.Raycast(aerolites[index].transform.position, Vector3.down, out hitInfo, 50.0f, 2048))
            {
                weaponData.BombParticleInstance.transform.position = hitInfo.point;
            }
            else
            {
                weaponData.BombParticleInstance.transform.position = senceData.root.position;
            }

            weaponData.BombParticleInstance.Play(true);
        }

        DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0, null); // 一定要发送消息，否则会在cover状态中读取IsPlay.

        // The explosion is centred 0.4 units below the root, so the push on the player has an
        // upward part.
        senceData.root.GetComponent<Rigidbody>().AddExplosionForce(20000, senceData.root.position - Vector3.up * 0.4f, 10);
        SoundManage.Instance.PlaySingle(SoundManage.Instance.aeroClip, false);

        GetDamage();
        GameVar.ChangeLife(-damage);
        sceneUIManage.ShowDamage(senceData.root, (int)damage, true);
        sceneUIManage.ShowComboCount(1);

        senceData.gunShake.Play("GunScreenShake");
        DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0, null);

        HelpStand.instance.StandHandle(1f, null, 0);
    }

    /// <summary>
    /// 获取伤害
    /// </summary>
    private void GetDamage()
    {
        // Damage follows the currently selected weapon, so Aerolite and StoneShower can deal
        // different amounts per hit.
        damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
    }
}
