/*
 * Spins the player, old man, woman and fatty models and this object together around the world Y
 * axis, following the first touch's horizontal drag. It does nothing while the touch is over a
 * UI-tagged NGUI object or while setSkinColor is set.
 */
using UnityEngine;

public class RotateCircle : MonoBehaviour 
{
	private Transform myTrans;
	public Transform player;
	public Transform oldMan;
	public Transform woman;
	public Transform fatty;
	private Vector3 target;
	
	public static bool setSkinColor = false;
	
	void Start()
	{
		myTrans = transform;
	}
	
	void Update()
	{
		if(Input.touchCount > 0)
		{
			if(UICamera.hoveredObject != null && UICamera.hoveredObject.CompareTag("UI"))
			{
				return ;
			}
			
			if(setSkinColor)
			{
				return ;
			}
			
			Vector3 moveDelta = Input.GetTouch(0).deltaPosition;	
		
			target = Vector3.zero;
		
			// Horizontal drag becomes yaw with its sign flipped, so a drag of +5 pixels turns
			// every model by -5 degrees.
			target.y = -moveDelta.x; 
			
			woman.eulerAngles += Vector3.up * target.y;
			
			player.eulerAngles += Vector3.up * target.y;
			
			oldMan.eulerAngles += Vector3.up * target.y;
		
			fatty.eulerAngles += Vector3.up * target.y;
			
			myTrans.eulerAngles += Vector3.up * target.y;	
		}
	}	
}
