/*
 * Tracks, through two static flags other scripts read, whether the current mouse press began on
 * UI. A press over an object tagged UI or weaponBar sets inUIState. A press over any hovered
 * object except DragDropSurface sets clickUI. LateUpdate clears both on release, after every
 * Update that frame has seen them.
 */
using UnityEngine;

public class DetectUIState : MonoBehaviour {
    public static bool inUIState=false;
    public static bool clickUI;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        DetectState();
	}

    void LateUpdate()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (inUIState)
            {
                inUIState = false;
            }
            if (clickUI)
            {
                clickUI = false;
            }
        }
    }

    void DetectState()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (UICamera.hoveredObject != null)
            {
                if (UICamera.hoveredObject.CompareTag("UI") || UICamera.hoveredObject.CompareTag("weaponBar"))
                {
                    inUIState = true;
                }
            }

            if (UICamera.hoveredObject != null && UICamera.hoveredObject.name!= "DragDropSurface") {
                clickUI = true;
                
            }
            
        }
        
    }
}
