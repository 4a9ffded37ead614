/*
 * Starts a short shake on the shared CameraShake and raises GlobalCameraManage.IsShake while it
 * lasts. A coroutine on the CameraShake stops it after 100 × SHAKE_CD (about 1.67 s) and puts the
 * camera back at the saved centre.
 */
using UnityEngine;
using System.Collections;

// 爆炸时晃动摄像机：驱动 CameraShake，晃动期间 GlobalCameraManage 暂停控制摄像机
public class NewCameraShake
{
	const float SHAKE_CD = 1 / 60f;

	public static void shakeCamera()
	{
		CameraShake shake = CameraShake.Instance;
		if(shake == null || GlobalCameraManage.Instance == null)
		{
			return;
		}
		// Cancels a StopShake left pending by an earlier explosion, so each new explosion gets the
		// full 1.67 s.
		shake.StopAllCoroutines();
		// 连续爆炸时保留原位，不以晃动中的位置为中心
		if(!GlobalCameraManage.Instance.IsShake)
		{
			shake.CurrentPosition = shake.cameraTransform.position;
		}
		shake.SetShake(true, 0.1f, 100, 80, SHAKE_CD);
		GlobalCameraManage.Instance.IsShake = true;
		shake.StartCoroutine(StopShake(shake));
	}

	// 最多 100 次晃动，之后停止并回到原位
	static IEnumerator StopShake(CameraShake shake)
	{
		yield return new WaitForSeconds(100 * SHAKE_CD);
		shake.SetShake(false, 0.1f, 100, 80, SHAKE_CD);
		shake.cameraTransform.position = shake.CurrentPosition;
		GlobalCameraManage.Instance.IsShake = false;
	}
}
