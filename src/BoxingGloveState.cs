/*
 * Boxing-glove state for the weapon state machine, with one lazily built instance per type
 * argument. Enter takes a weapon from PublicWeaponData and puts it at NullWeaponState's hit point.
 * Execute pins the weapon anchor and the glove to the root's z every frame and calls the stand
 * handler every 2 seconds. Exit recycles the glove, and a TO_NULL_WEAPON message switches the
 * owner back to NullWeaponState.
 */
using UnityEngine;

public class BoxingGloveState<entity_type> : State<entity_type> where entity_type : Weapon {
	
	static BoxingGloveState<entity_type> instance ;
	
	PublicSenceData senceData;
	PublicWeaponData weaponData;
	
	Transform boxingGloveTrans;
	
	float timer = 0f;
	float duration = 2f;
	
	BoxingGloveState () {
		senceData = Camera.main.GetComponent<PublicSenceData>();
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
	}
	
	public static BoxingGloveState<entity_type> Instance(){
		if(instance == null){
			instance = new BoxingGloveState<entity_type>();
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(BoxingGloveState<Weapon>.instance);
		}
		return instance;
	}
	
	public override void  ClearStateInstance ()
	{
		// Clearing the field makes the next Instance call build a fresh state with new component
		// lookups.
		BoxingGloveState<entity_type>.instance = null;
	}
	
	public override void Enter (entity_type player)
	{
		base.Enter (player);
		
		boxingGloveTrans = weaponData.GetWeapon();
		boxingGloveTrans.position = NullWeaponState<Weapon>.Hit.point;
	}
	
	public override void Execute (entity_type player)
	{
		base.Execute (player);
		
		Vector3 offset = senceData.weaponPos.position;
		offset.z = senceData.root.position.z;
		senceData.weaponPos.position = offset;
		
		Vector3 offset2 = boxingGloveTrans.position;
		offset2.z = senceData.root.position.z;
		boxingGloveTrans.position = offset2;
		
		// The timer is not reset on Enter, so time left over from an earlier visit to this
		// singleton carries into the next one.
		timer += Time.deltaTime;
		if(timer >= duration){
			HelpStand.instance.StandHandle(1f);
			timer = 0f;
		}
	}
	
	public override void Exit (entity_type player)
	{
		base.Exit (player);
		
		weaponData.RecycleWeapon(boxingGloveTrans);
	}
	
	public override bool OnMessage (entity_type player, ref Telegram message)
	{
		if(message.msg == Message.TO_NULL_WEAPON) player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
		return base.OnMessage (player, ref message);
	}
}
