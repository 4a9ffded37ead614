/*
 * Button side of the first guide: FirstGuideClick raises the static event GameGuideManage
 * subscribes to, then hides the first panel.
 */
using UnityEngine;

public class GameGuideUI : MonoBehaviour
{
    public delegate void FirstGuideHandler();
    public static FirstGuideHandler firstGuideEvent;
    
    public GameObject first;
    public GameObject second;

    Vector3 adFreePos = new Vector3(0, -139, 0);

    public void FirstGuideClick()
    {
        if (firstGuideEvent != null)
        {
            firstGuideEvent();
        }
        NGUITools.SetActive(first, false);
    }
}
