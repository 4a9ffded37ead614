/*
 * Passes the slider value to SkinSetColor on the object named Parent and raises
 * RotateCircle.setSkinColor while adjusting; Update clears that flag whenever no touches remain.
 */
using UnityEngine;

public class SkinColorSlider : MonoBehaviour
{
    [SerializeField]
    private UISlider mySlider;
    [SerializeField]
    private UILabel colorLabel;
	
    private float value;
    public static bool first = true;
	
    void Start()
    {

    }

    void Update()
    {
		if(Input.touchCount <= 0)
		{
			RotateCircle.setSkinColor = false;
		}
    }

    public void SetSkinColor()
    {
        SkinSetColor.value = mySlider.value;
        GameObject.Find("Parent").GetComponent<SkinSetColor>().SetSkinColor();
		RotateCircle.setSkinColor = true;
    }

    public void SetSliderValue()
    {
        mySlider.value = 0.5f;
    }
}
