/*
 * Instantiates one weapon by id. The prefab comes from the config-table mapping, from the camera's
 * arrow prefab for Arrow_ID, or otherwise from a Resources path built from the enum name. The copy
 * is returned without joining any pool.
 */
using UnityEngine;

// 新建一个武器实例（不入池，由各对象池管理）
public class WeaponFactory
{
	public static Transform CreateWeapon(PublicWeaponData.WeaponID id)
	{
		GameObject prefab;
		if(PublicWeaponData.weaponIDToID.ContainsKey(id))
		{
			prefab = PublicWeaponData.LoadWeaponPrefab(PublicWeaponData.weaponIDToID[id]);
		}
		else if(id == PublicWeaponData.WeaponID.Arrow_ID)
		{
			prefab = Camera.main.GetComponent<PublicWeaponData>().arrowPrefab.gameObject;
		}
		else
		{
			// 配置表外的弹药（强弩箭、弹弓火箭）按枚举名加载
			prefab = Resources.Load("WeaponPrefab/" + id, typeof(GameObject)) as GameObject;
		}
		GameObject weapon = Object.Instantiate(prefab) as GameObject;
		return weapon.transform;
	}
}
