/*
 * Street scene hub that forwards car-position and screen-position queries to its CarManage and
 * RoadFlagManage references, so both must be assigned.
 */
using UnityEngine;

public class StreetSceneManage : MonoBehaviour 
{
	public CarManage _carManage;
	
	public RoadFlagManage _roadFlagManage;
	
	void Start () 
	{
		if(Application.loadedLevel == 5)
		{
			
		}
	}
	
	void Update () 
	{
	
	}
	
	
	public CarManage.CarPos GetCarPos()
	{
		return _carManage.GetCarPos();
	}
	
	public Vector3 GetScreenPos()
	{
		return _roadFlagManage.GetScreenPos();
	}
	
	public ArrowManage _arrowManage;
}
