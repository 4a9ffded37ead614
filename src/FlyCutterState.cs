/*
 * Runs the flying-cutter weapon as a singleton state of the weapon state machine. Execute reads
 * the first touch each frame and turns a long enough swipe into a throw by passing a direction
 * vector to the cutter's FlyCutterControl.Moved. In First_Person mode one cutter waits under the
 * camera's FlyCutterPos child, is detached when thrown, and flyCutterCount records whether one is
 * held. In Commond mode each swipe takes a fresh pooled cutter at the world point the touch began
 * on. Enter subscribes to WeaponVar.ModeChangeEnt and Exit unsubscribes and recycles the pool, so
 * a mode change while active leads to NullWeaponState through OnMessage.
 */
using UnityEngine;

/// <summary>
/// Only Instance can create it, because the constructor is private; all its swipe, cooldown and
/// cutter fields persist between frames and between Enter and Exit.
/// </summary>
public class FlyCutterState<entity_type> : State<entity_type>
    where entity_type : Weapon
{
    const float minus = 0.5f;
    /// <summary>
    /// Base of the swipe threshold: the squared drag distance is compared with moveDis / 2 in first
    /// person or moveDis / 4 in Commond mode, scaled by Screen.width / 480, so wider screens need
    /// longer swipes.
    /// </summary>
    const float moveDis = 300;
    const int maxSize = 8;
    /// <summary>
    /// Cooldown in seconds after a throw; Execute returns early while timer is below it.
    /// </summary>
    const float rate = 0.4f;
    /// <summary>
    /// Maximum ray length for the first-person touch tests.
    /// </summary>
    float dis = 50;
    /// <summary>
    /// Enter replaces this before any raycast reads it.
    /// </summary>
    int layerMask = 1 << 14;
    /// <summary>
    /// Fixed camera orientation applied on every Enter.
    /// </summary>
    private Vector3 cameraEular = new Vector3(2.220001f, 180, 0);
    /// <summary>
    /// Spin per second of the held cutter; a throw sets it to 0 and the first-person respawn sets
    /// it to 270.
    /// </summary>
    float rotateSpeed = 180f;

    static FlyCutterState<entity_type> instance;

    PublicWeaponData weaponData;
    /// <summary>
    /// Held cutters in first person: a spawn makes it 1, a throw makes it 0, and 0 makes Execute
    /// spawn a replacement.
    /// </summary>
    int flyCutterCount;
    Transform flyCutterTrans;
    Vector3 flyCutterPos;
    Transform CameraTrans;
    float nearClipPlanes;
    /// <summary>
    /// Screen position where the current swipe began; the threshold is measured from here.
    /// </summary>
    Vector2 originalPos;
    RaycastHit hit;
    float timer;
    bool startTime;
    /// <summary>
    /// World point hit when a Commond touch began; the thrown cutter starts there and its z sets
    /// the throw depth.
    /// </summary>
    Vector3 commonOriPos = Vector3.zero;

    /// <summary>
    /// True except between Enter and Exit; RecycleWeapon does nothing while it is set.
    /// </summary>
    bool exit = true;
    public FlyCutterPool flyCutterPool;

    Transform flyCutterPosTrans;

    PublicSenceData senceData;

    /// <summary>
    /// Marks a first-person swipe in progress.
    /// </summary>
    bool touchCutter = false;
    /// <summary>
    /// Sum of deltaPosition over the current swipe; its x and y become the throw direction.
    /// </summary>
    Vector2 dirGlo;
    /// <summary>
    /// Marks a Commond swipe in progress.
    /// </summary>
    bool startTouch = false;
    /// <summary>
    /// Set when a Commond touch began on a layer-9 hit; that swipe never throws, and Ended clears
    /// it.
    /// </summary>
    bool touchPlayer = false;

    /// <summary>
    /// Caches the main camera's data components and transform, so Camera.main must exist the first
    /// time Instance runs.
    /// </summary>
    private FlyCutterState()
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        senceData = Camera.main.GetComponent<PublicSenceData>();
        nearClipPlanes = Camera.main.nearClipPlane + 0.2f;
        CameraTrans = Camera.main.transform;
        // The pool gets maxSize / 2, which is 4.
        flyCutterPool = new FlyCutterPool(maxSize / 2);
        flyCutterCount = 0;
    }

    public override void Enter(entity_type player)
    {
        WeaponVar.ModeChangeEnt += ModeChange;
        exit = false;
        // Looked up by path on every Enter; if the path is missing, Find returns null and reading
        // transform throws.
        flyCutterPosTrans = GameObject.Find("Main Camera/FlyCutterPos").transform;
        Camera.main.transform.eulerAngles = cameraEular;
        // Returns every cutter taken in an earlier activation before a new one is taken.
        flyCutterPool.RecycleAll();
        // Only first person holds a cutter in advance; Commond mode takes one per swipe.
        if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
        {
            flyCutterTrans = flyCutterPool.New();
            // Parents the cutter to the hold point with zero offset and a 180-degree yaw, then
            // counts it as held.
            flyCutterTrans.parent = flyCutterPosTrans;
            flyCutterTrans.localPosition = Vector3.zero;
            flyCutterTrans.localEulerAngles = new Vector3(0, 180, 0);
            flyCutterCount++;
        }

        layerMask = (1 << 12) | (1 << 9);
    }

    public override void Execute(entity_type player)
    {
        // While a UI is shown nothing runs, not even the spin or the cooldown timer.
        if (DetectUIState.inUIState)
        {
            return;
        }
        // The held cutter spins even during the cooldown, because this runs before the timer
        // check.
        if (flyCutterTrans != null)
        {
            if (flyCutterTrans.GetComponent<FlyCutterControl>().shouldRotate)
            {
                flyCutterTrans.RotateAroundLocal(Vector3.up, rotateSpeed * Time.deltaTime);
            }
        }
        // Cooldown: after a throw, timer accumulates until it reaches rate, then both flags reset
        // and input is read again in that same frame.
        if (startTime)
        {
            timer += Time.deltaTime;
        }
        if (startTime && timer < rate)
        {
            return;
        }
        else
        {
            startTime = false;
            timer = 0;
        }
        if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
        {
            //如果没有飞行飞镖生成一个
            if (flyCutterCount == 0)
            {
                flyCutterTrans = flyCutterPool.New();
                flyCutterTrans.parent = flyCutterPosTrans;
                flyCutterTrans.localPosition = Vector3.zero;
                flyCutterTrans.localEulerAngles = new Vector3(0, 180, 0);
                // Restores the spin that the previous throw set to 0.
                rotateSpeed = 270;
                flyCutterCount++;
            }

            if (Input.touchCount <= 0)
            {
                return;
            }
            else if (Input.touchCount >= 1)
            {
                Touch tempTouch = Input.GetTouch(0);
                //摄像机发射一条射线，如果是射到飞镖上开始绘制
                if (!touchCutter && Physics.Raycast(Camera.main.ScreenPointToRay(tempTouch.position), out hit, dis, layerMask))
                {
                    touchCutter = true;
                    originalPos = tempTouch.position;
                    dirGlo = Vector3.zero;
                }

                //判断触控状态
                if (tempTouch.phase == TouchPhase.Began)
                {
                    // On Began with no swipe yet, one starts when the ray hits an object named
                    // DragDropSurface or when it hits nothing within dis.
                    if (!touchCutter)
                    {
                        if (Physics.Raycast(Camera.main.ScreenPointToRay(tempTouch.position), out hit, dis, layerMask))
                        {
                            if (hit.transform.name.Equals("DragDropSurface"))
                            {
                                touchCutter = true;
                                originalPos = tempTouch.position;
                                dirGlo = Vector3.zero;
                            }
                        }
                        else
                        {
                            touchCutter = true;
                            originalPos = tempTouch.position;
                            dirGlo = Vector3.zero;
                        }
                    }
                }
                else if (tempTouch.phase == TouchPhase.Moved)
                {
                    if (touchCutter)
                    {
                        dirGlo += tempTouch.deltaPosition;
                        // Example: with Screen.width 960 the limit is 150 * 960 / 480 = 300
                        // squared pixels, about 17 pixels in a straight line from originalPos.
                        if (Vector2.SqrMagnitude(tempTouch.position - originalPos) > moveDis / 2 * Screen.width / 480)
                        {
                            senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);
                            Vector3 dir;
                            // Maps the drag to a world direction: x is negated and divided by 5,
                            // upward drag becomes negative z, and y is a random tilt in [-0.5,
                            // 0.5]; dirGlo (20, -100) gives (-4, r, 100).
                            dir.x = -dirGlo.x / 5f;
                            dir.y = Random.Range(-0.5f, 0.5f);
                            dir.z = -dirGlo.y;
                            // Detaches the cutter from the camera and launches it, then puts it on
                            // layer 0 so the layerMask rays no longer hit it. The count drops so a
                            // replacement is spawned once the cooldown ends.
                            flyCutterTrans.parent = null;
                            flyCutterTrans.GetComponent<FlyCutterControl>().first = true;
                            flyCutterTrans.GetComponent<FlyCutterControl>().Moved(dir);
                            flyCutterTrans.gameObject.layer = 0;
                            flyCutterCount--;
                            startTime = true;
                            touchCutter = false;
                            rotateSpeed = 0;
                        }
                    }
                }
                else if (tempTouch.phase == TouchPhase.Ended)
                {
                    // Lifting the finger drops a swipe that never passed the threshold.
                    touchCutter = false;
                    originalPos = Vector2.zero;
                    dirGlo = Vector2.zero;
                }
            }
        }
        else
        {
            if (WeaponVar.operateMode == WeaponOperateMode.Commond && Input.touchCount > 0)
            {
                Touch tempTouch = Input.GetTouch(0);

                if (tempTouch.phase == TouchPhase.Began)
                {
                    int layer = 1 << 13;
                    float dis = 50;
                    const int GROUNDLAYER = 1 << 11;

                    // The layer-13 ray is tried first and the ground ray only if it misses, so
                    // hit.point comes from whichever one hit.
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(tempTouch.position), out hit, dis, layer) || Physics.Raycast(Camera.main.ScreenPointToRay(tempTouch.position), out hit, dis, GROUNDLAYER))
                    {
                        // Saved here because the next raycast overwrites hit.
                        commonOriPos = hit.point;
                        //点中player
                        if (Physics.Raycast(Camera.main.ScreenPointToRay(tempTouch.position), out hit, dis, 1 << 9))
                        {
                            // Returning here leaves startTouch false, so this touch never throws.
                            touchPlayer = true;
                            return;
                        }

                        originalPos = tempTouch.position;
                        dirGlo = Vector3.zero;
                        startTouch = true;
                    }
                }
                else if (tempTouch.phase == TouchPhase.Moved)
                {
                    if (startTouch)
                    {
                        if (touchPlayer)
                        {
                            return;
                        }
                        dirGlo += tempTouch.deltaPosition;
                        // Example: with Screen.width 960 the limit is 75 * 960 / 480 = 150 squared
                        // pixels, about 12 pixels.
                        if (Vector2.SqrMagnitude(tempTouch.position - originalPos) > moveDis / 4 * Screen.width / 480)
                        {
                            if (ThirdGuideUI.inGuide)
                            {
                                ThirdGuideUI.slideTouch = true;
                            }
                            senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);

                            Vector3 dir;
                            dir.x = -dirGlo.x;
                            dir.y = dirGlo.y;
                            // x takes the negated horizontal drag and y the raw vertical drag; z
                            // is the gap along z from the touched point to senceData.root.
                            dir.z = senceData.root.position.z - commonOriPos.z;

                            // Every Commond swipe takes a new cutter from the pool; flyCutterCount
                            // is not used in this mode.
                            flyCutterTrans = flyCutterPool.New();
                            flyCutterTrans.eulerAngles = new Vector3(90, 0, 0);
                            flyCutterTrans.parent = null;
                            flyCutterTrans.position = commonOriPos;
                            flyCutterTrans.GetComponent<FlyCutterControl>().first = true;
                            flyCutterTrans.GetComponent<FlyCutterControl>().Moved(dir);
                            flyCutterTrans.gameObject.layer = 0;

                            // Each angle is between dir and a world axis, from 0 to 180 degrees;
                            // they replace the x and y rotation set above and keep z.
                            float angle1 = Vector3.Angle(Vector3.right, dir);
                            float angle2 = Vector3.Angle(Vector3.up, dir);
                            flyCutterTrans.eulerAngles = new Vector3(-angle1, -angle2, flyCutterTrans.eulerAngles.z);
                            startTime = true;
                            startTouch = false;
                            rotateSpeed = 0;
                        }
                    }
                }
                else if (tempTouch.phase == TouchPhase.Ended)
                {
                    // Ending the touch resets every Commond swipe field, including touchPlayer.
                    touchPlayer = false;
                    commonOriPos = Vector3.zero;
                    originalPos = Vector2.zero;
                    dirGlo = Vector2.zero;
                    startTouch = false;
                }
            }
        }
    }

    public override void Exit(entity_type player)
    {
        exit = true;
        //森林2第四关飘出过小部分飞镖 需要清除所有的飞镖
        flyCutterPool.RecycleAll();
        // Clearing the reference stops Execute's spin step until a new cutter is taken.
        flyCutterTrans = null;
        flyCutterCount = 0;
        WeaponVar.ModeChangeEnt -= ModeChange;
    }

    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        // Only TO_NULL_WEAPON is acted on; every message still goes to the base handler
        // afterwards.
        switch (message.msg)
        {
            case Message.TO_NULL_WEAPON:
                player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
                break;
            default:
                break;
        }

        return base.OnMessage(player, ref message);
    }

    /// <summary>
    /// Creates the instance on first use and registers a static reference with
    /// SwitchToSelectSceneMag. After ClearStateInstance nulls it, the next call builds a new one
    /// and reads the camera components again.
    /// </summary>
    public static FlyCutterState<entity_type> Instance()
    {
        if (instance == null)
        {
            instance = new FlyCutterState<entity_type>();

            SwitchToSelectSceneMag.Instance.RegisterStaticReference(FlyCutterState<Weapon>.instance);
        }
        return instance;
    }

    /// <summary>
    /// 清除FlyCutterState静态实例
    /// </summary>
    public override void ClearStateInstance()
    {
        base.ClearStateInstance();
        FlyCutterState<entity_type>.instance = null;
    }

    /// <summary>
    /// Handler for WeaponVar.ModeChangeEnt; it sends the TO_NULL_WEAPON message that OnMessage
    /// answers by changing to NullWeaponState.
    /// </summary>
    void ModeChange()
    {
        DispatchMessage.Instance().MessageDispatch(2, 1, Message.TO_NULL_WEAPON, 0, null);
    }
    /// <summary>
    /// Recycles every pooled cutter. In first person it then spawns a new held cutter and resets
    /// the swipe; in Commond mode it leaves nothing out.
    /// </summary>
    void RecycleWeapon()
    {
        if (exit)
        {
            return;
        }
        if (WeaponVar.operateMode == WeaponOperateMode.Commond)
        {
            flyCutterPool.RecycleAll();

            flyCutterCount = 0;
        }
        else
        {
            flyCutterPool.RecycleAll();
            flyCutterCount = 0;
            flyCutterTrans = flyCutterPool.New();
            flyCutterTrans.parent = flyCutterPosTrans;
            flyCutterTrans.localPosition = Vector3.zero;
            flyCutterTrans.localEulerAngles = new Vector3(0, 180, 0);
            flyCutterCount++;
            touchCutter = false;
            originalPos = Vector2.zero;
            dirGlo = Vector2.zero;
            if (flyCutterTrans.GetComponent<FlyCutterControl>().shouldRotate)
            {
                flyCutterTrans.RotateAroundLocal(Vector3.up, rotateSpeed * Time.deltaTime);
            }
        }
    }
}
