/*
 * Flies a thrown projectile toward a target transform and applies its hit effects. A subclass
 * calls the protected Throw with a transform and a target, which stores the flight settings and
 * restarts the Shoot coroutine. Each frame Shoot aims at the target, tilts upward in proportion to
 * the distance left, and steps forward until it is within stopMoveDistance. Bomb acts on colliders
 * tagged Player, collision or root: it sends an attack message, takes damage from the currently
 * selected weapon, lowers GameVar life, and pushes the root and dynamic objects with explosion
 * forces.
 */
using System.Collections;
/// <summary>
/// 飞镖、石头、果实子弹飞行控制
/// </summary>
using UnityEngine;
public class ThrowWeaponControlBase : MonoBehaviour
{

    protected Transform target;
    /// <summary>
    /// Keeps Shoot looping; Shoot clears it on arrival, and the public Move property lets other
    /// code halt the flight.
    /// </summary>
    private bool move = true;
    protected Transform myTransform;


    private float speed;
    private float distance;
    /// <summary>
    /// Start-to-target distance at launch; Shoot divides by it to scale the upward tilt.
    /// </summary>
    private float distanceToTarget;
    private float rotateSpeed;
    private float stopMoveDistance;
    private float damage;
    public Transform weapon;

    private PublicSenceData baseSenceData;
    private int flag;
    public bool Move
    {
        get { return move; }
        set { move = value; }
    }

    protected float Speed
    {
        get
        {
            return speed;
        }
        set
        {
            speed = value;
        }
    }

    protected float Distance
    {
        get
        {
            return distance;
        }
        set
        {
            distance = value;
        }
    }

    protected float RotateSpeed
    {
        get
        {
            return rotateSpeed;
        }
        set
        {
            rotateSpeed = value;
        }
    }

    protected float StopMoveDistance
    {
        get
        {
            return stopMoveDistance;
        }
        set
        {
            stopMoveDistance = value;
        }
    }

    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }

    PublicWeaponData weaponData;
    void Awake()
    {
    }

    void Start()
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        baseSenceData = Camera.main.GetComponent<PublicSenceData>();
    }

    void Update()
    {

    }

    public virtual void Throw()
    { }

    protected virtual void Throw(Transform myTransformPara, Transform target, float speed = 8, float rotateSpeed = 10, float distance = 0.2f, float stopMoveDistance = 0.1f)
    {
        // StopCoroutine by name stops only coroutines started by name, which is why Shoot is
        // started with a string; this keeps a new throw from running beside the old one.
        StopCoroutine("Shoot");
        this.move = true;
        this.myTransform = myTransformPara;
        this.target = target;
        this.speed = speed;
        this.rotateSpeed = rotateSpeed;
        this.distance = distance;
        this.stopMoveDistance = stopMoveDistance;
        this.distanceToTarget = Vector3.Distance(myTransform.position, target.position);

        StartCoroutine("Shoot");
    }


    IEnumerator Shoot()
    {

        while (move)
        {

            Vector3 targetPos = target.position;
            transform.LookAt(targetPos);

            // The tilt applies only while the x gap to the target exceeds distance; closer in x,
            // the projectile heads straight at it.
            if (Mathf.Abs(myTransform.position.x - target.position.x) > distance)
            {
                // Example: at half the launch distance, angle = 0.5 * 45 = 22.5, and rotating by
                // -22.5 degrees about local x pitches forward upward. The arc flattens toward the
                // target, and Min caps the tilt at 45 degrees if the target moves away.
                float angle = Mathf.Min(1, Vector3.Distance(transform.position, targetPos) / distanceToTarget) * 45f;
                transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle, -180, 180), 0, 0);
            }

            float currentDist = Vector3.Distance(transform.position, target.position);

            if (currentDist < stopMoveDistance)
            {
                move = false;
                break;
            }

            // Min keeps the last step from passing the target.
            transform.Translate(Vector3.forward * Mathf.Min(speed * Time.deltaTime, currentDist));
            if (null != weapon)
            {
                // Spins the weapon child while the projectile flies.
                weapon.RotateAround(Vector3.forward, rotateSpeed * Time.deltaTime);
            }
            yield return null;
        }
    }

    protected virtual void Bomb(Collider other, Transform weapon = null, float playerForceCount = 1, float environmentForceCount = 0, bool attack = false)
    {
        // Colliders without one of these tags are ignored.
        if (other.collider.CompareTag("Player") || other.collider.CompareTag("collision") || other.collider.CompareTag("root"))
        {
            // Fetched again here in case Start has not cached it yet.
            if (null == baseSenceData)
            {
                baseSenceData = Camera.main.GetComponent<PublicSenceData>();
            }

            if (!attack)
            {
                DispatchMessage.Instance().MessageDispatch(1, 0, Message.To_Smooth_Attack, 0, null);
            }
            else
            {
                DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0, null);
            }
            // Replaces Damage with the selected weapon's damage, so any value set through the
            // property beforehand is discarded.
            GetDamage();

            GameVar.ChangeLife(-damage);
            DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0, null);
            if (playerForceCount != 0)
            {
                // Uses myTransform, which only Throw sets, as the blast centre, and adds an upward
                // velocity change of 5 to the root.
                PlayerAddExplosionForce.Instance.AddExplosionForce(baseSenceData.root, myTransform.position, playerForceCount);
                baseSenceData.root.rigidbody.AddForce(Vector3.up * 5, ForceMode.VelocityChange);
            }

            if (environmentForceCount != 0)
            {
                PlayerAddExplosionForce.Instance.AddExplosionForce(baseSenceData.dynamicObject, myTransform.position, environmentForceCount);
            }

            if (null != weapon && weapon.rigidbody && weapon.rigidbody.useGravity)
            {
                weapon.rigidbody.useGravity = true;
            }
        }
    }

    void GetDamage()
    {
        // Fetched on demand in case Start has not run yet.
        if (weaponData == null)
        {
            weaponData = Camera.main.GetComponent<PublicWeaponData>();
        }
        Damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
    }
}
