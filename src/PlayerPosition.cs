/*
 * Roof is a box test for a position resting above one roof. PlayerPosition only holds a static
 * table of five roofs, given in forward, left, right, top order.
 */
using UnityEngine;
public struct Roof
{
	public float forward;
	public float left;
	public float right;
	public float top;
	public Roof(float forward,float left,float right,float top)
	{
		this.forward = forward;
		this.left = left;
		this.right = right;
		this.top = top;
	}
	/// <summary>
	/// Inside means z at most forward, x from right up to left, and y in [top, top+2); for example,
	/// (20, 9, -6) lies in the first roof.
	/// </summary>
	public bool InRoof(Vector3 Pos)
	{
		bool isInRoof = true;
		isInRoof = isInRoof && Pos.z <= forward;
		isInRoof = isInRoof && Pos.x >= right;
		isInRoof = isInRoof && Pos.x <= left;
		isInRoof = isInRoof && Pos.y >= top ;
		isInRoof = isInRoof && Pos.y < top + 2;
		return isInRoof;
	}
}


public class PlayerPosition : MonoBehaviour {
		//                      前，左，右，顶
	public static Roof[] roofs = new Roof[]{
		new Roof(-5.045199f,22.28398f,17.69152f,8.720944f),
		new Roof(-5.325167f,13.9134f,5.459319f,4.451322f),
		new Roof(-5.405436f,5.063062f,-3.047776f,2.281789f),
		new Roof(-5.367726f,-4.162353f,-13.74233f,6.028592f),
		new Roof(-5.082544f,-18.16582f,-23.092f,8.622969f)
	};

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


}
