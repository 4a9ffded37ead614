/*
 * Decides when a knocked-down player may stand up again. StandHandle starts the PlayerStandUp
 * coroutine, which every 0.2 s casts a ray down from the ragdoll root and counts consecutive
 * samples with the root close to the ground. After countNum such samples it dispatches the
 * stand-up messages. On level 5, a car found beside the player or GameVar.CarHit restarts the
 * count. RootIsStatic separately reports whether the root has stayed still for two seconds of
 * calls, and the static instance is cleared by the scene switcher.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelpStand : MonoBehaviour, IClearInterface { 
    public static HelpStand instance;
	private int countNum = 7;
    private bool shouldStand = false;
    private bool inGround = true; //默认表示在地面
	private float m_timer = 2;

	
	private bool isEstimateStatic;
	private Transform playerRoot;       //  拖拽的原始刚体

    private float eyeZ = 0.3f;          // 射线检测左右障碍物上下空间
    private float eyeY = 0.5f;          // 射线检测上下障碍物之间的空间
    public Transform player;            //玩家
	private float delayTimer = 0.0f;
    private bool stopEstimateStatic = false;
	private PublicSenceData senceData;

	private float shouldStandTime = 0;

	void Awake()
	{
        // Set in Awake so other objects can use HelpStand.instance from their Start.
        instance = this;
	}

	void Start () {
	    senceData = Camera.main.GetComponent<PublicSenceData>();
		playerRoot = senceData.root;
		if (shouldStand && Input.GetMouseButtonDown(0))
        {
			StopCoroutine("PlayerStandUp");
			inGround = true;
			shouldStandTime = 0f;
        }
		//注册单例
		SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
        player = senceData.player;
        // Initial sample; RootIsStatic refreshes this from the live root position.
        rootPos = senceData.root.position;
	}

	public void ClearStaticReference()
	{
        instance = null;
	}
	/// <summary>
	/// 玩家站立状态禁止站立
	/// </summary>
	/// <param name="time"></param>
	/// <param name="behaviour"></param>
	public void StandHandle(float time = 1, MonoBehaviour behaviour = null,int durCount = 0)
	{
        // Calls from weapons are ignored while the current state is StandState, so a standing
        // player is not pushed into the ground check.
        if (behaviour is RegisterWeapon)
        {
            if (ExecuteEnter.Instance.GetCurrentState() is StandState<Player>)
            {
                return;
            }
        }
		// The coroutine is started by name so that this call can stop a run already in progress
		// before restarting it with a fresh count.
		StopCoroutine("PlayerStandUp");
		inGround = false;
		shouldStandTime = 0f;

		shouldStand = true;
		
		isEstimateStatic = true;
		
		StartCoroutine("PlayerStandUp");
		
		m_timer = 3;
		count = 0;
		
		// A durCount of 0 means the default of 8 samples, about 1.6 s of 0.2 s checks while
		// grounded.
		if(durCount == 0)
		{
			countNum = 8;
		}
		else
		{
			countNum = durCount;
		}
	}
	
	private int count = 0;
	private float timer = 0.0f;

	private Vector3 rootPos;
	private IEnumerator PlayerStandUp()
    {
		count = 0;
	    while (!inGround)
        {
			yield return new WaitForSeconds( 0.2f );
			if(ExecuteEnter.IsStopRun)
			{
				break;
			}
            Vector3 pos = playerRoot.position;
            pos.y += 0.3f;
            RaycastHit hit;
			// The mask 1 << 11 | 1 << 15 hits layers 11 and 15 only. The ray starts 0.3 above the
			// root, so a root resting on the surface still hits it.
			if (Physics.Raycast(pos, -Vector3.up, out hit, 100, 1 << 11 | 1<<15))
            {
                float dist = playerRoot.position.y - hit.point.y;
                // Any sample with the root more than 0.8 above the hit resets the count, so the
                // samples must be consecutive; a miss leaves the count unchanged.
                if (dist <= 0.8f)
                {
                    count++;
					if (count >= countNum)
					{
						if(Application.loadedLevel == 5)
						{
							// On level 5, a nearby car or a recorded car hit resets the count and
							// sets the threshold back to 8, and the coroutine keeps waiting.
							if(CarArrive() || GameVar.CarHit == true)
							{
								count = 0;
								countNum = 8;
								continue;
							}
						}
						// The messages are skipped only when endless mode and a win are both set;
						// the loop ends either way.
						if(!GameVar.inEndlessMode || !GameVar.gameWin)
                        {
							DispatchMessage.Instance().MessageDispatch(0, 0, Message.DRAG_TO_STANDUP, 0, null);
							DispatchMessage.Instance().MessageDispatch(0, 0, Message.Attack_To_StandUp, 0, null);
                        }
						
                        inGround = true;
						delayTimer = 0;
                        isEstimateStatic = false;
						count = 0;
						GameVar.CarHit = false;
					}
                }
                else
                { 
                    count = 0;
                }
            }
        }
    }

    private void Stand()
    {
		DispatchMessage.Instance().MessageDispatch(0, 0, Message.STAND_TO_STANDUP, 0, null);
		isEstimateStatic = false;
    }

    
    //射线检测障碍物
	private bool CarArrive()
    {
        // Casts rays 10 units left and right on layer 22 from five origins: the root itself, the
        // root offset by ±eyeZ along z, and the root offset by ±eyeY along y. The first hit
        // returns true.
        int layMask = 1 << 22;
        float distance = 10;
        Vector3 playerPos = playerRoot.position;
        Vector3 rayPos = playerPos;
        RaycastHit hit1, hit2;
        if (Physics.Raycast(rayPos, Vector3.right, out hit1, distance, layMask) || Physics.Raycast(rayPos, Vector3.left, out hit2, distance, layMask))
        {
            return true;
        }
        rayPos = playerPos;
        rayPos.z = playerPos.z + eyeZ;
        if (Physics.Raycast(rayPos, Vector3.right, out hit1, distance, layMask) || Physics.Raycast(rayPos, Vector3.left, out hit2, distance, layMask))
        {
            return true;
        }
        rayPos = playerPos;
        rayPos.z = playerPos.z - eyeZ;
		if (Physics.Raycast(rayPos, Vector3.right, distance, layMask) || Physics.Raycast(rayPos, Vector3.left, distance, layMask))
        {
            return true;
        }
        rayPos = playerPos;
        rayPos.y = playerPos.y + eyeY;
		if (Physics.Raycast(rayPos, Vector3.right, distance, layMask) || Physics.Raycast(rayPos, Vector3.left, distance, layMask))
        {
            return true;
        }
        rayPos = playerPos;
        rayPos.y = playerPos.y - eyeY;
		if (Physics.Raycast(rayPos, Vector3.right, distance, layMask) || Physics.Raycast(rayPos, Vector3.left, distance, layMask))
        {
            return true;
        }
        return false;
    }
    //检测是否有刚体碎片仍在运动
    private bool BossIsStatic(Transform bone)
    {
        bool isBodyStatic = true;
        Stack<Transform> childStack = new Stack<Transform>();
        Transform trans = bone;
        childStack.Push(trans);
        // Walks the hierarchy with an explicit stack and returns false at the first child
        // rigidbody moving faster than 0.2.
        while (trans.childCount > 0 && childStack.Count > 0)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                if (trans.GetChild(i).rigidbody)
                {
                    if (trans.GetChild(i).rigidbody.velocity.magnitude > 0.2f)
                    {
                        return false;
                    }
                }

                if (trans.GetChild(i).childCount > 0)
                {
                    childStack.Push(trans.GetChild(i));
                }
            }
            trans = childStack.Pop();
        }
        return isBodyStatic;
    }

    public bool RootIsStatic()
    {
        rootPos = playerRoot.position;
        // A root at or above 0.8 in world y counts as not static.
        if (rootPos.y >= 0.8f)
        {
            return false;
        }
        float xDis = rootPos.x - posIP.x;
        float zDis = rootPos.z - posIP.z;

        // Only movement along z is compared. Drift under 0.2 from the last anchor adds the frame
        // time, while a larger move re-anchors and resets the timer. Called once per frame at 60
        // fps, a still root reports true after about 120 calls.
        if (Mathf.Abs(zDis) < 0.2f)
        {
            timer += Time.deltaTime;
        }
        else
        {
            posIP = rootPos;
            timer = 0;
        }
        if (timer >= staticTimer)
        {
            return true;
        }
        return false;
    }
    private Vector3 posIP = Vector3.zero;//上一次位置
    private float staticTimer = 2f;

}
