/*
 * Moves a physics-driven robot around the scene root and fires rockets at it. FixedUpdate keeps
 * the robot within a ring 1 to 2 units from the root at a fixed speed and turns it toward the
 * root. Update fires a pair of pooled rockets from the left and right muzzles every 0.2 s. Muzzle
 * effects are created only at high quality.
 */
using UnityEngine;

public class RobotControl : MonoBehaviour {
    #region Field
    private const float MAX_DIS = 2.0f;
    private const float MIN_DIS = 1.0f;

    PublicWeaponData weaponData;
    PublicSenceData senceData;

    public Transform leftPos;
    public Transform rightPos;
    private GameObject leftEffect;
    private GameObject rightEffect;

    private Transform myTrans;
    private RocketPool rocketPool;
    private Transform leftRocket;
    private Transform rightRocket;

    float duration = 0.2f;
    private float rocketTimer;

    float rotateSpeed = 0.20f;
    float speed = 1000;
    float implus = 40;
    float robotSpeed =5f;

    public AudioClip clip;
    public Renderer[] renders;
    #endregion

    #region MonoBehaviour
    void Awake() {
    }
    void Start() {
        myTrans = transform;
        weaponData= Camera.main.GetComponent<PublicWeaponData>();
        senceData = Camera.main.GetComponent<PublicSenceData>();
        if (GlobalInf.CurrentQuality >= Quality.High) {
            leftEffect = Instantiate(weaponData.shotEffectPre) as GameObject;
            leftEffect.transform.parent = myTrans;
            leftEffect.transform.localPosition = leftPos.localPosition;
            leftEffect.transform.localRotation = leftPos.localRotation;

            rightEffect = Instantiate(weaponData.shotEffectPre) as GameObject;
            rightEffect.transform.parent = myTrans;
            rightEffect.transform.localPosition = rightPos.localPosition;
            rightEffect.transform.localRotation = rightPos.localRotation;
        }
        rocketPool = AKRocketPool.Instance();
    }
    void Update() {
        rocketTimer += Time.deltaTime;
        // The timer resets to zero rather than carrying the excess, so shots come a little slower
        // than every 0.2 s.
        if(rocketTimer>duration) {
            Attack();
            rocketTimer = 0f;
        }
    }
    void FixedUpdate() {
        Vector3 forceDir=Vector3.zero;
        // Farther than 2 pushes toward the root, nearer than 1 pushes away; between them the zero
        // vector normalizes to zero and no force is added.
        if (Vector3.Distance(senceData.root.position,myTrans.position)>MAX_DIS) {
            forceDir = senceData.root.position - myTrans.position;
        }else if (Vector3.Distance(senceData.root.position,myTrans.position) < MIN_DIS) {
            forceDir = myTrans.position - senceData.root.position;
        }
        forceDir.y=0;
        rigidbody.AddForce(forceDir.normalized*speed,ForceMode.Force);

        // Velocity is rescaled to 5 in its current direction each step, vertical part included.
        rigidbody.velocity=rigidbody.velocity.normalized*robotSpeed;
        Vector3 targetPos = senceData.root.position - myTrans.position;

        float deltaAngle = AngleAroundAxis(myTrans.forward, targetPos, Vector3.up);
        // Angular speed is proportional to the signed angle in degrees; a 90-degree offset asks
        // for 18 about the up axis.
        rigidbody.angularVelocity = Vector3.up * deltaAngle * rotateSpeed;
    }
    //计算与轴线的夹角,可指定方向
    public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis) {
        //Project projects a vector onto another vector.
        dirA = dirA - Vector3.Project(dirA, axis);
        // Removing each vector's part along the axis leaves its projection on the plane at right
        // angles to it. With forward, right and up, the cross product is up, the dot is positive,
        // and the result is +90.
        dirB = dirB - Vector3.Project(dirB, axis);
        //这个向量a与向量b之间有一个夹角θ
        //angle returns the unsigned angle between a and b in degres
        float angle = Vector3.Angle(dirA, dirB);
        //Cross returns the cross product of two vectors
        return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
    }

    #endregion


    #region LogicMethod
    void Attack() {
        leftRocket = rocketPool.New().GetRocket();
        rightRocket = rocketPool.New().GetRocket();
        leftRocket.position=leftPos.position;
        rightRocket.position=rightPos.position;
        NGUITools.SetActive(leftRocket.gameObject, true);
        NGUITools.SetActive(rightRocket.gameObject, true);
        Vector3 dir1 = senceData.root.position - leftPos.position;
        Vector3 dir2 = senceData.root.position - rightPos.position;
        leftRocket.LookAt(senceData.root.position);
        rightRocket.LookAt(senceData.root.position);
        // Both rockets target the root's position at the moment of firing.
        leftRocket.GetComponent<Rocket>().SetTarget(senceData.root.position,false);
        rightRocket.GetComponent<Rocket>().SetTarget(senceData.root.position,false);

        SoundManage.Instance.PlayLongClip(clip, true);
    }
    #endregion

}
