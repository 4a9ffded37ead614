/*
 * Drives the main camera's position and angles each LateUpdate and acts as a static singleton:
 * Awake sets it, ClearStaticReference nulls it, and Start registers it with
 * SwitchToSelectSceneMag. Start reads this level's bounds from sceneBound and takes the player
 * transform from PublicSenceData on the main camera. LateUpdate does nothing in unique-skill, UI
 * or small-game mode. Otherwise it either follows the player or lets ShouldMove set flags and a
 * target that SetCameraMoveHorizontal and SetCameraMoveVertical then consume, so ShouldMove must
 * run first. In first person it also keeps Z in a band ahead of the player, and in other modes
 * levels 5 and 6 use CameraMoveInRange.
 */
using UnityEngine;

public class GlobalCameraManage : MonoBehaviour, IClearInterface
{
    #region field

    /// <summary>
    /// Angles that SmoothDampAngle pulls the camera back to when the player drifts into the outer
    /// sixth of the screen.
    /// </summary>
    private const float targetAngleY = 180f;
    private const float targetAngleX = 2.22f;
    /// <summary>
    /// Z offset of the camera target from the player in first-person and follow modes.
    /// </summary>
    private const float constDis = 5.43f;
    /// <summary>
    /// When the camera-to-player Z distance falls outside minDis..maxDis, first-person LateUpdate
    /// eases Z instead of snapping it.
    /// </summary>
    private const float maxDis = 6.2f;
    private const float minDis = 5.8f;
    
    private static GlobalCameraManage instance;
    public static GlobalCameraManage Instance
    {
        get { return instance; }
        set { instance = value; }
    }
    /// <summary>
    /// One row per level, starting at loaded level 3. The columns are left (max X), right (min X),
    /// top (max Y), bottom (min Y) and the forward Z cap. Rows are picked by
    /// Application.loadedLevel - 3, so Start needs a loaded level from 3 to 6.
    /// </summary>
    private float[,] sceneBound = new float[4, 5]{
			{ 6.1f, -5.5f, 3f, 1.09f, 5.6f },
			{ 4.956798f, -3.94299f, 2.432716f, 1.456f, 6f },
			{ 20f, -20f, 15f, 0.9238203f, 19.25182f },
			{17.70014f,-17.90761f,10.07487f,0.9864877f,14.31f}
		};

	private float left;
	private float right;
	private float top;
	private float bottom;
	/// <summary>
	/// Initial camera-minus-player Z offset from Start, which CameraMoveInRange uses as the back
	/// edge of its dead zone.
	/// </summary>
	private float forward;

    /// <summary>
    /// Player Z interval on level 5 inside which the camera eases toward cameraForwardPosIdenti
    /// rather than using CameraMoveInRange.
    /// </summary>
    private float[] roadWidth = new float[] { -2.788663f,2.847498f};

    private float cameraForwardPosIdenti = 5.016168f;
    /// <summary>
    /// 摄像机水平移动速度
    /// </summary>
    private float horizontalSpeed = 3f;
    /// <summary>
    /// 摄像机垂直移动速度
    /// </summary>
    private float verticalSpeed = 2f;
    public CarManage carManage;
    /// <summary>
    /// 摄像机
    /// </summary>
    private Transform myCamera;
    /// <summary>
    /// 玩家的位置
    /// </summary>
    private Transform playerTrans;
    /// <summary>
    /// 要水平移动
    /// </summary>
    private bool shouldMoveHorizontal = false;
    /// <summary>
    /// 要垂直移动
    /// </summary>
    private bool shouldMoveVertical = false;
    /// <summary>
    /// 摄像机移动到的位置
    /// </summary>
    private Vector3 cameraPos;
    /// <summary>
    /// 进行移动屏幕操作
    /// </summary>
    private bool moveScreen = false;
    /// <summary>
    /// 是否垂直移动开关
    /// </summary>
    private bool isFirstX = true;

    /// <summary>
    /// 是否水平位移开关
    /// </summary>
    private bool isFirstY = true;

    /// <summary>
    /// 平滑移动时间
    /// </summary>
    private float smoothTime = 0.06f;

    /// <summary>
    /// 摄像机
    /// </summary>
    private Camera _camera;

    /// <summary>
    /// 计时器
    /// </summary>
    private float timer;

    /// <summary>
    /// 切换摄像机速度
    /// </summary>
    private float farCameraDuration = 2f;

