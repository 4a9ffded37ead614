/*
 * Turns mouse or touch input on two 3D buttons into weapon control. Presses are found by
 * raycasting layer 14 for objects named left and right. Dragging after a left press tilts that
 * button and slides a ground marker. A right press sinks the button, and its release raises the
 * selected weapon's attack flag and plays a sound. The marker is created in Start and dropped onto
 * layer 11 ground below the scene root.
 */
using UnityEngine;
using System.Collections;

public class RemoteControl : MonoBehaviour {
    #region Field
    private const float DEFAULT_WIDTH = 480f;
    private const float DEFAULT_HEIGHT = 800f;
    private const float DEFAULT_FACTOR = 10000f;
    private const float MAX_EULER = 30f;
    private const float EULER_BOUND = 270f;
    private Transform myTrans;
    public Transform leftBtnTrans;
    public Transform rightBtnTrans;

    private string leftBtnName = "left";
    private string rightBtnName = "right";

    private Vector3 originalPos;
    private float sensitivityX;
    private float sensitivityY;

    public GameObject circle;
    public PublicSenceData senceData;
    public PublicWeaponData weaponData;

    public AudioClip clip;
    public Renderer[] renders;
    #endregion

    #region Data
    private bool getBtn = false; 
    #endregion

    #region Effect
    float speed = 3.0f;

    Vector3 target;

    bool pressRBtn;
    #endregion


    #region Monobehaviour
    void Awake() {
        myTrans = transform;
        // At 480 by 800 both sensitivities come to 0.048: 23.04/480 for X, and 64/800 times
        // 480/800 for Y.
        sensitivityX = 23.04f / Screen.width;
        sensitivityY = 64f / Screen.height * Screen.width / Screen.height;
    }
    void OnEnable() {
        if (circle != null) {
            NGUITools.SetActive(circle.gameObject, true);
            Vector3 rootPos = senceData.root.position;
            // Keeps this object's own height but moves it over the scene root.
            rootPos.y = myTrans.position.y;
            myTrans.position = rootPos;
        }
    }
    void Start() {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        circle = Instantiate(senceData.circlePre) as GameObject;
        //触碰环境地表
        RaycastHit hitInfo = new RaycastHit();
        int layerMask = 1 << 11;
        float rayLenroot = 50.0f;
        if (Physics.Raycast(senceData.root.position, Vector3.down, out hitInfo, rayLenroot, layerMask)) {
            circle.transform.position = hitInfo.point;
        }
    }
    void Update() {
        Control();
    }
    #endregion

    #region LogicMethod
    void Control() {
        if (Input.GetMouseButtonDown(0)) {
            RaycastHit hit;
            float rayLen = 50;
            int factorLayerMask = 1 << 14;
            if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, rayLen, factorLayerMask)) {
                return;
            }
            if (hit.transform.name.Equals(leftBtnName)) {
                //get last input point
                originalPos = Input.mousePosition;
                //get control left btn
                getBtn = true;

                senceData.guideMagScp.hasClick = true;
            }
            if (hit.transform.name.Equals(rightBtnName)) {
                senceData.guideMagScp.SetGuide(WeaponOperateMode.Commond,weaponData.selectWeapon);
                senceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person,weaponData.selectWeapon);
                // Sinks the button 0.04 along its own up axis; RightBtnPress reads the shared
                // target field each frame, so a later reassignment also redirects any coroutine
                // still running.
                target =rightBtnTrans.localPosition-rightBtnTrans.up*0.04f;
                pressRBtn = true;
                StartCoroutine(RightBtnPress());
            }
        }
        else if (Input.GetMouseButton(0)) {
            ShotControl();
        }
        else if (Input.GetMouseButtonUp(0)) {
            if (pressRBtn) {
                pressRBtn = false;
                // The return point is measured from wherever the button is at release, not from
                // its resting place.
                target = rightBtnTrans.localPosition + rightBtnTrans.up * 0.04f;
                if (weaponData.selectWeapon == PublicWeaponData.WeaponID.UFO_ID) {
                    UFOAttack();
                }
                else if (weaponData.selectWeapon == PublicWeaponData.WeaponID.AircraftBombed_ID) {
                    AircraftAttack();
                }
                SoundManage.Instance.PlayOneShot(clip);
                StartCoroutine(RightBtnPress());
            }
            // Releasing always ends a left drag and levels that button, whichever button was
            // pressed.
            getBtn = false;
            leftBtnTrans.localEulerAngles = Vector3.zero;
        }
    }

    IEnumerator RightBtnPress() {
        while (rightBtnTrans.localPosition != target) {
            rightBtnTrans.localPosition = Vector3.MoveTowards(rightBtnTrans.localPosition, target, Time.deltaTime * speed);
            yield return null;
        }
    }
    Vector3 GetCameraPos(Vector3 worldPos) {
        Vector3 pos = Vector3.zero;
        pos = UICamera.currentCamera.WorldToScreenPoint(worldPos);
        return pos;
    }
    void UFOAttack() {
        if (!UFOControl.StartAttack) {
            UFOControl.StartAttack = true;
        }
    }
    void AircraftAttack() {
        if (!AirplaneControl.StartAttack) {
            AirplaneControl.StartAttack = true;
        }
    }

    void ShotControl() {
        if (!getBtn) {
            return;
        }
        //vector caculate
        Vector3 offset = Input.mousePosition - originalPos;
        Vector3 tmp = offset;
        tmp.x = offset.y * -1 * sensitivityY;
        tmp.y = 0;
        tmp.z = offset.x * sensitivityX;

        Vector3 targetPos = leftBtnTrans.localEulerAngles + tmp;
        // Local Euler angles come back in 0 to 360, so values from 270 up are folded to negative
        // before clamping to plus or minus 30; for example 355 becomes -5.
        if (targetPos.x >= EULER_BOUND) {
            targetPos.x -= 360;
        }
        if (targetPos.z >= EULER_BOUND) {
            targetPos.z -= 360;
        }
        //fatal code
        targetPos.x = Mathf.Clamp(targetPos.x, -MAX_EULER, MAX_EULER);
        targetPos.z = Mathf.Clamp(targetPos.z, -MAX_EULER, MAX_EULER);
        //开始旋转
        leftBtnTrans.localEulerAngles = targetPos;
        
        //开始移动
        offset.x *= -1;
        offset.z = -offset.y;
        offset.y = 0;
        // A 100-pixel drag to the right moves the marker -0.02 along world X each frame.
        circle.transform.position += offset / 5000f;
    }

    void OnDisable() {
        // The marker is hidden only when AutoState<Weapon>.exitState is set.
        if (AutoState<Weapon>.exitState) {
            NGUITools.SetActive(circle.gameObject, false);
        }
    }
    #endregion
}
