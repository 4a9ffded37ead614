/*
 * Adds score bonuses to a label's number and exposes a static instance that the scene switcher
 * clears.
 */
using UnityEngine;

public class ShowLabel : MonoBehaviour,IClearInterface
{
	public UILabel MyShowLabel;
	
	public static ShowLabel instance;
    // Use this for initialization
	void Awake(){
		instance = this;
		
		
	}
	
    void Start ()
    {
		SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
    }
	
	
	public void ClearStaticReference(){
		
		instance=null;
	}

    // Update is called once per frame
    void Update ()
    {
	
	}
	
	public void ModifyScoreLabel(int num){
		
		// The label must hold a plain integer, since int.Parse throws otherwise; "100" plus 888
		// becomes "988".
		int currentNum = int.Parse(MyShowLabel.text);
		
		currentNum+=num;
		
		MyShowLabel.text=currentNum.ToString();
	}

}
