/*
 * Reacts when the ragdoll root or a collision-tagged collider enters the cover. It does nothing
 * while a time-bomb combo is under way (fewer than 4 time bombs) or while the C4 timer is
 * non-zero. Otherwise it sends Stand_To_InAttack, calls the stand helper, adds an upward velocity
 * change to the root and counts one cover hit.
 */
using UnityEngine;
/// <summary>
/// 防御
/// </summary>
public class CoverTrigger : MonoBehaviour
{
    private PublicWeaponData weaponData;
    private PublicSenceData senceData;
    // Use this for initialization
    void Start()
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        senceData = Camera.main.GetComponent<PublicSenceData>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("root") || other.CompareTag("collision"))
        {
            //摔倒时炸弹连击
            if (weaponData.selectWeapon == PublicWeaponData.WeaponID.TimeBomb_id && ObjectPoolTimeBombItem.TimeBomeCount < 4)
            {
                return;
            }
            else if (weaponData.selectWeapon == PublicWeaponData.WeaponID.C4BombsReal_id && CBombControl.Timer != 0)
            {
                return;
            }
            else
            {
                DispatchMessage.Instance().MessageDispatch(0, 0, Message.Stand_To_InAttack, 0, null);
                HelpStand.instance.StandHandle(1f, null, 0);
                // Adds 5 units per second of upward velocity regardless of the root's mass.
                senceData.root.rigidbody.AddForce(Vector3.up * 5, ForceMode.VelocityChange);
                //防弹统计 
                GameVar.UpdateCoverCount(1);
            }
        }
    }
    /// <summary>
    /// 延时发消息，使弹起有一个弧度
    /// </summary>
    void SendMessage()
    {
        DispatchMessage.Instance().MessageDispatch(0, 0, Message.Attack_To_StandUp, 0, null);
    }
}
