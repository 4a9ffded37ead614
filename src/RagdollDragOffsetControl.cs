/*
 * Each frame after animation, pulls playerSpine toward target whenever they differ by more than
 * 0.5 on any axis, stopping the player's animation first.
 */
using UnityEngine;
using System.Collections.Generic;

public class RagdollDragOffsetControl : MonoBehaviour {
	
	public Transform playerSpine;
	public Transform target;
	float timer = 0f;
	Dictionary<string ,Vector3> localPosition;
	
	PublicSenceData senceData;
	
	void Start()
	{
		senceData = (Camera.main.GetComponent("PublicSenceData") as PublicSenceData);
	}
	
	void Update()
	{
		
	}
	void LateUpdate()
	{
		timer += Time.deltaTime;
		
		Vector3 positon = playerSpine.position - target.position;
		if(Mathf.Abs(positon.x)>0.5f ||Mathf.Abs(positon.y)> 0.5f  ||Mathf.Abs(positon.z) > 0.5f  ){
			senceData.player_animation.Stop();
			// timer holds the seconds since the last pull; 5 s or more snaps fully.
			playerSpine.position = Vector3.Lerp(playerSpine.position, target.position, timer / 5.0f );
			timer = 0;
		}
	}
	void UpdateBone(Transform boneTransform)
    {
	}
}
