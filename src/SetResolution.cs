using UnityEngine;

public class SetResolution : MonoBehaviour
{

    public UIWidget weaponBar;
    public UIWidget sizeFlag;


    // Use this for initialization
    void Start()
    {
        // Copies the reference widget's size to the weapon bar once at start.
        weaponBar.SetDimensions(sizeFlag.width, sizeFlag.height);
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
