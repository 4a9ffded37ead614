/*
 * Gives the screen position of a road marker, chosen from where the street scene says the car is.
 */
using UnityEngine;
/*任务街道-道路标志的管理脚本*/
public class RoadFlagManage : MonoBehaviour {

	public Transform backRoad;         //背面道路
	public Transform forwardRoad;      //正面道路
	private Transform _transfrom;

	public StreetSceneManage _streetSceneManage;
	public Camera _uiCamera;
	void Awake()
	{
		_transfrom = transform;
	}
	void Start () {
	
	}
	void Update () {

	}

	/// <summary>
	/// Top car positions pick the back road and bottom ones the front road, projected with the main
	/// camera; any other position returns zero.
	/// </summary>
	public Vector3 GetScreenPos()
	{
		Vector3 pos = Vector3.zero;
		CarManage.CarPos carPos = _streetSceneManage.GetCarPos();
		if (carPos == CarManage.CarPos.LeftTop || carPos == CarManage.CarPos.RightTop)          //背后道路
		{
			pos = Camera.main.WorldToScreenPoint(backRoad.position);
		}
		else if (carPos == CarManage.CarPos.LeftBottom || carPos == CarManage.CarPos.RightBottom) 
		{
			pos = Camera.main.WorldToScreenPoint(forwardRoad.position);
		}
		return pos;
	}
}
