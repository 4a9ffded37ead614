/*
 * Singleton weapon state for thunder clouds: Enter saves the PlayerSmothAtkState duration and sets
 * it to 1.4, and Execute keeps the cloud parent over the player and places up to two clouds on
 * clicks. Exit hides the clouds, stops the long sound and restores the saved duration. Cloud
 * objects are created once and reused across entries.
 */
using UnityEngine;
/// <summary>
/// 雷云状态控制
/// </summary>
public class WeaponThunderState<entity_type> : State<entity_type> where entity_type:Weapon
{
	private static WeaponThunderState<entity_type> instance = null;
	public  static int thunderCount;
	
	PublicWeaponData weaponData;
	
	GameObject[] thunders;
	private PublicSenceData senceData;
	
	public static bool inThunderState;
	
	public GameObject thunderParent;
	
	private float preDur;
	private WeaponThunderState()
	{
		weaponData=Camera.main.GetComponent<PublicWeaponData>();
		thunders=new GameObject[2];
		senceData=Camera.main.GetComponent<PublicSenceData>();
		GameObject loadTmp=Resources.Load("WeaponPrefab/ThunderParent",typeof(GameObject)) as GameObject;
		// The ThunderParent prefab is instantiated once per instance and afterwards only toggled
		// active.
		thunderParent=MonoBehaviour.Instantiate(loadTmp.gameObject) as GameObject;
		
	}
	public override void ClearStateInstance()
	{
		instance=null;
	}
	public override void Enter(entity_type player)
	{
		thunderCount=0;
		inThunderState=true;
		thunderParent.active=true;
		preDur=PlayerSmothAtkState<Player>.duration;
		PlayerSmothAtkState<Player>.duration=1.4f;
	}
	public override void Execute(entity_type player)
	{
		//更新位置到与玩家一致
		Vector3 tmpPos=thunderParent.transform.position;
		tmpPos.x=senceData.root.position.x;
		tmpPos.z=senceData.root.position.z;
		thunderParent.transform.position=tmpPos;
		// The parent follows the player even while UI is in use; only clicks are ignored.
		if(DetectUIState.inUIState)
		{
			return;
		}
		//当按下鼠标时，显示雷云
		if(Input.GetMouseButtonDown(0))
		{
			senceData.guideMagScp.SetGuide(WeaponOperateMode.Commond, weaponData.selectWeapon);
			senceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person, weaponData.selectWeapon);

			Vector3 pos=Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The click point takes the player's z and, below, the cloud's own y, so clicks only
			// choose horizontal placement.
			pos.z=senceData.root.position.z;
			//显示雷云
			if(thunderCount<2)
			{
				// Slots fill in order, slot 0 on the first click and slot 1 on the second; later
				// clicks do nothing until Enter resets thunderCount.
				if(thunders[thunderCount]!=null)
				{
					thunders[thunderCount].SetActiveRecursively(true);	
				}else
				{
					thunders[thunderCount]=MonoBehaviour.Instantiate(weaponData.thunderPre) as GameObject;
					thunders[thunderCount].transform.parent=thunderParent.transform;
				}
				pos.y=thunders[thunderCount].transform.position.y;
				thunders[thunderCount].transform.position=pos;
				thunderCount++;
			}
			
			
		}
		// Duration tracks the cloud count: 1.4 for one cloud, 1.8 for two.
		if(thunderCount==1)
		{
			PlayerSmothAtkState<Player>.duration=1.4f;
		}else if(thunderCount==2)
		{
			PlayerSmothAtkState<Player>.duration=1.8f;	
		}
		
	}
	public override void Exit(entity_type player)
	{
		//回收(实现重用)雷云预设
		for(int i=0;i<thunders.Length;i++)
		{
			if(thunders[i]!=null)
			{
				thunders[i].SetActiveRecursively(false);	
			}
		}
		SoundManage.Instance.StopLongClip();
		thunderParent.active=false;
		inThunderState=false;
		PlayerSmothAtkState<Player>.duration=preDur;
	}
	public override bool OnMessage(entity_type player, ref Telegram message)
	{
		if(message.msg == Message.TO_NULL_WEAPON)
		{
			player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());	
		}
		return base.OnMessage(player,ref message);
	}
	public  static WeaponThunderState<entity_type> Instance()
	{
		// Returns null while ExecuteEnter.IsStopRun is set; otherwise creates the instance once
		// and registers it for clearing.
		if(ExecuteEnter.IsStopRun)
		{
			return null;
		}
		if(instance==null)
		{
			instance=new WeaponThunderState<entity_type>();
			
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(WeaponThunderState<Weapon>.instance);
		}
		return instance;	
	}
	
}
