using UnityEngine;

/// <summary>
/// Holds only static input state; the instance does nothing.
/// </summary>
public class InputHandlePool : MonoBehaviour {
    public static Touch currentTouch;
    public static TouchPhase currentTouchState;
    public static InputState currentInputState;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
