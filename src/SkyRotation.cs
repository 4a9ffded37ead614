/*
 * Turns the assigned transform about its local z axis at two degrees per second.
 */
using UnityEngine;

public class SkyRotation : MonoBehaviour
{
    [SerializeField]
    private Transform myTransform;
    private float speed = 2;
    private Vector3 axis = new Vector3(0,0,1);
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        myTransform.Rotate(axis,speed*Time.deltaTime,Space.Self);
	}
}
