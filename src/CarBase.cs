/*
 * Drives a car along its negative local x axis at ground level each frame and reacts when
 * player-tagged colliders touch it. On first contact it gives the ragdoll root a velocity change,
 * sends Stand_To_InAttack and raises the static carhit flag and GameVar.CarHit. It plays the hit
 * sound and counts the hit at most once per second. While contact lasts it repeats the edge
 * correction and re-sends the attack message from the stand state. Any collision exit clears the
 * flags and restores speed to 10. The engine loop sound starts on enable and stops on disable.
 */
using UnityEngine;
[RequireComponent(typeof(Rigidbody))]
public class CarBase : MonoBehaviour
{
    /// <summary>
    /// Static, so one value is shared by every car; any car's OnCollisionExit clears it.
    /// </summary>
    public static bool carhit = false;
    public float _maxSpeed;
    public float _pushForce;
    public float _upForce;
    public float _forwardForce;
    private float _hitForwardForce;
    private float hitForwardForceMul = 1f;
    private float _hitUpForce;
    private Transform _mTransform;
    private Transform playerRoot;
    private const float dist = 21f;
    private const float miniUpForce = 75f;
    private Rigidbody carRigidbody;
    private float leftPosIdenti = -20.60384f;
    private float rightPosIdenti = 20.21037f;
    private float hitPosIdenti;
    private PublicSenceData senceData;
    public AudioClip clip, attClip;
    private float carSpeed = 10;
    private float velocityChange = 8f;
    private Vector3 pos;
    private int count;
    private float preTime;
    void Awake()
    {
        _mTransform = transform;
        carRigidbody = _mTransform.rigidbody;
        // Puts the centre of mass at the car's pivot instead of the point Unity derives from its
        // colliders.
        carRigidbody.centerOfMass = Vector3.zero;
    }

    void OnEnable()
    {
        SoundManage.Instance.PlaySound(SoundManage.Instance.carAudio,clip,true);
    }
    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        playerRoot = senceData.root;
        hitPosIdenti = 0f;
    }

    void Update()
    {
        pos = _mTransform.position;
        // Moves carSpeed units per second along -right. Forcing y to 0 after the physics step
        // overwrites any vertical motion the rigidbody picked up.
        pos += (-_mTransform.right * carSpeed * Time.deltaTime);
        pos.y = 0;
        _mTransform.position = pos;
        if (carSpeed < 6)
        {
            count++;
            if (count >= 1)
                carSpeed = 4;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("PlayerExtra") || collision.collider.CompareTag("root") || collision.collider.CompareTag("collision"))
        {
            
			// The sideways part follows the car's travel direction. For example, with right =
			// (1,0,0) and velocityChange 8, the root gets (-8, 8, _hitForwardForce) added to its
			// velocity.
			Vector3 hitVelocity = new Vector3(-_mTransform.right.x*velocityChange,velocityChange,_hitForwardForce);
            DispatchMessage.Instance().MessageDispatch(0, 0, Message.Stand_To_InAttack, 0, null);
            playerRoot.rigidbody.AddForce(hitVelocity,ForceMode.VelocityChange);
            //角色碰到车后处理为子弹击中
            if (!collision.collider.CompareTag("PlayerExtra"))
            {
                GameVar.CarHit = true;
            }
            GlobalCameraManage.Instance.cameraFollow = true;
            HelpStand.instance.StandHandle(1f, null, 0);
            carhit = true;
            count = 0;
            // preTime starts at 0, so the first hit is counted. Further entries less than one
            // second after the last counted hit skip both the sound and the count.
            if (Time.time - preTime > 1)
            {
                SoundManage.Instance.PlaySingle(attClip,false);
                preTime = Time.time;
                GameVar.UpdateCarHitCount(1);
            }
            // Fires when the root is at or past the left bound while the car heads toward -x, or
            // at or past the right bound while it heads toward +x. The player keeps its x and y
            // and is placed one unit past the car in z.
            if ((playerRoot.position.x <= leftPosIdenti && -_mTransform.right.x < 0) || (playerRoot.position.x >= rightPosIdenti && -_mTransform.right.x > 0))
            {
                senceData.player.position = new Vector3(senceData.player.position.x,senceData.player.position.y,_mTransform.position.z + 1);
            }
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if (collision.collider.CompareTag("PlayerExtra") || collision.collider.CompareTag("root") || collision.collider.CompareTag("collision"))
        {
            if ((playerRoot.position.x <= leftPosIdenti && -_mTransform.right.x < 0) || (playerRoot.position.x >= rightPosIdenti && -_mTransform.right.x > 0))
            {
                senceData.player.position = new Vector3(senceData.player.position.x,senceData.player.position.y,_mTransform.position.z + 1);
            }
            // Sends the attack message again only when the player is in the stand state, so
            // contact that outlasts a stand-up triggers it once more.
            if (ExecuteEnter.Instance.GetCurrentState() is StandState<Player>)
            {
                DispatchMessage.Instance().MessageDispatch(0, 0, Message.Stand_To_InAttack, 0, null);
            }
        }
        GameVar.CarHit = true;
    }

    void OnCollisionExit(Collision collisionInfo)
    {
        // Runs for any collider leaving, not only player tags.
        carhit = false;
        carSpeed = 10;
        GameVar.CarHit = false;
    }

    void OnDisable()
    {
        SoundManage.Instance.StopSound(SoundManage.Instance.carAudio);
    }

}
