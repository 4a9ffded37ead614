/*
 * Holds camera helpers used as the Player state machine's global state. Its Enter, Execute and
 * Exit are empty, so the work happens only when other code calls RotateTo, OverScreen or Center.
 * RotateTo turns the camera's yaw toward a target at a capped rate and clamps it to a range that
 * depends on the scene. OverScreen and Center test where a transform falls horizontally on screen.
 * Scene references are cached once, when the single instance is built.
 */
using UnityEngine;

public class GlobalCameraState<entity_type> : State<entity_type>  where entity_type:Player
{
    private float m_rotSpeed = 10;
	private float secondSceneMinAngle = 167.1f;
	private float secondSceneMaxAngle = 192;
	private float forwardPos = 18f;
	private bool isFirst = true;
   
    private Transform player = null;
    private Transform myCamera = null;
    private Vector3 oldEularAngle;
	
    private GameObject myGameObject;
    public GameObject MyGameObject
	{
		get
        {
			return myGameObject;
        }
		set
		{
			myGameObject = value;
		}
	}

	private int currentSceneNum;
    private Transform root;
    public Transform Root {
		get
		{
			return root;
		}
		set
		{
			root = value;
		}
	}
   
    private bool isOver;
	
	private float bound_left;
	private float bound_right;
	
	// Let the camera rotate
	private bool shouldRotate ; 
	public bool ShouldRotate
	{
		get
		{
			return shouldRotate;
		}
		set
		{
			shouldRotate = value;	
		}
	}

	private PublicSenceData senceData;
	
	private GlobalCameraState()
	{
		senceData = Camera.main.GetComponent<PublicSenceData>();
		//找到玩家及摄像机
		player = senceData.player;
		myCamera = senceData.camera;

		oldEularAngle = myCamera.eulerAngles;

		root = senceData.root;

		bound_left = senceData.left_bound;
		bound_right = senceData.right_bound;
		// Creates an empty GameObject in the scene each time the state instance is built;
		// MyGameObject exposes it.
		myGameObject = new GameObject();
	}

	static GlobalCameraState<entity_type> instance = null;
	/// <summary>
	/// Drops the cached transforms and the instance so that the next Instance call rebuilds
	/// everything from the new scene.
	/// </summary>
	public override void ClearStateInstance ()
	{
        player = null;
        myCamera = null;
        root = null;
        myGameObject = null;
        instance = null;
	}
    public override void Enter(entity_type player)
    {
    
    }


	public override void Execute (entity_type player)
	{
	}


	public override void Exit (entity_type player)
	{
	}

