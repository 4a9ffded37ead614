/*
 * Singleton weapon state for wind: Enter takes a weapon from weaponData.GetWeapon and parks it at
 * (1000,1000,0). Each click not over UI other than DragDropSurface sets its Wind inWeaponState and
 * a timer of 40, and Exit clears inWeaponState.
 */
using UnityEngine;

public class WeaponWindState<entity_type> :State<entity_type> where entity_type:Weapon
{
	private static WeaponWindState<entity_type> instance;
	private PublicWeaponData weaponData;
	private Transform wind;
	private PublicSenceData senceData;
	private WeaponWindState()
	{
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		senceData = Camera.main.GetComponent<PublicSenceData>();
	}
	public override void Enter (entity_type player)
	{
		base.Enter (player);
		wind  = weaponData.GetWeapon();
		Debug.Log((wind == null) + " : " + Time.time);
		wind.position=new Vector3(1000, 1000, 0);
	}
	public override void Execute (entity_type player)
	{
		// Clicks count when nothing is hovered or only DragDropSurface is.
		if(UICamera.hoveredObject!=null&&UICamera.hoveredObject.name!="DragDropSurface")
		{
			return;	
		}
		if(Input.GetMouseButtonDown(0))
		{
			senceData.guideMagScp.SetGuide(WeaponOperateMode.Commond, weaponData.selectWeapon);
	        senceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person, weaponData.selectWeapon);
			Debug.Log((wind == null));
			wind.GetComponent<Wind>().inWeaponState = true;
			wind.GetComponent<Wind>().timer = 40f;
		}		
		
		base.Execute (player);
	}
	public override void Exit (entity_type player)
	{
		base.Exit (player);
		wind.GetComponent<Wind>().inWeaponState = false;
	}
	public override bool OnMessage (entity_type player, ref Telegram message)
	{
		if(message.msg == Message.TO_NULL_WEAPON)
		{
			player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
			// Returning true marks TO_NULL_WEAPON handled, so the base handling is skipped.
			return true;
		}
		return base.OnMessage (player, ref message);
	}
	public  static WeaponWindState<entity_type> Instance()
	{
		// As in the thunder state, returns null while ExecuteEnter.IsStopRun is set and otherwise
		// creates and registers one instance.
		if(ExecuteEnter.IsStopRun)
		{
			return null;
		}
		if(instance==null)
		{
			instance=new WeaponWindState<entity_type>();
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(WeaponWindState<Weapon>.instance);
		}
		return instance;	
	}
	public override void ClearStateInstance()
	{
		instance=null;	
	}
}
