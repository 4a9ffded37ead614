using UnityEngine;

/// <summary>
/// Forwards a full-screen ad close, received as OnFullSCreenClosed, to whoever set onAdsClose.
/// </summary>
public class FullSCreenClosed : MonoBehaviour {

    public delegate void OnAdsClose();
    public static OnAdsClose onAdsClose;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnFullSCreenClosed()
    {
        // With no subscriber the close notice is dropped.
        if (onAdsClose != null)
        {
            onAdsClose();
        }
    }
}
