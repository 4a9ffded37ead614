/*
 * Applies an explosion force to the root bone and every non-kinematic rigidbody beneath it.
 * Instance is set in Awake and registered in Start so a scene switch can clear it.
 */
using UnityEngine;
using System.Collections;

public class PlayerAddExplosionForce : MonoBehaviour,IClearInterface {
	private static PlayerAddExplosionForce instance;
	public static PlayerAddExplosionForce Instance{
		get{
			return instance;
		}
	}
	private float explosionForce = 10000.0f;
	private float radius = 20.0f;
	private float count = 5.0f;

	void Awake () {
		instance = this;
	}

	void Start () {
		SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
	}
	
	public void ClearStaticReference()
	{
		instance = null;
	}

	public void AddExplosionForce(Transform rootBone, Vector3 pos, float countTmp = 1.0f){
		if(rootBone == null){
			return;
		}
		Transform localTransform = rootBone;
		if(localTransform.rigidbody != null && localTransform.rigidbody.isKinematic == false)
		{
			// Only the root's force is multiplied by count (5); children get explosionForce ×
			// countTmp.
			localTransform.rigidbody.AddExplosionForce(explosionForce * count * countTmp,pos,radius);
		}
		
		System.Collections.Generic.Stack<Transform> stack = new System.Collections.Generic.Stack<Transform>();
		stack.Push(localTransform);
		// A depth walk that keeps the root at the bottom of the stack. Each transform with
		// children is popped once, and each of its children that has children is pushed. Popping
		// the root last empties the stack and ends the loop, and a childless root skips the loop
		// entirely.
		while(localTransform.childCount > 0 && stack.Count > 0){
			for(int i = 0; i < localTransform.childCount; i++)
			{
				Transform child = localTransform.GetChild(i);
				if(child.rigidbody != null && child.rigidbody.isKinematic == false)
				{
					child.rigidbody.AddExplosionForce(explosionForce * countTmp,pos,radius);
				}
				
				if(child.childCount > 0)
				{
					stack.Push(child);
				}
			}
			localTransform = stack.Pop();
		}
	}
}
