/*
 * Replays the scale tween forward each time the object is enabled.
 */
using UnityEngine;

public class Star : MonoBehaviour {

    public TweenScale _myTweenSca;

	
	// Use this for initialization
	void Start () {}
	
    void Update()
    {}


    void OnEnable()
    {
        _myTweenSca.PlayForward();
    }

}
