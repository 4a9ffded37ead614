/*
 * Holds one instance and manages a placed bomb plus a delayed extra push. Enter reads the scene
 * data from the camera, takes a bomb from PublicWeaponData, places it at StandState's point, hides
 * the weapon cursor and clears NextIsReady. Execute runs the delayed push once WeaponBombBase sets
 * ShouldAddForce. After other code sets NextIsReady, a click on the WeaponPos cursor places the
 * next bomb there.
 */
using UnityEngine;

public class WeaponBombState<entity_type> : State<entity_type> where entity_type : Weapon
{
    private static WeaponBombState<entity_type> instance;
    private Transform bomb;
    private bool _shouldAddForce;
    private float timer;
    private Vector3 randomForce;
    private float explosionForce = 1000;
    private float radius = 5;
    private float forceForRandom = 20.0f;
    private bool _nextIsReady;
    private Camera myCamera;

    private PublicSenceData senceData;
    private PublicWeaponData weaponData;

    private WeaponBombState()
    {
    }

    public bool ShouldAddForce
    {
        get
        {
            return _shouldAddForce;
        }
        set
        {
            _shouldAddForce = value;
        }
    }

    public bool NextIsReady
    {
        get
        {
            return _nextIsReady;
        }
        set
        {
            _nextIsReady = value;
        }
    }

    public override void Enter(entity_type player)
    {
        myCamera = Camera.mainCamera;
        senceData = myCamera.GetComponent<PublicSenceData>();
        weaponData = myCamera.GetComponent<PublicWeaponData>();
        bomb = weaponData.GetWeapon();
        bomb.position = StandState<Player>.Instance().point;
        senceData.weaponPos.gameObject.active = false;
        _nextIsReady = false;
    }

    public override void Execute(entity_type player)
    {
        // During UniqueSkillMode the whole frame is skipped, so the delay timer is paused too.
        if (GameVar.UniqueSkillMode)
        {
            return;
        }

        if (_shouldAddForce)
        {
            timer += Time.deltaTime;
        }

        // The timer only grows while the flag is set. At about 0.016 s per frame, six frames give
        // 0.096 and the push fires on the seventh at 0.112, after which the timer and flag reset.
        if (timer >= 0.1f)
        {
            // The explosion is centred on the root itself, with force 1000 and radius 5.
            senceData.root.rigidbody.AddExplosionForce(explosionForce, senceData.root.position, radius);
            timer = 0.0f;
            _shouldAddForce = false;
        }

        //触碰UI界面,不执行
        if (_nextIsReady && Input.GetMouseButtonDown(0))
        {
            // Only hovered objects tagged UI block the click.
            if (UICamera.hoveredObject != null && UICamera.hoveredObject.CompareTag("UI"))
            {
                return;
            }

            int layerMask = 8192; //8 << 10
            float distance = 1000;

            RaycastHit hitInfo;
            if (!Physics.Raycast(myCamera.ScreenPointToRay(Input.mousePosition), out hitInfo, distance, layerMask))
            {
                return;
            }
            //执行和武器游标的碰撞
            if (hitInfo.collider.CompareTag("WeaponPos"))
            {
                bomb = weaponData.GetWeapon();
                bomb.position = hitInfo.point;
                senceData.weaponPos.gameObject.active = false;
                // Clearing the flag allows only one placement per readiness signal.
                _nextIsReady = false;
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

    public static WeaponBombState<entity_type> Instance()
    {
        if (WeaponBombState<entity_type>.instance == null)
        {
            WeaponBombState<entity_type>.instance = new WeaponBombState<entity_type>();
        }
        return WeaponBombState<entity_type>.instance;
    }
}
