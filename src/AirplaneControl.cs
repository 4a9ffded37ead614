/*
 * Runs a scripted air strike along a fixed path of waypoints. Setting StartAttack stores the
 * static flag and raises startAttackEvent. Attack, subscribed in Start, then turns on isAttack,
 * shows the plane model and, if the flag is true, moves the AirPlanePos anchor over the
 * remote-control circle. Update then flies the plane through seven waypoints under that anchor. It
 * drops one of three pooled bombs near the left, centre and right drop points, in that order. At
 * the last waypoint it resets and hides the model. OnEnable and OnDisable move the control script
 * between the camera's UFOPos and this plane, depending on the Weapon state flags.
 */
using UnityEngine;

public class AirplaneControl : MonoBehaviour {
	
	public delegate void StartAttackHandle();
	
	//航空器攻击事件
	public static event StartAttackHandle startAttackEvent;
	public static bool StartAttack
	{
		get
		{
			return startAttack;
		}
		
		// Setting false still raises the event, so Attack runs but skips its repositioning block.
		set
		{
			startAttack = value;
			startAttackEvent();
		}
	}
	
	private Transform myTrans;						//本物体Transform
	public Transform forwardFly;
	public Transform airplane;
	private Transform[] targetArr;					//目标数组
	public Transform controlScript;					//控制脚本
	
	private Transform airplanePos;
	private Transform ufoControlPos;
	
	public Transform airplaneTrans;					//航空器
	
	public Transform planeBombPre;					//炸弹
	private int bombCount;							//投掷炸弹次数
	private Transform firstThrowPos;				//第一次投掷点
	private Transform secondThrowPos;				//第二次投掷点
	
	private GameObject[] bombArr;					//炸弹数组
	
	private PublicSenceData senceData;				
	
	public AudioClip clip;							//空军攻击时声音
	public AudioClip dropClip;						//投雷时声音
	
	private Transform airPlaneTrans;				//使用的那个航空器飞机模型
	
	public Renderer[] renders;						//所有飞机的渲染组件
	
	private static bool startAttack = false;		//是否开始攻击
	private bool isAttack;							//是否攻击
	private float rotateSpeed = 1000f;				//旋转速度
	private float flySpeed = 20f;					//飞机的移动速度
	private float rotateSpeedFly = 120f;			//飞机移动时的旋转速度
	/// <summary>
	/// Index of the waypoint being flown to. It starts at 1 because waypoint 0 is the spawn point
	/// where the plane is already placed.
	/// </summary>
	private int step = 1;							//记录飞机移动到的目标点
	private bool isFirst = true;					//是否是第一次开始游戏
	/// <summary>
	/// Distance within which a drop point counts as reached, much tighter than the 1-unit waypoint
	/// test below.
	/// </summary>
	private float maxDis = 0.2f;					//飞机飞到投雷点时允许投雷的误差
	
	private Vector3 currentVel = Vector3.zero;		//SmoothDamp()函数当前速度
	private float timer = 0.5f;
	
	void Awake()
	{
		myTrans = transform;
		
		// Three bombs are made once, one per drop point, and reused on each attack by reactivating
		// them.
		bombArr = new GameObject[3];
		for (int i = 0; i < bombArr.Length; i++) {
			bombArr[i] = Instantiate(planeBombPre.gameObject) as GameObject;
			NGUITools.SetActive(bombArr[i], false);
		}
		
		airPlaneTrans = myTrans.FindChild("feiji");
	}

