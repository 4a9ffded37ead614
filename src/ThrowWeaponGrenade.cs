/*
 * Keeps a static count of enabled grenades, raised on enable and lowered on disable.
 */
using UnityEngine;

// 手雷：统计启用中的数量，ThrowWeaponCreateState 等它归零后回到站立
public class ThrowWeaponGrenade : ThrowWeaponControlBase {
	public static int GrenadeNum { get; set; }

	void OnEnable () {
		++GrenadeNum;
	}

	void OnDisable () {
		--GrenadeNum;
	}
}
