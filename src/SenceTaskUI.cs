/*
 * Task panel for a scene. On Start it writes the names of the three current missions, and 0.3 s
 * later, unless a guide or small-game mode is active, it slides the panel in and closes it again 2
 * s after that. OpenTaskUI toggles the panel between its two positions, and the star colours
 * follow GameVar's finished-mission data whenever fshTaskEvent fires.
 */
using UnityEngine;

public class SenceTaskUI : MonoBehaviour 
{
	public TweenPosition myTweenPos;
	public UILabel[] taskLabel;
	public UISprite[] taskStars;
	public Transform targetPos;
	public Transform origPos;
	
	public const int TASK_NUM = 3;
	
	public static bool isOpen = false;
	
	private bool playerOpen = false;
	
	/// <summary>
	/// The automatic open uses the first decrement. The player's next open brings count to 0 and
	/// sets playerOpen, which stops ShouldClose from closing the panel.
	/// </summary>
	private int count = 2;
	
	void Start()
	{
		GameVar.fshTaskEvent += SetTaskStar;
		isOpen = false;
		IniTaskUI();	
		Invoke("ShouldOpen",0.3f);
	}
	
	void ShouldOpen ()
	{
		if(ThirdGuideUI.inFirstPersonGuide || ThirdGuideUI.inGuide || ExecuteEnter.inSmallGameMode)
		{
			return ;
		}
		
		OpenTaskUI();
		Invoke("ShouldClose",2f);		
	}
	
	void ShouldClose()
	{
		if(isOpen && !playerOpen)
		{
			OpenTaskUI();
		}
	}
	
	public void OpenTaskUI ()
	{
		myTweenPos.from = targetPos.localPosition;
		myTweenPos.to = origPos.localPosition;
		if(!isOpen)
		{
			count --;
			if(count <= 0)
			{
				playerOpen = true;
			}
			SetTaskStar();
			myTweenPos.PlayForward();
			isOpen = true;
		}
		else
		{
			myTweenPos.PlayReverse();
			isOpen = false;
		}
	}
	
	void IniTaskUI()
	{		
		for (int i = 0; i < TASK_NUM; i++)
		{
			int id = GameVar.GetCurrMission(i);
			int number = ReadConfigTable.TaskInfoDict[id].number;
			string str;
			// Numbers from 2001 to 2099 are weapon ids, so %d is replaced by the weapon's name;
			// any other number is inserted as digits.
			if(number > 2000 && number < 2000+100)
			{
				string weaponName = ReadConfigTable.WeaponInfoDict[number].name;
				str = ReadConfigTable.TaskInfoDict[id].name.Replace("%d",weaponName);
			}
			else
			{
				str = ReadConfigTable.TaskInfoDict[id].name.Replace("%d",number.ToString());				
			}
			taskLabel[i].text = str;
		}
	}
	
	void SetTaskStar()
	{		
		for (int i = 0 ; i < 3 ; i++)
		{
			int id = GameVar.GetCurrMission(i);
			// Finished flags are read with id - 1, so mission id 1 maps to index 0.
			if(GameVar.GetFshMis(id - 1) > 0)
			{
				taskStars[i].color = Color.white;
			}
			else
			{
				taskStars[i].color = Color.black;
			}
		}
	}
}
