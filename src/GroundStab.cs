/*
 * Handles a ground stab hitting the player side. It reacts on contact with a PlayerExtra-tagged
 * body that is standing, walking or standing up, or with objects tagged root or collision. It then
 * dispatches an attack message, subtracts the selected weapon's damage from life once per enable,
 * and shows the damage number. It also plays a particle effect on higher quality tiers, knocks the
 * root body upward, and triggers the stand helper and the screen shake.
 */
using UnityEngine;

public class GroundStab : MonoBehaviour 
{
    private float damage;
    private UIManageScene sceneUIManage;
    private PublicWeaponData weaponData;
    private PublicSenceData senceData;
    private bool first = true;

    private void OnEnable()
    {
        // Resetting the one-shot flag here lets a re-enabled object deal damage again.
        first = true;
    }
    // Use this for initialization
	void Start () 
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        senceData = Camera.main.GetComponent<PublicSenceData>();
        sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
	}
	
	private void OnCollisionEnter(Collision collision)
	{
        // The stand-up state check is tied to the PlayerExtra tag like the stand and walk checks.
        if ((collision.transform.CompareTag("PlayerExtra")&&
            (ExecuteEnter.Instance.GetCurrentState() is StandState<Player>||
            ExecuteEnter.Instance.GetCurrentState() is PlayerWalkState<Player> ||
            ExecuteEnter.Instance.GetCurrentState() is PlayerStandUpState<Player>)) ||
            collision.transform.CompareTag("root") || collision.transform.CompareTag( "collision" ))
        {
            
            DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0, null);
            // Only the first qualifying collision per enable reduces life; later ones still show
            // the damage number and replay the effects, using the stored damage.
            if (first)
            {
                first = false;
                GetDamage();
                GameVar.ChangeLife(-damage);
            }
            sceneUIManage.ShowDamage(collision.transform, (int)damage, true);

            if (GlobalInf.CurrentQuality > Quality.Low)
            {
                GameObject jamEff = senceData.GetJamEff();
                jamEff.transform.parent = senceData.root;
                jamEff.transform.localPosition = Vector3.zero;
                jamEff.transform.LookAt(Camera.main.transform);

                jamEff.GetComponent<ParticleSystem>().Play(true);
            }
            senceData.root.rigidbody.AddForce(Vector3.up * 80, ForceMode.Impulse);
            DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0, null);
            HelpStand.instance.StandHandle(1);
            senceData.gunShake.Play("GunScreenShake");
        }
	}

    void GetDamage()
    {
        // Damage is read from the weapon selected at the moment of the hit, not at Start.
        damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
    }
}
