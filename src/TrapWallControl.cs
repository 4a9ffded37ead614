/*
 * Runs one trap wall: Awake seeds a stack of two stabs, and Attack fires stabs one at a time while
 * at least one of five rays from the wall reaches the player. After 10 seconds active, the wall
 * stores itself back into the trap-wall pool. Stabs leave the stack through GetStab, are tracked
 * in stabList and come back through PushStab, which the stab scripts call through the static
 * Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 陷阱墙功能控制
/// </summary>
public class TrapWallControl : MonoBehaviour,IClearInterface
{
	private int trapCount=1;
	//最大存在时间
	private float duration=10f;
	//设置刺是否为第一个刺
	private bool isFirst = true;
	//四个方向激光探测
	public Transform leftBound, rightBound, topBound, bottomBound;
	
	public Transform stab; //初始刺
	private Transform stabClone; //第二个刺
	
	//存储当前场景中多余的刺的对象池
	private Stack<Transform> stabStack;

	//存储当前场景中还在墙中的刺
	private List<Transform> stabList;
	
	public Stack<Transform> StabStack
	{
		get
		{
			return stabStack;	
		}
	}
	private static TrapWallControl instance;
	//初始化时候存储的stabStack对象的个素
	private int initialSize;
	//使用到的各种变量
	private Vector3 localPosition;
	private Quaternion localRotation;
	private Transform myTransform;
	private float timer;
	private bool startTimer;
	private Transform stabTmp;
	private TrapWallStabControl stabControlTmp;
	private Transform myStab;
	private Transform playerTrans;
	//激活脚本的时间
	private float enableTime;
	//Object Pool Refer
	private PublicSenceData senceData;
	private PublicWeaponData weaponData;
    public Renderer[] renders;	
	private ObjectPool<ObjectPoolTrapWallItem> trapPool;

	public List<Transform> StabList
	{
		get
		{
			return stabList;	
		}
		set
		{
			stabList=value;	
		}
	}
	
	public static TrapWallControl Instance
	{
		get
		{
			return instance;	
		}
	}
	void Awake()
	{
		// instance points to the most recently awakened wall; Start registers it so
		// ClearStaticReference can null it.
		instance = this;
		
		//默认初始刺容量为2个
		initialSize=2;
		//初始化刺栈
		stabStack=new Stack<Transform>(initialSize);
		
		myTransform = transform;
		localPosition = stab.localPosition;
		localRotation = stab.localRotation;
		//克隆初始刺并进行初始化
		stabClone = (Transform)Instantiate(stab);
		stabClone.parent=myTransform;
		stabClone.localPosition=localPosition;
		stabClone.localRotation=localRotation;
		
		// Both stabs start in the stack and also in stabList; Recycle's Contains check keeps them
		// from being pushed twice.
		PushStab(stab);
		stab.gameObject.active=true;
		PushStab(stabClone);
		
		stabList=new List<Transform>();
		stabList.Add(stab);
		stabList.Add(stabClone);
	
	}
	void OnEnable()
	{
		enableTime=Time.time;
	}
	private void Start()
	{
		
		senceData=Camera.main.GetComponent<PublicSenceData>();
		weaponData=Camera.main.GetComponent<PublicWeaponData>();
		playerTrans=senceData.player;
		
		SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
				
	}

	public void ClearStaticReference()
	{
		instance=null;	
	}
	void Update()
	{
		Attack();
		if(startTimer) timer += Time.deltaTime;
		// Time counts from OnEnable, so a wall reused from the pool gets a fresh 10 seconds.
		if((Time.time-enableTime)>duration)
		{
			myTransform.gameObject.SetActiveRecursively(false);
			//初始化并加入对象池中等待重用
			weaponData.TrapWallPool.Store(new ObjectPoolTrapWallItem(myTransform));
			//从透明陷阱列表中移除本身
			weaponData.TransferList.Remove(myTransform);
			
		}

	}
	void Attack()
	{
		if(ExecuteEnter.Instance==null)
		{
			return;
		}
		if(ExecuteEnter.Instance.GetCurrentState() is PlayerStandUpState<Player>)
		{
			return;
		}
		//根据激光寻找到接触物体则不实例化陷阱
		RaycastHit hit;
		int layer=1<<9;
		float distance=500f;
		
		int numError=0;
		Transform[] checkArr={myTransform,leftBound,rightBound,bottomBound,topBound};
		// Each ray runs along its transform's forward on layer 9 up to 500 units and counts an
		// error if it misses or hits something not tagged Player, root or collision; firing is
		// skipped only when all five fail. With just leftBound hitting the player, numError is 4
		// and the wall fires.
		for(int i=0;i<checkArr.Length;i++)
		{
			if(Physics.Raycast(checkArr[i].position,checkArr[i].forward,out hit,distance,layer))
			{
				if(!hit.collider.CompareTag("Player")&&!hit.collider.CompareTag("root")&&!hit.collider.CompareTag("collision"))
				{
					numError++;
					
				}
			}else
			{
				numError++;	
			}
		}
		
		if(numError==5)
		{
			return;	
		}
		
		
		
		if(Vector3.Distance(playerTrans.position,myTransform.position)<=0.5f)
		{
			return;
		}
		
		//处理Stab - Implement Object pool.
		if(isFirst)
		{
			// The first shot launches one stab and, while trapCount lasts, fetches the next one to
			// wait in the wall. Afterwards, once the moving stab stops, a 2-second timer runs,
			// then the waiting stab launches and a new one is fetched.
			stabTmp=GetStab();
			stabList.Add(stabTmp);
		    stabControlTmp=stabTmp.GetComponent<TrapWallStabControl>();
			stabControlTmp.InMove=true;
			isFirst=false;
			if(trapCount>0)
			{
				myStab=GetStab();
				stabList.Add(myStab);
				trapCount--;
			}
		}else
		{
			if(!stabControlTmp.InMove)
			{
				startTimer=true;
				if(timer>=2)
				{
					stabTmp=myStab;
					stabControlTmp=stabTmp.GetComponent<TrapWallStabControl>();
					stabControlTmp.InMove=true;
					myStab=GetStab();
					stabList.Add(myStab);
					timer=0;
					startTimer=false;
					
				}
			}
		}
		
		
	}
	/// <summary>
	/// 插入一个刺到stack后，确认其本地坐标
	/// </summary>
	/// <param name='stab'>
	/// 刺.
	/// </param>
	public void PushStab(Transform stab)
	{
		// Resets the stab under this wall at the original stab's local pose with physics off
		// before hiding it, so GetStab can hand it out without repositioning.
		stab.parent=myTransform;
		stab.localPosition=localPosition;
		stab.localRotation=localRotation;
		stab.rigidbody.isKinematic=true;
		stab.rigidbody.useGravity=false;
		stabStack.Push(stab);
		stab.gameObject.SetActiveRecursively(false);
	}
	public Transform GetStab()
	{
		
		
		Transform tm=null;
		if(stabStack.Count>0)
		{
			tm=stabStack.Pop();
			tm.gameObject.active=true;
			tm.rigidbody.isKinematic=true;
			tm.rigidbody.useGravity=false;
		}else
		{
			// When the stack is empty a fresh stab is cloned from stabPrefab and set up the way
			// PushStab would leave it.
			tm=(Transform)Instantiate(weaponData.stabPrefab);
			tm.parent=myTransform;
			tm.localPosition=localPosition;
			tm.localRotation=localRotation;
			tm.rigidbody.isKinematic=true;
			tm.rigidbody.useGravity=false;
		}
		return tm;
	}
	/// <summary>
	/// 对象池重用机制回收本墙体.
	/// </summary>
	public void Recycle()
	{
		int stabCount=stabList.Count;
		for(int i=0;i<stabCount;i++)
		{
			if(!stabStack.Contains(stabList[i]))
			{
				PushStab(stabList[i]);
			}
		}
		stabList.Clear();
		myTransform.gameObject.active=false;
	}

}
