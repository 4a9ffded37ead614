/*
 * Turns the main camera from single-finger drags, for first-person gun weapons and for small-game
 * mode. It is a static singleton set in Awake and registered with SwitchToSelectSceneMag in Start.
 * Start also reads this level's bounds and a sensitivity value. LateUpdate does nothing in
 * SGameFace or unique-skill mode, and goes straight to rotation in small-game mode. When
 * stopMoveScreen is set, it only clears GlobalCameraManage's MoveScreen flag. Otherwise it rotates
 * for listed weapons in first person.
 */
using UnityEngine;

public class MoveScreen : MonoBehaviour,IClearInterface
{
    /// <summary>
    /// Design width: drag deltas are scaled by 480 over the screen width, so the same physical drag
    /// turns the camera equally on any resolution.
    /// </summary>
    private const float DEFAULT_WIDTH = 480f; // 设计尺寸
    private const float DEFAULT_HEIGHT = 800f;
    private const float DEFAULT_FACTOR = 400f;

    private static MoveScreen instance = null;
    public static MoveScreen Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    /// <summary>
    /// Rows are picked by loaded level minus 3; Start reads only the first two columns, into left
    /// and right.
    /// </summary>
    private float[,] sceneBound = new float[4, 4]{
			{ 6.01f, -5.54f,3.354f,1.209718f },
			{ 5.26f, -5.216f,4.31254f,1.209718f },
			{ 22.4575f, -22.68f,17.5495f,0.9238203f },
 			{18.8f,-18.8f,14.19f,8.603539f}
			
		};

	private float left = 6.01f;
	private float right = -5.54f;
	
	/// <summary>
	/// 控制只初始化一次
	/// </summary>
	private bool flag = true;
	/// <summary>
	/// 要移动屏幕
	/// </summary>
	public bool inMoveScreen;
	/// <summary>
	/// 主摄像机
	/// </summary>
	private Camera myCamera;
	/// <summary>
	/// 平滑移动时间
	/// </summary>
	private float smoothTime = 0.2f;
	/// <summary>
	/// 摄像机移动灵敏度
	/// </summary>
	private float moveSensitivityX;

	/// <summary>
	/// 目标位置
	/// </summary>
	private Vector3 target;
	private float multiplier = 0.001f;

	/// <summary>
	/// 停止屏幕移动
	/// </summary>
	private bool stopMoveScreen;

	private float minAngle = 90f;
	private float maxAngle = 270f;

	private VelocityTracker velocityTracker;

	private float velocityX;
	private float velocityY;

	private Vector3 targetPos;

	public bool StopMoveScreen
	{
		get { return stopMoveScreen; }
		set { stopMoveScreen = value; }
	}

    private static bool smoothMove = false;
    public static bool SmoothMove
    {
        get { return smoothMove; }
        set { smoothMove = value; }
    }
    void Awake()
    {
        instance = this;
    }

    public void ClearStaticReference()
    {
        instance = null;
    }

    void Start()
    {
        myCamera = Camera.mainCamera;
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);

        {
            // Requires a loaded level from 3 to 6 for the row lookup.
            int index = Application.loadedLevel - 3;
            left = sceneBound[index, 0];
            right = sceneBound[index, 1];
            if (Application.loadedLevel == 5)
            {
                // Level 5 divides the orthographic size by 10, other levels by 400.
                moveSensitivityX = myCamera.orthographicSize / 10f;
            }
            else
            {
                moveSensitivityX = myCamera.orthographicSize / DEFAULT_FACTOR;
            }
        }


		velocityTracker = new VelocityTracker();

		targetPos = myCamera.transform.position;

        smoothMove = false;
    }

	private float stopTime = 0.0f;

	private PublicWeaponData weaponData;

	private Vector3 currentSpeed = Vector3.zero;

	public void LateUpdate()
	{
        if (ExecuteEnter.inSGameFace)
        {
            //小游戏进行瞄准屏幕
            return;
        }

		if (ExecuteEnter.inSmallGameMode)
		{
			FirstPersonMoveScreen();
			return;
		}

		//为了跳过好像摄像机的操作
		if (GameVar.UniqueSkillMode)
		{
			return;
		}
		// While movement is stopped, the flag on GlobalCameraManage is cleared every frame. A null
		// check covers scenes that lack that manager.
		if (stopMoveScreen)
		{
			if (GlobalCameraManage.Instance == null)
			{
                //防止其他场景出现错误
				return;
			}
			GlobalCameraManage.Instance.MoveScreen = false;
			return;
		}

		// In first person, only the listed weapon ids rotate the camera; any other weapon leaves
		// it untouched.
		if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
		{
			//枪类武器公共操作方式
			if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Sniper_id 
				|| weaponData.selectWeapon == PublicWeaponData.WeaponID.AK_id
				|| weaponData.selectWeapon == PublicWeaponData.WeaponID.Bow_ID
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.WaterSpear_ID
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.BlackGun_id
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.FireGun_id
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.FireRocketGun_id
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.Extinguisher_ID
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.GreenBlackGun_id
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.Bulldog_id
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.GreenGun_id
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.HandGun_id
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.NailGun_ID
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.Rocket_Bomb_id
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.VintageGuns_ID
				|| weaponData.selectWeapon == PublicWeaponData.WeaponID.Liannu_ID
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.Slingshot_ID
                || weaponData.selectWeapon == PublicWeaponData.WeaponID.LaserGun_id
                )
			{
				FirstPersonMoveScreen();
			}

            return;
		}
	}

	private void FirstPersonMoveScreen()
	{
        if (DetectUIState.inUIState)
        {//解决瞄准界面，感叹号没有闪动
            return;
        }

		if (Input.touchCount > 0)
		{
			// A horizontal drag becomes yaw, and a vertical drag becomes negated pitch. For
			// example, a 240-pixel rightward drag on a 960-wide screen adds 240 × 480 / 960 = 120
			// degrees of yaw before clamping.
			Vector3 deltaScreenPos = Input.GetTouch(0).deltaPosition;
			float x = -deltaScreenPos.y;
			deltaScreenPos.y = deltaScreenPos.x;
			deltaScreenPos.x = x;
			Vector3 endRotate = myCamera.transform.eulerAngles + deltaScreenPos * DEFAULT_WIDTH / Screen.width;
			// eulerAngles come back in 0 to 360. Shifting pitch values from 270 up makes them negative
			// so the clamps work across the wrap, e.g. a pitch of 350 becomes -10. Yaw is wrapped around 180.
			if (endRotate.x >= 270f)
			{
				endRotate.x -= 360f;
			}
			endRotate.y = 180f + Mathf.DeltaAngle(180f, endRotate.y);
			// Pitch stays within -45..25. Yaw stays within 25 degrees of 180, or within 45 in
			// small-game mode.
			endRotate.x = Mathf.Clamp(endRotate.x,-45f,25f);

			if (ExecuteEnter.inSmallGameMode)
			{
				endRotate.y = Mathf.Clamp(endRotate.y, 135f, 225f);
			}
			else
			{
				endRotate.y = Mathf.Clamp(endRotate.y, 155f, 205f);
			}
			myCamera.transform.eulerAngles = endRotate;
		}
	}

	public void SetStopMoveScreen(bool arg)
	{
		stopMoveScreen = arg;
	}
}
