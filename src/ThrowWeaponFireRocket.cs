/*
 * Keeps a static count of enabled fire rockets, raised on each enable and lowered on each disable.
 */
using UnityEngine;

// 投掷火箭：统计启用中的数量，ThrowWeaponCreateState 等它归零后回到站立
public class ThrowWeaponFireRocket : ThrowWeaponControlBase {
	public static int FireRocketNum { get; set; }

	void OnEnable () {
		++FireRocketNum;
	}

	void OnDisable () {
		--FireRocketNum;
	}
}