	void OnEnable()
	{
		// OnEnable runs before Start on first enable, when targetArr is not yet built. The isFirst
		// check keeps that first pass from indexing it.
		if (AutoState<Weapon>.enterState)
		{
			
			if (!isFirst)
			{
				NGUITools.SetActive(controlScript.gameObject, true);
				myTrans.position = targetArr[0].position;
			}
			
			ufoControlPos = Camera.main.transform.FindChild("UFOPos");
			// Parents the control script to the camera's UFOPos so it moves with the view.
			controlScript.parent = ufoControlPos;
			controlScript.localPosition = Vector3.zero;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		airplanePos = GameObject.Find("AirPlanePos").transform;
		startAttackEvent += Attack;
		
		// Waypoints in flight order: start, after start, left, target centre, right, before end,
		// end.
		targetArr = new Transform[7];									//目标
		targetArr[0] = GameObject.Find("AirPlanePos/Original").transform;						//飞机开始点
		targetArr[1] = GameObject.Find("AirPlanePos/OriginalMiddle").transform;				//飞机开始之后用的点
		targetArr[2] = GameObject.Find("AirPlanePos/TargetL").transform;					//左边飞行点
		targetArr[3] = GameObject.Find("AirPlanePos/Target").transform;						//飞在目标中心点
		targetArr[4] = GameObject.Find("AirPlanePos/TargetR").transform;					//右边飞行点
		targetArr[5] = GameObject.Find("AirPlanePos/EndMiddle").transform;					//飞机结束之前用的点
		targetArr[6] = GameObject.Find("AirPlanePos/End").transform;							//结束时飞机飞到的点
				
		myTrans.position = targetArr[0].position;														//飞机初始位置
	
		firstThrowPos = GameObject.Find("AirPlanePos/Target/Left").transform;					//投弹点
		secondThrowPos = GameObject.Find("AirPlanePos/Target/Right").transform;				//投弹点
		
		senceData = Camera.main.GetComponent<PublicSenceData>();
		
		// On the first start the model stays hidden until an attack shows it.
		if (isFirst)
		{
			this.isFirst = false;
			airPlaneTrans.gameObject.SetActiveRecursively(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		//旋转动画
		forwardFly.RotateAroundLocal(Vector3.forward, rotateSpeed * Time.deltaTime);
		
		if (isAttack)
		{
			//空军攻击时声音
			SoundManage.Instance.PlaySingle(clip);
			
			// Moves toward the current waypoint before the drop and arrival checks use the new
			// position.
			Move(targetArr[step]);				//飞向目标
			
			if (step < targetArr.Length)
			{
				//如果飞机飞到投弹点附近了
				if (step > 1 && step < 5)
				{
					//攻击点左边投弹区域
					if (Vector3.Distance(firstThrowPos.position, myTrans.position) < maxDis)
					{
						//投弹时间
						if (bombCount == 0)
						{
							NGUITools.SetActive(bombArr[bombCount], true);
							// Zeroing velocity keeps a reused bomb from carrying its previous fall
							// speed.
							bombArr[bombCount].rigidbody.velocity = Vector3.zero;
							bombArr[bombCount].transform.position = myTrans.position;
							//炸弹掉落时声音
							SoundManage.Instance.PlayOneShot(dropClip);
							bombCount ++;
						}
					}
					//攻击点上投弹区域
					else if (Vector3.Distance(targetArr[3].position, myTrans.position) < maxDis)
					{
						if (bombCount == 1)
						{
							NGUITools.SetActive(bombArr[bombCount], true);
							bombArr[bombCount].rigidbody.velocity = Vector3.zero;
							bombArr[bombCount].transform.position = myTrans.position;
							bombCount ++;
						}
					}
					//攻击点右边投弹区域
					else if (Vector3.Distance(secondThrowPos.position, myTrans.position) < maxDis)
					{
						if (bombCount == 2)
						{
							NGUITools.SetActive(bombArr[bombCount], true);
							bombArr[bombCount].rigidbody.velocity = Vector3.zero;
							bombArr[bombCount].transform.position = myTrans.position;
							bombCount ++;
						}
					}
				}
				
				//判断飞机到达目标点
				if (Vector3.Distance(myTrans.position, targetArr[step].position) < 1f)
				{
					//到达最后一个目标点，攻击结束
					if (step == targetArr.Length - 1)
					{
						startAttack = false;
						isAttack = false;
						step = 1;
						airPlaneTrans.gameObject.SetActiveRecursively(false);
					}
					else
					{
						step ++;
					}
				}
				
				//将控制圈移到根物体所在位置
				if (step == 6)
				{
					Vector3 rootPos = senceData.root.position;
					rootPos.y = controlScript.GetComponent<RemoteControl>().circle.transform.position.y;
					controlScript.GetComponent<RemoteControl>().circle.transform.position = rootPos;
				}
			}
		}
		else
		{
			// When no attack is running, the model is hidden every frame.
			airPlaneTrans.gameObject.SetActiveRecursively(false);
		}
	}
	
	//当场景退出的时候清除对应的事件
	public static void Clear()
	{
		startAttackEvent = null;
	}

	//开始攻击
	private void Attack()
	{
		isAttack = true;
		airPlaneTrans.gameObject.SetActiveRecursively(true);
		
		// The waypoints are children of AirPlanePos, so moving the anchor shifts the whole flight
		// path over the circle.
		if (startAttack)
		{
			//修改飞机生成的位置
			Vector3 pos = controlScript.GetComponent<RemoteControl>().circle.transform.position;
			
			// Keeps the anchor's height and takes only the circle's x and z.
			pos.y = airplanePos.position.y;
			
			airplanePos.position = pos;
			
			// Reads targetArr[0] after the anchor has moved, so the plane starts from the shifted
			// spawn point.
			myTrans.position = targetArr[0].position;
			
			bombCount = 0;
		}
	}
	
	//飞机移动
	private void Move(Transform target)
	{
		//飞机移动
		myTrans.position = Vector3.MoveTowards(myTrans.position, target.position, flySpeed * Time.deltaTime);
		
		//飞机移动时的旋转动作
		LookAtTarget(myTrans, target);
		LookAtTarget(airplane, target);
	}
	
	//绕y轴逐渐转向目标
	private void LookAtTarget(Transform player, Transform target)
	{
		// Reads the yaw toward the target with a temporary LookAt, then restores the saved angles
		// so only y changes.
		Vector3 current = myTrans.eulerAngles;
		myTrans.LookAt(target);
		Vector3 forward = myTrans.eulerAngles;
		
		myTrans.eulerAngles = current;
		
		// MoveTowardsAngle follows the shortest way round. From 350 to 10 it turns 20 degrees
		// through 0, at most 120 degrees per second.
		current.y = Mathf.MoveTowardsAngle(myTrans.eulerAngles.y, forward.y, rotateSpeedFly * Time.deltaTime);
		myTrans.eulerAngles = current;
	}
	
	void OnDisable()
	{
		//退出攻击的时候
		if (AutoState<Weapon>.exitState)
		{
			startAttack = false;
			isAttack = false;
			step = 1;
			controlScript.parent = myTrans;
			bombCount = 0;
			
			controlScript.gameObject.SetActiveRecursively(false);
		}
	}
}
