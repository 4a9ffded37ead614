/*
 * Drag-and-drop button that places weapons in the scene; each drag runs start, move and release in
 * that order. Moving casts a ray from the button's screen point onto layer 13 and drags the player
 * object and camera with it. Release casts a ray again and either places a pooled trap wall, with
 * overlap rejection, a wall cap and position clamps, or drops another weapon from
 * weaponData.trapPool. Failed drops and completed drops both end in UpdatePos, which snaps the
 * button back to its grid slot.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 控制武器点拖放和创建及初始化
/// </summary>
public class MyDragDropItem : UIDragDropItem
{	
	private float maxCount=0.8f;
	private float minCount=0.2f;
	private float rotateTimer=2;
	
	public PublicWeaponData.WeaponID weaponID;
	
	
	private Camera _mainCamera;
	private Camera _UICamera;
	private Vector3 _screenPoint;
	
	private Transform weapon;
	private Transform myTransform;

	//Object pool Reference
	private ObjectPool<ObjectPoolTrapWallItem> trapWallPool;
	private List<Transform> trapWallList;
	
	private int initialSize;
	
	private PublicWeaponData weaponData;
	private PublicSenceData senceData;
	
	public AudioClip clip;
	
	private Vector3 localPos;

	/// <summary>
	/// Scene components are only fetched when the loaded level index is above 2; OnDragDropStart
	/// fills senceData and weaponData lazily if they are still null, but trapWallPool and
	/// trapWallList are only set here.
	/// </summary>
	private void Start()
	{	
		_mainCamera=Camera.mainCamera;
		//初始化资源
		if(Application.loadedLevel>2)
		{
			senceData=_mainCamera.GetComponent<PublicSenceData>();
			weaponData=_mainCamera.GetComponent<PublicWeaponData>();
			trapWallPool=weaponData.TrapWallPool;
			trapWallList=weaponData.TransferList;
		}
		
		myTransform=transform;
		
		clip=Resources.Load("Sound/SetPos",typeof(AudioClip)) as AudioClip;
	}
	/// <summary>
	/// 当拖放开始触发函数，检测是否在拖放状态
	/// </summary>
	protected  override void OnDragDropStart()
	{	
		// When NullWeaponState<Weapon>.inTrapWall is false the method returns before recording
		// localPos and before the base drag start runs.
		if(NullWeaponState<Weapon>.inTrapWall==false)
		{
			return;
		}
		// Saved so UpdatePos can put the button back where the drag began.
		localPos=myTransform.localPosition;
		base.OnDragDropStart();
		_mainCamera=Camera.mainCamera;
		_UICamera=UICamera.currentCamera;
		
		if(senceData==null)
		{
			senceData=_mainCamera.GetComponent<PublicSenceData>();
		}
		
		if(weaponData==null)
		{
			weaponData=_mainCamera.GetComponent<PublicWeaponData>();
		}
	}
	/// <summary>
	/// 当拖放移动时，同步移动透明玩家的位置
	/// </summary>
	/// <param name='delta'>
	/// Delta.
	/// </param>
	protected override void OnDragDropMove(Vector3 delta)
	{
		base.OnDragDropMove(delta);
		
		DetectUIState.inUIState=false;
		// The button's UI-space position becomes a screen point and then a main-camera ray, so the
		// player object lands where the button appears over the world; only layer 13 within 100
		// units is tested.
		_screenPoint = _UICamera.WorldToScreenPoint(transform.position);
		senceData.weaponPos.gameObject.active=true;
		//以激光的方式使UI的位置与摄像机垂直到达玩家z轴处
		int layerMask=1<<13;
		float distance=100;
		RaycastHit hit;
		Ray ray=_mainCamera.ScreenPointToRay(_screenPoint);
		
		if(Physics.Raycast(_mainCamera.ScreenPointToRay(_screenPoint),out hit,distance,layerMask))
		{
			GlobalCameraManage.Instance.MoveScreen=true;
			GlobalCameraManage.Instance.ShouldMoveHorizontal=true;
			GlobalCameraState<Player>.Instance().MyGameObject.transform.position=hit.point;
			GlobalCameraManage.Instance.SetCameraMovePos(GlobalCameraState<Player>.Instance().MyGameObject.transform.position);
		}
		
	}
	/// <summary>
	/// 当拖放释放时，判断按钮是否放置到可放置武器位置，如果是那就创建武器
	/// </summary>
	/// <param name='surface'>
	/// Surface.
	/// </param>
	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);		
		
		// A null surface skips placement entirely and only snaps the button back.
		if(null != surface)
		{
			// Trap walls may land on layers 15 or 17 up to 1000 units away; other weapons switch
			// to layer 11 below.
			int layerMask=1<<17;
			layerMask|=1<<15;
			float distance=1000;
			_screenPoint=_UICamera.WorldToScreenPoint(transform.position);
			RaycastHit hit;
			
			if(weaponData.selectWeapon==PublicWeaponData.WeaponID.TrapWall_id)
			{
				// A miss cancels the drop: the placement marker is hidden, camera following stops
				// and the button returns to its slot.
				if(!Physics.Raycast(_mainCamera.ScreenPointToRay(_screenPoint),out hit,distance,layerMask))
				{
					senceData.weaponPos.gameObject.active=false;
					GlobalCameraManage.Instance.MoveScreen=false;
					GlobalCameraManage.Instance.ShouldMoveHorizontal=false;
					UpdatePos();
					return;
				}else
				{
					
					//检测该位置是否已存在陷阱墙，如果存在则不放置
					float dx=1.17144f;
					float dy=1.167906f;
					// Rejects a drop overlapping an existing wall: within 0.05 in z and closer
					// than about 1.17 in both x and y. For a wall at (0,1,0) and a hit at
					// (0.5,1.5,0.02), the offsets are -0.02, -0.5 and -0.5, all inside, so nothing
					// is placed.
					for(int i=0;i<trapWallList.Count;i++)
					{
						if(trapWallList[i].position.z-hit.point.z<0.05f)
						{
							if(trapWallList[i].position.z-hit.point.z>-0.05f)
							{
								float dx2=trapWallList[i].position.x-hit.point.x;
								float dy2=trapWallList[i].position.y-hit.point.y;
								if(dx2<dx&&dx2>dx*-1)
								{
									if(dy2<dy&&dy2>dy*-1)
									{
										senceData.weaponPos.gameObject.active=false;
										GlobalCameraManage.Instance.MoveScreen=false;
										GlobalCameraManage.Instance.ShouldMoveHorizontal=false;
										UpdatePos();
										return;	
									}
								}
							}
						}
					}
					//若此时已存在的陷阱数量已经超标，重用之前的陷阱墙
					if(ObjectPoolTrapWallItem.TrapWallNum==ObjectPoolTrapWallItem.TrapWallMaxNum)
					{
						// At the cap (4 by default) the oldest wall, index 0, goes back to the
						// pool; that wrapping constructor decrements TrapWallNum, so the next
						// check finds a free slot.
						trapWallPool.Store(new ObjectPoolTrapWallItem(trapWallList[0]));
						trapWallList.RemoveAt(0);
					}
					//若还未创建足够数量的陷阱墙，则创建陷阱墙
					if(ObjectPoolTrapWallItem.TrapWallNum<ObjectPoolTrapWallItem.TrapWallMaxNum)
					{
						weapon= trapWallPool.New().TrapWall;
						weapon.gameObject.SetActiveRecursively(true);
						trapWallList.Add(weapon);
						ObjectPoolTrapWallItem.TrapWallNum++;
					}
					
					Vector3 tmp=hit.point;
					
					//天花板限制
					if(hit.collider.CompareTag("WeaponTrap")||hit.collider.CompareTag("environment"))
					{
						// Hits tagged WeaponTrap or environment keep the wall's height between 0.6
						// and 3.2; a hit at y 4.0 becomes 3.2.
						if(tmp.y>3.2f)
						{
							tmp.y=3.2f;
						}else if(tmp.y<0.6f)
						{
							tmp.y=0.6f;
						}
					}
					//地板限制
					if(hit.collider.name.Equals("WeaponTrapWallPos"))
					{
						
						// Hits on the WeaponTrapWallPos collider clamp x to -5.8..3.9; every other
						// collider clamps z to -6.7..3.3 instead.
						if(tmp.x>3.9f)
						{
							tmp.x=3.9f;
						}else if(tmp.x<-5.8f)
						{
							tmp.x=-5.8f;	
						}
					}else
					{
						
						if(tmp.z<-6.7f)
						{
							tmp.z=-6.7f;
						}else if(tmp.z>3.3f)
						{
							tmp.z=3.3f;	
						}
					}
					weapon.position=tmp;
					//根据不同位置不同的障碍物，旋转陷阱墙
					if(hit.collider.name.Contains("Chair")||hit.collider.name.Contains("Desk")||hit.collider.name.Contains("Computer")||hit.collider.name.Contains("sofe"))
					{
						// The wall takes the collider's yaw when it lies between 0 and 90 or 270
						// and 360 degrees, otherwise eulerAngles becomes Vector3.forward, (0,0,1).
						// A desk at yaw 45 gives the wall yaw 45; at 180 the wall ends at (0,0,1).
						Vector3 tmpE=hit.collider.transform.eulerAngles;
						if((tmpE.y>0&&tmpE.y<90)||(tmpE.y>270&&tmpE.y<360)||(tmpE.y>-90&&tmpE.y<0))
						{
							weapon.eulerAngles=new Vector3(weapon.eulerAngles.x, tmpE.y, weapon.eulerAngles.z);
						}else
						{
							weapon.eulerAngles=Vector3.forward;
						}
					}else
					{
						Vector3 tmpE=hit.collider.transform.eulerAngles;
						if((tmpE.y>0&&tmpE.y<90)||(tmpE.y>270&&tmpE.y<360)||(tmpE.y>-90&&tmpE.y<0))
						{
							weapon.eulerAngles=new Vector3(weapon.eulerAngles.x, tmpE.y, weapon.eulerAngles.z);
						}else
						{
							weapon.eulerAngles=Vector3.forward;
						}
					}
					
					if(hit.collider.name.Equals("sofa"))
					{
						Vector3 tmpE=hit.collider.transform.eulerAngles;
						if((tmpE.y>0&&tmpE.y<90)||(tmpE.y>270&&tmpE.y<360)||(tmpE.y>-90&&tmpE.y<0))
						{
							weapon.eulerAngles=new Vector3(weapon.eulerAngles.x, tmpE.y, weapon.eulerAngles.z);
						}else
						{
							weapon.eulerAngles=Vector3.forward;
						}
					}
					
					// Clears any roll, including the 1 degree left by the Vector3.forward
					// fallback.
					weapon.eulerAngles=new Vector3(weapon.eulerAngles.x, weapon.eulerAngles.y, 0);
					SoundManage.Instance.PlayOneShot(clip);
					senceData.guideMagScp.SetGuide(WeaponOperateMode.Commond,weaponData.selectWeapon);
					senceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person,weaponData.selectWeapon);
				}
				
			}else 	//其余武器不需要检测放置位置了
			{
				layerMask=1<<11;
				if(!Physics.Raycast(_mainCamera.ScreenPointToRay(_screenPoint),out hit,distance,layerMask))
				{
					senceData.weaponPos.gameObject.active=false;
					GlobalCameraManage.Instance.MoveScreen=false;
					GlobalCameraManage.Instance.ShouldMoveHorizontal=false;
					UpdatePos();
					return;
				}else
				{
					// Non-wall weapons come from trapPool by selectWeapon and sit at the hit point
					// with no overlap or range checks.
					weapon=weaponData.trapPool.GetTrap(weaponData.selectWeapon);
					weapon.position=hit.point;
					senceData.guideMagScp.SetGuide(WeaponOperateMode.Commond,weaponData.selectWeapon);
					senceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person,weaponData.selectWeapon);
					SoundManage.Instance.PlayOneShot(clip);
				}
			}
			// Reached only after a successful placement; hides the marker and stops the camera
			// following the drag.
			senceData.weaponPos.gameObject.active=false;
			GlobalCameraManage.Instance.MoveScreen=false;
			GlobalCameraManage.Instance.ShouldMoveHorizontal=false;
		}
		UpdatePos();
	}
	private void UpdatePos()
	{
		// mGrid is the inherited grid reference; with no grid the button stays where it was
		// dropped.
		if(mGrid != null)
        {
			myTransform.localPosition=localPos;
			mGrid.repositionNow = true;
        }
	}
	private Transform GetTrapWall()
	{
		Transform tmp=null;

		return tmp;
	}
	private void MyActive(Transform tmpTransform)
	{
		tmpTransform.gameObject.active=true;
		// Activates the transform and its direct children only; deeper descendants keep their
		// state.
		for(int i=0;i<tmpTransform.childCount;i++)
		{
			tmpTransform.GetChild(i).gameObject.active=true;
		}
	}
}
