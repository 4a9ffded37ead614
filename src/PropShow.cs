/*
 * Drives two prop buttons, one-shot (config id 12002) and overtime (12003). Each click spends a
 * count stored in PlayerPrefs or, with none left, the gem price. It then triggers the effect and
 * refreshes the labels.
 */
using UnityEngine;

public class PropShow : MonoBehaviour {
	public UILabel overtimeLabel;
	public UILabel oneshotLabel;
	public UISprite timeGemSpr;
	public UISprite hiGemSpr;

	void Start () {
		UpdateUI();
		// In endless mode both buttons are blackened and their UIButton and UIButtonScale
		// components turned off, though the labels are still updated.
		if(GameVar.inEndlessMode)
		{
			UIWidget ow=overtimeLabel.transform.parent.GetComponent<UIWidget>();
			ow.color=Color.black;
			ow.parent.GetComponent<UIButton>().enabled=false;
			ow.parent.GetComponent<UIButtonScale>().enabled=false;
			UIWidget os=oneshotLabel.transform.parent.GetComponent<UIWidget>();
			os.color=Color.black;
			os.parent.GetComponent<UIButton>().enabled=false;
			os.parent.GetComponent<UIButtonScale>().enabled=false;
		}
	}

	public void OneShotClick()
	{
		int num=PlayerPrefs.GetInt("OneShot",0);
		// With no stored copy the price is charged first. The skill only opens if SetGems accepts
		// the negative amount; otherwise SetGems has opened the gem shop.
		if(num==0)
		{
			int price=ReadConfigTable.PayPropInfoDict[12002].price;
			if(GameVar.SetGems(-price))
			{
				GameObject.Find("GameRunUI").GetComponent<GameRunUIManage>().OpenUniqueSkill();
			}
		}
		else if(num>=1)
		{
			num--;
			PlayerPrefs.SetInt("OneShot",num);
			GameObject.Find("GameRunUI").GetComponent<GameRunUIManage>().OpenUniqueSkill();
		}
		UpdateUI();
		
	}
	
	/// <summary>
	/// Follows the same flow as OneShotClick, using the OverTime key and price 12003, with
	/// AddCountDown on UI Root/Camera as the effect.
	/// </summary>
	public void OverTimeClick()
	{
		int num=PlayerPrefs.GetInt("OverTime",0);
		if(num==0)
		{
			int price=ReadConfigTable.PayPropInfoDict[12003].price;
			if(GameVar.SetGems(-price))
			{
				GameObject.Find("UI Root/Camera").GetComponent<GameRunUI>().AddCountDown();
			}
		}
		else if(num>=1)
		{
			num--;
			PlayerPrefs.SetInt("OverTime",num);
			GameObject.Find("UI Root/Camera").GetComponent<GameRunUI>().AddCountDown();
		}
		UpdateUI();
	}
	
	public void UpdateUI()
	{
		int num=PlayerPrefs.GetInt("OneShot",0);
		int num1=PlayerPrefs.GetInt("OverTime",0);
		// With no stored count, the label shows "x" plus the price beside a gem sprite; otherwise
		// the sprite hides and the count shows.
		if(num==0)
		{
			oneshotLabel.text="x"+ReadConfigTable.PayPropInfoDict[12002].price;
			hiGemSpr.gameObject.active=true;
		}
		else
		{
			hiGemSpr.gameObject.active=false;
			oneshotLabel.text=GetPropNum(12002).ToString();  
		}
		if(num1==0)
		{
			overtimeLabel.text="x"+ReadConfigTable.PayPropInfoDict[12003].price;
			timeGemSpr.gameObject.active=true;
		}
		else
		{
			timeGemSpr.gameObject.active=false;
			overtimeLabel.text=GetPropNum(12003).ToString();  
		}   
	}
	
	/// <summary>
	/// Maps the two prop ids to their PlayerPrefs counts; any other id gives 0.
	/// </summary>
	int GetPropNum(int id)
	{
		int num=0;
		if(id==12002)
		{
			num=PlayerPrefs.GetInt("OneShot",0);
		}
		else if(id==12003)
		{
			num=PlayerPrefs.GetInt("OverTime",0);
		}
		return num;
	}
	
}
