/*
 * Homes the object toward the spine on the main camera's PublicSenceData at speed units per second
 * along an arc. UpdateShoot restarts the flight from the current position toward the current
 * spine.
 */
using UnityEngine;
using System.Collections;

public class ProjectileTest : MonoBehaviour {

	GameObject target;
	float distanceToTarget;
	Transform myTransform;
	private PublicSenceData senceData;
	private float speed = 4.0f;
	private bool move = true;
	
	
	void Awake(){
		myTransform = transform;
	}
	
	void Start () {
		senceData = Camera.main.GetComponent<PublicSenceData>();
		target = senceData.spine.gameObject;
		distanceToTarget = Vector3.Distance(transform.position, target.transform.position);
		StartCoroutine("Shoot");
	}
	
	public void UpdateShoot(){
		if(senceData == null){
			senceData = Camera.main.GetComponent<PublicSenceData>();
		}
		StopCoroutine("Shoot");
		target = senceData.spine.gameObject;
		distanceToTarget = Vector3.Distance(transform.position, target.transform.position);
		move = true;
		StartCoroutine("Shoot");
	}
	
	IEnumerator Shoot(){
		while(move){
			Vector3 targetPos = target.transform.position;
			transform.LookAt(targetPos);
			if(Mathf.Abs(myTransform.position.x - target.transform.position.x) > 0.2f){
			// Pitches up by 45° scaled by remaining over initial distance, so the arc flattens as
			// it closes; half the distance left gives 22.5°. The pitch is skipped once the x gap
			// is 0.2 or less.
			float angle = Mathf.Min(1, Vector3.Distance(transform.position, targetPos) / distanceToTarget) * 45;
			transform.rotation *= Quaternion.Euler(Mathf.Clamp(-angle, -180, 180), 0, 0);
			}
			float currentDist = Vector3.Distance(transform.position, target.transform.position);
			if( currentDist < 0.5f){
				move = false;
			}
			// Capping the step at the remaining distance stops it passing the target. move clears
			// within 0.5, but this last step still runs.
			transform.Translate(Vector3.forward * Mathf.Min(speed * Time.deltaTime, currentDist));
			yield return null;
		}
	}
}