    /// <summary>
    /// 靠近摄像机的平面距离(相机Z坐标值)
    /// </summary>
    private float nearCameraClipPlane = 35f;

    /// <summary>
    /// 近摄像机的距离(没有Y坐标)
    /// </summary>
    private float nearCameraZ = 11.09343f;

    /// <summary>
    /// 当前关卡的级别
    /// </summary>
    private int levelID;

    /// <summary>
    /// 切换摄像机
    /// </summary>
    private bool switchToFarCamera = false;

    /// <summary>
    /// While true, FarCameraControl returns at once.
    /// </summary>
    private bool _isShake = false;

    /// <summary>
    /// 搭乘电梯上楼
    /// </summary>
    public static Roof roof;

    /// <summary>
    /// 摄像机移动速度
    /// </summary>
    private float identiSpeed = 8f;

    /// <summary>
    /// 摄像机的z坐标，（相对于父级物体的本地坐标）
    /// </summary>
    private float cameraPosZ;

    private Rigidbody playerRootRig;
    private PublicSenceData senceData;

    private Vector3 cameraFollowPos;

    /// <summary>
    /// Upper cap on camera Z. Start overwrites it from sceneBound column 4, or with 4.8 in
    /// small-game mode on level 4.
    /// </summary>
    private float forwardBound = 18.24825f;

    private float firstBound = 5.56f;
    private float secondBound = 11.48084f;
    private float cityForwardBound = 18.24825f;
    private float parkForwardBound = 13.59f;
    //摄像机与子弹的相对位置
    private float oriRelative;
    private PublicWeaponData weaponData;
    /// <summary>
    /// 摄像机向前移动
    /// </summary>
    private bool _moveForward = true;

    private float[] forwardArr = new float[] { 11.08567f, 11.48084f, 18.24825f, 13.59f };

    /// <summary>
    /// 摄像机跟随
    /// </summary>
    public bool cameraFollow = false;

    private bool switchToFollow = false;
    //与枪的相对位置
    public static float relativeZ = 4;
    public static float relativeY = 0;
    //相对位置
    private float uniqueModeZ = 4f;
    private float uniqueModeY = 2.05f;

    private bool firstPerson = true;

    /// <summary>
    /// SmoothDamp velocity state that carries over between frames; currentVelocityX is zeroed at
    /// the end of each first-person non-follow frame.
    /// </summary>
    private float currentVelocityX;
    private float currentVelocityY;
    private float currentVelocityZ;

    /// <summary>
    /// Z cap applied before the sniper zoom branch. CameraFollowPattern rewrites it, setting 0 when
    /// the loaded level is 2 or lower.
    /// </summary>
    private float tmpForwardBound;
    #endregion

    #region property
    public bool ConstrainPosFlag
    {
        get { return constrainPosFlag; }
        set { constrainPosFlag = value; }
    }

    /// <summary>
    /// 摄像机水平移动
    /// </summary>
    public bool ShouldMoveHorizontal
    {
        get { return shouldMoveHorizontal; }
        set { shouldMoveHorizontal = value; }
    }

    /// <summary>
    /// 摄像机垂直移动
    /// </summary>
    public bool ShouldMoveVertical
    {
        get { return shouldMoveVertical; }
        set { shouldMoveVertical = value; }
    }

    /// <summary>
    /// 进行了移动屏幕操作
    /// </summary>
    public bool MoveScreen
    {
        get { return moveScreen; }
        set { moveScreen = value; }
    }
    /// <summary>
    /// 切换到远景摄像机
    /// </summary>
    public bool SwitchToFarCamera
    {
        get { return switchToFarCamera; }
        set { switchToFarCamera = value; }
    }

    /// <summary>
    /// 是否摇晃摄像机（为了摇晃摄像机）
    /// </summary>
    public bool IsShake
    {
        get { return _isShake; }
        set { _isShake = value; }
    }

    public float CameraPosZ
    {
        get { return cameraPosZ; }
        set { cameraPosZ = value; }
    }

    /// <summary>
    /// Sets the singleton before any Start runs, so other components can reach it in their Start.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    public void ClearStaticReference()
    {
        instance = null;
    }

    /// <summary>
    /// Needs PublicSenceData and PublicWeaponData on the main camera and a loaded level from 3 to 6
    /// for the sceneBound row.
    /// </summary>
    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        myCamera = Camera.mainCamera.transform;

        // Kept so ResetCameraPos can later restore this starting Z.
        cameraPosZ = myCamera.position.z;
        playerTrans = senceData.root;
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        //记录初始位置
        oriRelative = myCamera.position.z - playerTrans.position.z;

        SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);

        moveScreen = false;

        _camera = Camera.main;
        switchToFarCamera = false;

        /*获取场景的范围*/
        levelID = Application.loadedLevel;
        // For example, loaded level 5 gives row 2: left 20, right -20, top 15, bottom about 0.92,
        // and forward cap about 19.25.
        int index = levelID - 3;
        left = sceneBound[index, 0];
        right = sceneBound[index, 1];
        top = sceneBound[index, 2];
        bottom = sceneBound[index, 3];

        forward = myCamera.position.z - playerTrans.position.z;

        shouldMoveVertical = false;

        _moveForward = true;

        playerRootRig = senceData.root.rigidbody;

        forwardBound = sceneBound[index, 4];
        tmpForwardBound = sceneBound[index, 4];

        relativeY = uniqueModeY - senceData.root.position.y;

        relativeZ = uniqueModeZ - senceData.root.position.z;
        relativeZ = 4;


        // Level 4 narrows the field of view to 30 while ExecuteEnter.inSGameFace is set, otherwise
        // 60.
        if (Application.loadedLevel == 4)
        {
            if (!ExecuteEnter.inSGameFace)
            {
                Camera.main.fieldOfView = 60f;
            }
            else
            {
                Camera.main.fieldOfView = 30f;
            }
        }

        if (ExecuteEnter.inSmallGameMode && Application.loadedLevel == 4)
        {
            forwardBound = 4.8f;
        }
        
    }

    /// <summary>
    /// 摄像机向前移动
    /// </summary>
    public bool MoveForward
    {
        get { return _moveForward; }
        set { _moveForward = value; }
    }
    #endregion

    /// <summary>
    /// Runs after every Update, so the camera reads the player's final position for this frame.
    /// </summary>
    private void LateUpdate()
    {  
        //跳过摄像机操作

        if (GameVar.UniqueSkillMode)
        {
            return;
        }

        if (DetectUIState.inUIState)
        {
            return;
        }

        if (ExecuteEnter.inSmallGameMode)
        {
            return;
        }

        // First-person branch: follow mode, or the screen-zone nudge plus angle correction and Z
        // banding.
        if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
        {
            if (cameraFollow)
            {
                CameraFollowPattern();
            }
            else
            {
                ShouldMove();

                SetCameraMoveHorizontal();
                SetCameraMoveVertical();

                Vector3 screenSpacePos = Camera.mainCamera.WorldToScreenPoint(playerTrans.position);


                // Outer sixths of the screen: with a width of 1200, x above 1000 or below 200
                // starts easing yaw back to 180.
                if ((screenSpacePos.x > (Screen.width / 6d) * 5d) || (screenSpacePos.x < Screen.width / 6d))
                {
                    float currentAngle = Mathf.SmoothDampAngle(myCamera.eulerAngles.y, targetAngleY, ref currentVelocityY, 0.5f);

                    myCamera.eulerAngles = new Vector3(myCamera.eulerAngles.x, currentAngle, myCamera.eulerAngles.z);

                }

                if (screenSpacePos.y > (Screen.height / 6d) * 5d || screenSpacePos.y < Screen.height / 6d)
                {
                    float currentAngle = Mathf.SmoothDampAngle(myCamera.eulerAngles.x, targetAngleX, ref currentVelocityX, 0.1f);

                    myCamera.eulerAngles = new Vector3(currentAngle, myCamera.eulerAngles.y, myCamera.eulerAngles.z);
                }


                // The Z target sits constDis ahead of the player, capped by tmpForwardBound.
                float myZ = playerTrans.position.z + constDis;

                if (myZ > tmpForwardBound)
                {
                    myZ = tmpForwardBound;
                }

                // While the sniper is selected and a finger is down, the camera jumps straight to
                // one unit behind the target Z. It then returns, which skips the forwardBound cap,
                // the distance banding and the minimum-gap check. Touches over objects tagged UI
                // or weaponBar end the frame with no Z change.
                if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Sniper_id && Input.touchCount > 0)
                {
                    //点击到ui的时候不要进行缩放处理
                    if (UICamera.hoveredObject != null)
                    {
                        if (UICamera.hoveredObject.CompareTag("UI") || UICamera.hoveredObject.CompareTag("weaponBar"))
                        {
                            return;
                        }
                    }
                    myZ = myZ - 1;
                    myCamera.position = new Vector3(myCamera.position.x, myCamera.position.y, myZ);

                    return;
                }

                if (myZ > forwardBound)
                {
                    myZ = forwardBound;
                }

                // Eased Z, used only when the current distance is outside the band.
                float adn = Mathf.SmoothDampAngle(myCamera.position.z, myZ, ref currentVelocityZ, 0.3f);


                //人物与摄像机的距离不在范围内  变化速度慢 情形：走动时   不是缩放 或 抬手的时候情形 

                float tmpx = myCamera.position.z - senceData.root.position.z;
                tmpx = tmpx > 0 ? tmpx : (-tmpx);

                // For example, a gap of 6.5 exceeds maxDis 6.2, so Z eases toward the target. A
                // gap of 6.0 lies inside the band, so Z snaps to myZ.
                if (tmpx > maxDis || tmpx < minDis)
                {
                    myCamera.position = new Vector3(myCamera.position.x, myCamera.position.y, adn);   
                }
                else
                {
                    myCamera.position = new Vector3(myCamera.position.x, myCamera.position.y, myZ);   
                }
                
                // Keeps the camera at least one unit ahead of the player in Z.
                if (myCamera.position.z < senceData.root.position.z + 1)
                {
                    myCamera.position = new Vector3(myCamera.position.x, myCamera.position.y,senceData.root.position.z+1);
                }
                // Drops the pitch-damping velocity so the next correction starts from rest.
                currentVelocityX = 0;
            }
        }
        else
        {
            // Non-first-person modes: on level 2 and up, follow mode does all the work for this
            // frame and returns.
            if (Application.loadedLevel >=2)
            {
                if (cameraFollow)
                {
                    CameraFollowPattern();
                    return;
                }
                else
                {
                    ShouldMove();
                    SetCameraMoveHorizontal();
                    SetCameraMoveVertical();
                }
                if (!cameraFollow) {
                    switchToFollow = false;
                }
            }
            else
            {
                ShouldMove();
                SetCameraMoveHorizontal();
                SetCameraMoveVertical();
            }
            // levelID comes from Start, or from CameraFollowPattern when it has run.
            if (levelID == 5)
            {
                // With forward movement switched off, Z stays where it is.
                if (!_moveForward)
                {
                    //不动时不会闪动
                    return;
                }

                if (instance == null)
                {
                    //旋转使用
                    //退出游戏后，游戏场景中的摄像机并没有被销毁
                    return;
                }
                // The velocity is reset to 0 on every call, so each frame moves only part of the
                // way toward cameraForwardPosIdenti. This path is skipped during a two-finger
                // gesture.
                if (playerTrans.position.z > roadWidth[0] && playerTrans.position.z < roadWidth[1] && !ExecuteEnter.handleTwoTouch)
                {
                    float  cameraCurrentVelocity  = 0;
                    float myMove = Mathf.SmoothDamp(myCamera.position.z, cameraForwardPosIdenti, ref cameraCurrentVelocity, 0.2f);
                    myCamera.position = new Vector3(myCamera.position.x, myCamera.position.y, myMove);
                }
                else
                {
                    CameraMoveInRange();
                }
            }
            else if (levelID == 6)
            {
                if (!_moveForward)
                {
                    //不动时不会闪动
                    return;
                }

                CameraMoveInRange();
            }
        }	
    }

    /// <summary>
    /// 让摄像机在某一个范围移动，（限定摄像机的范围）
    /// </summary>
    private void CameraMoveInRange()
    {
        // Dead-zone tracking along Z. Take forward = 5 and the player at z 0. A camera at or below
        // 2.9 is pushed toward 2.9. A camera above 8 is pulled back toward 8. Between those values
        // nothing moves. Both paths are capped by forwardBound.
        if (playerTrans.position.z >= myCamera.position.z - 2.9f)
        {
            //平滑阻尼追赶值
            float smoothDampNum = 0;
            //精确方位值，目标值要大范围比对小范围
            float positonNUm = playerTrans.position.z + 2.9f;
            float myMove = Mathf.SmoothDamp(myCamera.position.z, positonNUm, ref smoothDampNum, smoothTime);

            if (myMove > forwardBound)
            {
                myMove = forwardBound;
            }
            myCamera.position = new Vector3(myCamera.position.x, myCamera.position.y, myMove);
        }
        //人物向后走  与摄像机之间距离不变，比较难用，当后退时  诺摄像机有个最小值时
        else if (myCamera.position.z > playerTrans.position.z + forward + 3)
        {
            float positonNUm = playerTrans.position.z + forward + 3;
            float smoothDampNum = 0;
            float myMove = Mathf.SmoothDamp(myCamera.position.z, positonNUm, ref smoothDampNum, smoothTime);
            if (myMove > forwardBound)
            {
                myMove = forwardBound;
            }
            myCamera.position = new Vector3(myCamera.position.x, myCamera.position.y, myMove);
        }
    }

    /// <summary>
    /// 摄像机水平移动
    /// </summary>
    public void SetCameraMoveHorizontal()
    {
        // Eases X toward cameraPos.x after clamping it between right (min) and left (max). Because
        // the velocity reference is zeroed before each call, every frame starts from rest.
        if (shouldMoveHorizontal)
        {
            float target_x = 0.0f;
            target_x = cameraPos.x;
            if (target_x > left)
            {
                target_x = left;
            }
            else if (target_x < right)
            {
                target_x = right;
            }

            cameraPos.z = nearCameraZ;

            if (Input.touchCount > 0)
                horizontalSpeed = 3f;
            else
                horizontalSpeed = 15f;

            horizontalSpeed = 0f;

            myCamera.position = new Vector3(Mathf.SmoothDamp(myCamera.position.x,target_x, ref horizontalSpeed,smoothTime),myCamera.position.y,myCamera.position.z);
            // The flag clears only when X lands exactly on the target; until then the move repeats
            // each frame.
            if (myCamera.position.x == target_x)
            {
                horizontalSpeed = 3f;
                shouldMoveHorizontal = false;
            }
        }
    }

    /// <summary>
    /// Stores the target for the horizontal and vertical moves. On level 5 with the player on a
    /// roof, the target Y is placed 0.6 above the player.
    /// </summary>
    public void SetCameraMovePos(Vector3 pos)
    {
        cameraPos = pos;
        if (Application.loadedLevel == 5 && PlayerInRoof())
        {
            cameraPos.y = playerTrans.position.y + 0.6f;
        }
    }
    /// <summary>
    /// 摄像机垂直移动
    /// </summary>
    public void SetCameraMoveVertical()
    {
        // Same pattern as the horizontal move, but on Y, clamped between bottom and top.
        if (shouldMoveVertical)
        {
            float target_y = 0f;
            target_y = cameraPos.y;
            if (target_y > top)
            {
                target_y = top;
            }
            else if (target_y < bottom)
            {
                target_y = bottom;
            }
            if (Input.touchCount > 0)
                verticalSpeed = 2f;
            else
                verticalSpeed = 15f;

            verticalSpeed = 0f;
            myCamera.position = new Vector3(myCamera.position.x,Mathf.SmoothDamp(myCamera.position.y,target_y,ref verticalSpeed,smoothTime),myCamera.position.z);
            if (myCamera.position.y == target_y)
            {
                verticalSpeed = 2f;
                shouldMoveVertical = false;
            }
        }
    }

    /// <summary>
    /// 是否要移动
    /// </summary>
    public void ShouldMove()
    {
        // Sets move flags when the player leaves the middle third of the screen. For example, with
        // a height of 900, a y above 600 or below 300 triggers vertical movement. Each axis is
        // checked on its own, and both pass the player's position as the target.
        if (moveScreen)
        {
            //如果进行了屏幕操作  摄像机不会移动会闪屏
            return;
        }

        // Skipped while moveScreen is set, so a drag in progress is not fought by automatic
        // recentering.
        Vector3 screenSpacePos = Camera.mainCamera.WorldToScreenPoint(playerTrans.position);
        //检测玩家是不是与摄像机成一定的距离
        if ((screenSpacePos.x > (Screen.width / 3d) * 2d) || (screenSpacePos.x < Screen.width / 3d))
        {
            shouldMoveHorizontal = true;
            SetCameraMovePos(playerTrans.position);
        }
        if ((screenSpacePos.y > (Screen.height / 3d) * 2d) || (screenSpacePos.y < Screen.height / 3d))
        {
            shouldMoveVertical = true;
            SetCameraMovePos(playerTrans.position);
        }
        switchToFollow = true;
    }

    /// <summary>
    /// Overwrites both speed fields. The SetCameraMove methods reassign them on every active call.
    /// </summary>
    public void SetCameraMoveSpeed(float horizontalSpeed, float verticalSpeed)
    {
        this.horizontalSpeed = horizontalSpeed;
        this.verticalSpeed = verticalSpeed;
    }

    /// <summary>
    /// Places the camera at the player's X and Y, clamped to this level's bounds. Z is lerped
    /// toward the player plus constDis and capped by this level's forward bound.
    /// </summary>
    private void CameraFollowPattern()
    {
         
        cameraFollowPos.x = playerTrans.position.x;
        cameraFollowPos.y = playerTrans.position.y;
        tmpForwardBound = 0;
        if (Application.loadedLevel > 2)
        {
            levelID = Application.loadedLevel;
            int index = levelID - 3;
            tmpForwardBound = sceneBound[index, 4];
        }


        if (cameraFollowPos.x > left)
        {
            cameraFollowPos.x = left;
        }
        else if (cameraFollowPos.x < right)
        {
            cameraFollowPos.x = right;
        }
        if (cameraFollowPos.y > top)
        {
            cameraFollowPos.y = top;
        }
        else if (cameraFollowPos.y < bottom)
        {
            cameraFollowPos.y = bottom;
        }
        // The lerp factor is Time.deltaTime, so at 60 fps Z closes about 1/60 of the remaining gap
        // each frame.
        cameraFollowPos.z = Mathf.Lerp(myCamera.position.z, playerTrans.position.z + constDis, Time.deltaTime);


        if (cameraFollowPos.z > tmpForwardBound)
        {

            cameraFollowPos.z = tmpForwardBound;
        }


        myCamera.position = cameraFollowPos;
    }

    private float startTime;

    /// <summary>
    /// 是否是第一次设置远摄像机
    /// </summary>
    public bool FirstSetFarCamera
    {
        get { return firstSetFarCamera; }
        set { firstSetFarCamera = value; }
    }

    /// <summary>
    /// 注册当前的时间
    /// </summary>
    private bool registerTimeFlag = true;
    public bool RegisterTimeFlag {
        get { return registerTimeFlag; }
        set { registerTimeFlag = value; }
    }

    /// <summary>
    /// 转换到远景模式
    /// </summary>
    private bool firstSetFarCamera = true;
    private float farCameraY = 2.604159f;
    private float farCameraZ = 19.28748f;
    private float farCameraFarClipPlane = 50f;
    private float farCameraLeft = 5.416023f;
    private float farCameraRight = -4.98867f;

    private Vector3 _cameraPos;

    private bool constrainPosFlag = true;
    /// <summary>
    /// 到远景摄像机的视角
    /// </summary>
    private void FarCameraControl()
    {
        if (_isShake)
        {
            //晃动摄像机的时候不能执行逻辑
            return;
        }
        if (registerTimeFlag)
        {
            startTime = Time.time;
            registerTimeFlag = false;
        }
        float timer = Time.time - startTime; 
        if (firstSetFarCamera)
        {
            _camera.farClipPlane = (Mathf.Lerp(_camera.farClipPlane, farCameraFarClipPlane, timer));
            _cameraPos = _camera.transform.position;
            _cameraPos.y = Mathf.Lerp(_cameraPos.y, farCameraY, timer);
            _cameraPos.z = Mathf.Lerp(_cameraPos.z, farCameraZ, timer);
            if (timer >= 1f)
            {
                firstSetFarCamera = false;
            }
        }
        _cameraPos.x = playerTrans.position.x;
        if (_cameraPos.x > farCameraLeft)
        {
            _cameraPos.x = farCameraLeft;
        }
        else if (_cameraPos.x < farCameraRight)
        {
            _cameraPos.x = farCameraRight;
        }
        _camera.transform.position = _cameraPos;
    }

    public void SwitchToFarCamersReset()
    {
        switchToFarCamera = true;
    }

    /// <summary>
    /// 人物位置是否在奖励箱
    /// </summary>
    public bool PlayerInRoof()
    {
        playerTrans = senceData.root;
        Roof[] roofs = PlayerPosition.roofs;

        for (int i = 0; i < roofs.Length; i++)
        {
            if (roofs[i].InRoof(playerTrans.position))
            {
                roof = roofs[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Restores the camera's Z to CameraPosZ, which Start captures unless the property is set
    /// later.
    /// </summary>
    public void ResetCameraPos()
    {
        Vector3 tmpVector3 = myCamera.position;
        tmpVector3.z = Instance.CameraPosZ;
        myCamera.position = tmpVector3;
    }

    public void SetMoveScreen()
    {
        moveScreen = true;
    }

    public void SetShouldMoveVertical()
    {
        shouldMoveVertical = true;
    }
}