	/// <summary>
	/// 相机旋转
	/// </summary>
	private void RotateTo()
	{	
		oldEularAngle = myCamera.eulerAngles;
		
		// LookAt is used only to learn the yaw that faces the target. The eulerAngles assignment
		// below then overwrites it, so the camera turns gradually. When currentSceneNum is neither
		// 2 nor 3, no overwrite happens and the camera keeps facing the target directly.
		myCamera.LookAt(root);
		
		float newY = myCamera.eulerAngles.y;
		
		float rotSpeed = m_rotSpeed * Time.deltaTime;
		
		// MoveTowardsAngle crosses the 0/360 wrap the shorter way and never overshoots. At 10
		// degrees per second and a 0.02 s frame, an old yaw of 180 moving toward 200 becomes
		// 180.2.
		float tarAngle = Mathf.MoveTowardsAngle(oldEularAngle.y,newY,rotSpeed);

        if (currentSceneNum == 2)
        {
            // Outside the 172 to 186 degree band, the camera's z position is pinned to forwardPos
            // (18).
            if (tarAngle >= 186f || tarAngle <= 172f)
            {
                myCamera.position = new Vector3(myCamera.position.x, myCamera.position.y, forwardPos);
            }
            if (tarAngle >= 180 + 18 + 0.6f)
            {
                // The scene 2 range here is 157.6 to 198.6 degrees; the public overload uses 159.8
                // as its lower limit.
                tarAngle = 180 + 18 + 0.6f;
            }
            if (tarAngle <= 180 - 22 - 0.4f)
            {
                tarAngle = 180 - 22 - 0.4f;
            }
            myCamera.eulerAngles = new Vector3(0, tarAngle, 0);
        }
		else if (currentSceneNum == 3)
		{
			if ( tarAngle >= secondSceneMaxAngle )
			{
				tarAngle = secondSceneMaxAngle;
			}
			else if ( tarAngle <= secondSceneMinAngle )
			{
				tarAngle = secondSceneMinAngle;
			}
			// Scene 3 clamps the yaw to 167.1 to 192 degrees and uses fixed pitch and roll values.
			myCamera.eulerAngles = new Vector3(3.128113f,tarAngle,359.9364f);
		}
    }
	public void RotateTo(Transform root)
	{	
		oldEularAngle = myCamera.eulerAngles;

		myCamera.LookAt(root);

		float newY = myCamera.eulerAngles.y;

		float rotSpeed = m_rotSpeed * Time.deltaTime;

		float tarAngle = Mathf.MoveTowardsAngle(oldEularAngle.y,newY,rotSpeed);

		if (currentSceneNum == 2)
		{
			if(tarAngle >= 186f || tarAngle <= 172f)
			{
				myCamera.position = new Vector3(myCamera.position.x,myCamera.position.y,forwardPos);
			}
			if ( tarAngle >= 180 + 18 + 0.6f )
			{
				tarAngle = 180 + 18 + 0.6f;
			}
			if ( tarAngle <= 159.8f )
			{
				tarAngle = 159.8f;
			}
			myCamera.eulerAngles = new Vector3(0,tarAngle,0);
		}
		else if (currentSceneNum == 3)
		{
			if ( tarAngle >= secondSceneMaxAngle )
			{
				tarAngle = secondSceneMaxAngle;
			}
			else if ( tarAngle <= secondSceneMinAngle )
			{
				tarAngle = secondSceneMinAngle;
			}
			myCamera.eulerAngles = new Vector3(3.128113f,tarAngle,359.9364f);
		}
	}
    public bool OverScreen()
    {
        Vector3 speed = Camera.main.WorldToScreenPoint(root.transform.position);
        
        // True when the point lies at or beyond either horizontal edge of the screen.
        if (speed.x >= Screen.width || speed.x <= 0)
        {
            return true;
        }

        if (PlayerWalkState<Player>.Instance().cameraShouldRotateForWalk)
        {
        }

        // Screen.width / 6 is integer division. For a width of 1200 the limits are 200 and 1000,
        // so an x of 1050 returns true.
        if (speed.x >= Screen.width / 6 * 5 || speed.x <= Screen.width / 6)
        {
            return true;
        }

        return false;
    }
	
	public bool OverScreen(Transform bone)
	{
		Vector3 speed = Camera.main.WorldToScreenPoint(bone.transform.position);
		
		if (speed.x >= Screen.width || speed.x <= 0)
		{
			return true;
		}
		
		if (PlayerWalkState<Player>.Instance().cameraShouldRotateForWalk)
		{
		}
		
		if (speed.x >= Screen.width / 6 * 5 || speed.x <= Screen.width / 6)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 玩家是否居中
	/// </summary>
	/// <returns></returns>
	private bool Center()
	{
		// Centered means within width/12 pixels of the middle: on a 1200-pixel screen, x from 500
		// to 700. Only a centered result clears isOver.
		if (Mathf.Abs(Camera.main.WorldToScreenPoint(root.transform.position).x - Screen.width / 2) 
		    > Screen.width / 12)
		{
			return false;
		}
		else
		{
			isOver = false;
			return true;
		}
	}

	public bool Center(Transform bone)
	{
		if (Mathf.Abs(Camera.main.WorldToScreenPoint(bone.transform.position).x - Screen.width / 2) 
		    > Screen.width / 12)
		{
			return false;
		}
		else
		{
			isOver = false;
			return true;
		}
	}
	
	/// <summary>
	/// 单例
	/// </summary>
	public static new GlobalCameraState<entity_type> Instance()
	{ 
		if(instance == null)
		{
			instance = new GlobalCameraState<entity_type>();
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(GlobalCameraState<Player>.instance);
		}

		return instance; 
	}

}
