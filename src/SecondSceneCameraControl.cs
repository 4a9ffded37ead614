/*
 * Camera component whose Start and Update are empty, so attaching it changes nothing.
 */
using UnityEngine;

public class SecondSceneCameraControl : MonoBehaviour 
{

	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
