/*
 * On its first trigger contact with a collider tagged root or collision, gives the scene root one
 * downward velocity change of 5. The first flag blocks any repeat for this component's lifetime.
 */
using UnityEngine;

public class BigAttackUfo : MonoBehaviour {
	
	private float force = 5f;
	private bool first = true;
	
	void OnTriggerEnter(Collider other)
	{
		if (first)
		{
			if (other.CompareTag("root") || other.CompareTag("collision"))
			{	
				first = false;
				Camera.main.GetComponent<PublicSenceData>().root.rigidbody.AddForce(Vector3.down * force, ForceMode.VelocityChange);
			}
		}
	}
}
