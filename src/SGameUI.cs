/*
 * Drives the small-game selection panel: opening sets the UI state, refreshes three game buttons
 * and plays a scale-in tween, and closing pops the state stack and scales the panel out before
 * hiding it. Each game's remaining plays come from GameVar. Its last start time is stored in
 * PlayerPrefs as DateTime ticks, under a key made of GameVar.smallGameArr plus GameVar.sGameTime.
 * InitialUI turns the remaining plays and the elapsed time into button enablement and a countdown
 * coroutine. The switch methods record the start time, spend one play, remember the game in
 * preSgameID and load the chosen scene.
 */
using UnityEngine;
using System.Collections;

public class SGameUI : MonoBehaviour 
{
	/// <summary>
	/// Cooldown between plays of one small game, in seconds, compared against GetTimeSpan's result.
	/// </summary>
	const int COOL_TIME = 300;
	const float scaleMul = 1.2f;
	const float bgDur = 0.01f;
	const float mainDur = 0.2f;
	const float secMainDur = 0.1f;
	const float delayTime = 0.0f;
	
	public TweenScale myTweenScale;
	public Transform bg;
	
	private Transform myTrans;
	public UILabel firstTimeLable;
	public UILabel secondTimeLable;
	public UILabel thirdTimeLable;
	
	public UILabel firstRemainLable;
	public UILabel secondRemainLable;
	public UILabel thirdRemainLable;
	
	public UIButton firstSceneBtn;
	public UIButton secondSceneBtn;
	public UIButton thirdSceneBtn;
	
	private UIManageSelectLevel uiManage;
	/// <summary>
	/// Index of the small game last launched from this panel; it is static so the value outlives
	/// this component, and it is -1 until a game is launched.
	/// </summary>
	public static int preSgameID = -1; 
	public string firstSgame = "firstEnterSgame";

	void Awake()
	{
		myTrans = transform;
		uiManage = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
	}
	
	public void OpenSGameUI()
	{
		// On the first opening the flag is absent or 0, so 1 is stored and the guide starts; the
		// guide therefore runs once per PlayerPrefs store.
		if (PlayerPrefs.GetInt (firstSgame, 0) == 0)
		{
			PlayerPrefs.SetInt (firstSgame, 1);
			GameObject.Find ("GameGuide").GetComponent<GameGuideManage> ().GuideSGame ();
		}
		uiManage.currentState = UIState.SgameUI;
		InitialUI();
		// Cancelling pending Invoke calls stops a close sequence that is still running from hiding
		// the panel after it reopens.
		CancelInvoke();
		PlayMainTweenScale();
	}
	
	public void CloseSGameUI()
	{
		// Assumes the state pushed for this panel is on top of UIManageSelectLevel.stateStack.
		UIManageSelectLevel.stateStack.Pop();
		uiManage.currentState = UIState.SelectLevelUI;
		CancelInvoke();
		SetMainTweenScale(Vector3.one,Vector3.one * scaleMul,secMainDur, delayTime);
		myTweenScale.PlayForward();
		// CloseTweenScale runs once the enlarging tween has played for its full duration.
		Invoke("CloseTweenScale", myTweenScale.duration);
		SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
	}

	#region manage 3 button
	void InitialUI()
	{
 		const string timeStr = " times left today";
		int firstTimeCount = GameVar.GetSgameRemains(0);
		
		// With a full count of 3, no countdown is shown and the button keeps its current enabled
		// state.
		if (firstTimeCount == 3)
		{
			firstTimeLable.gameObject.active = false;
		}
		else if((firstTimeCount < 3) && (firstTimeCount > 0))
		{
			if (preSgameID == 0)
				firstSceneBtn.isEnabled = false;
			
			long startTime = GetStartTime(0);
			
			if(startTime == -1)
			{
				firstSceneBtn.isEnabled = true;
				firstTimeLable.gameObject.active = false;
			}
			else
			{
				long timeSpan = GetTimeSpan(0);
				
				// Example: a game started 120 seconds ago gives Span = 300 - 120 = 180, so the
				// label counts down from 03:00.
				if(timeSpan >= COOL_TIME)
				{
					firstSceneBtn.isEnabled = true;
					firstTimeLable.gameObject.active = false;	
				}
				else
				{
					firstSceneBtn.isEnabled = false;
					long Span = COOL_TIME -timeSpan;
					StartCoroutine(SetTimeLabel(firstTimeLable,Span));
				}
			}
		}
		else
		{
			// A count of zero or less, or above 3, disables the button and shows no countdown.
			firstSceneBtn.isEnabled = false;
			firstTimeLable.gameObject.active = false;
		}
		
		firstRemainLable.text = firstTimeCount + timeStr;
		
		// The second and third games repeat the same checks with indexes 1 and 2 and with their
		// own labels and buttons.
		int secondTimeCount = GameVar.GetSgameRemains(1);
		
		if (secondTimeCount == 3)
		{
			secondTimeLable.gameObject.active = false;
		}
		else if((secondTimeCount < 3) && (secondTimeCount > 0))
		{
			if (preSgameID == 1)
				secondSceneBtn.isEnabled = false;
			
			long startTime = GetStartTime(1);
			
			if(startTime == -1)
			{
				secondSceneBtn.isEnabled = true;
				secondTimeLable.gameObject.active = false;
			}
			else
			{
				long timeSpan = GetTimeSpan(1);
				
				if(timeSpan >= COOL_TIME)
				{
					secondSceneBtn.isEnabled = true;
					secondTimeLable.gameObject.active = false;	
				}
				else
				{
					secondSceneBtn.isEnabled = false;
					long Span = COOL_TIME -timeSpan;
					StartCoroutine(SetTimeLabel(secondTimeLable,Span));
				}
			}
		}
		else
		{
			secondSceneBtn.isEnabled = false;
			secondTimeLable.gameObject.active = false;
		}
		
		secondRemainLable.text = secondTimeCount + timeStr;
		
		int thirdTimeCount = GameVar.GetSgameRemains(2);
		
		if (thirdTimeCount == 3)
		{
			thirdTimeLable.gameObject.active = false;
		}
		else if((thirdTimeCount < 3) && (thirdTimeCount > 0))
		{
			if (preSgameID == 2)
				thirdSceneBtn.isEnabled = false;
			
			long startTime = GetStartTime(2);
			
			if(startTime == -1)
			{
				thirdSceneBtn.isEnabled = true;
				thirdTimeLable.gameObject.active = false;
			}
			else
			{				
				long timeSpan = GetTimeSpan(2);
				
				if(timeSpan >= COOL_TIME)
				{
					thirdSceneBtn.isEnabled = true;
					thirdTimeLable.gameObject.active = false;	
				}
				else
				{
					thirdSceneBtn.isEnabled = false;
					long Span = COOL_TIME -timeSpan;
					StartCoroutine(SetTimeLabel(thirdTimeLable,Span));
				}								
			}
		}
		else
		{
			thirdSceneBtn.isEnabled = false;
			thirdTimeLable.gameObject.active = false;
		}
		
		thirdRemainLable.text = thirdTimeCount + timeStr;
	}
	
	/// <summary>
	/// Stores the current local time in ticks as a string, so that GetStartTime can parse it back.
	/// </summary>
	public static void SetStartTime(int index)
	{
		long time = System.DateTime.Now.Ticks;
		string smallgame = GameVar.smallGameArr[index] + GameVar.sGameTime;
		PlayerPrefs.SetString(smallgame,time.ToString());
		
		string tmp = PlayerPrefs.GetString(smallgame, "0");
	}
	
	/// <summary>
	/// Returns -1 when no start time has been stored for that game; long.Parse throws if the stored
	/// string is not a number.
	/// </summary>
	public static long GetStartTime(int index)
	{
		long time = 0;
		string smallgame = GameVar.smallGameArr[index] + GameVar.sGameTime;
		string tmp = PlayerPrefs.GetString(smallgame, "-1");
		time = long.Parse(tmp);
		
		return time;
	}
	
	/// <summary>
	/// Elapsed whole seconds since the stored start time: a tick is 100 ns, so dividing by
	/// 10,000,000 converts ticks to seconds, and 1,800,000,000 ticks give 180. Callers check for a
	/// missing start time (-1) before calling this.
	/// </summary>
	private long GetTimeSpan(int index)
	{		
		long startTime = GetStartTime(index);
		
		long currentTime = System.DateTime.Now.Ticks;
		
		long sub = currentTime - startTime;
		
		return (sub) / 10000000; 
	}
	
	/// <summary>
	/// Shows val seconds as m:ss, updating once a second, then enables the UIButton on the label's
	/// parent and hides the label. Example: 185 gives min 3 and second 5, so the text is "03:05".
	/// Because val never exceeds COOL_TIME, min is at most 5, and the fixed leading zero keeps two
	/// digits.
	/// </summary>
	IEnumerator SetTimeLabel(UILabel label,long val)
	{	
		while(val > 0)
		{
			long min = val / 60;
			
			long second = val % 60;
			
			string time = "0" + min + ":";
		
			if(second < 10)
			{
				time += "0" + second;
			}
			else
			{
				time += second;
			}
			
			label.text = time;
			
			val --;
			
			yield return new WaitForSeconds(1);
		}
		
		label.parent.GetComponent<UIButton>().isEnabled = true;
		label.gameObject.active = false;
	}
	
	#endregion
	
	#region TweenScale
	
	/// <summary>
	/// Only reconfigures the shared tween; each caller then plays it.
	/// </summary>
	void SetMainTweenScale(Vector3 from,Vector3 to,float duration = 1, float delay = 0)
	{
		myTweenScale.from = from;
		myTweenScale.to = to;
		myTweenScale.duration = duration;
		myTweenScale.delay = delay;
	}
	
	/// <summary>
	/// Opening sequence: the background is activated, the panel grows from half size to 1.2 over
	/// 0.2 s, and then RevMainTweenScale settles it.
	/// </summary>
	void PlayMainTweenScale()
	{
		NGUITools.SetActive(bg.gameObject, true);
		SetMainTweenScale(Vector3.one * 0.5f, Vector3.one * scaleMul, mainDur, 0);
		myTweenScale.PlayForward();
		Invoke("RevMainTweenScale", myTweenScale.duration);
	}
	
	/// <summary>
	/// Playing the 1→1.2 tween in reverse shrinks the panel from 1.2 back to 1 over 0.1 s, which
	/// gives an overshoot-and-settle effect; the panel is then anchored to the UI root.
	/// </summary>
	void RevMainTweenScale()
	{
		SetMainTweenScale(Vector3.one ,Vector3.one * scaleMul ,secMainDur, 0);
		myTweenScale.PlayReverse();
		SetAnchor();
	}
	
	void SetAnchor()
	{
		UIWidget widget = myTrans.GetComponent<UIWidget>();
		widget.SetAnchor(uiManage.transform);
		// These offsets place each side 2 units outside the matching edge of the UI root.
		widget.leftAnchor.absolute = -2;
		widget.rightAnchor.absolute = 2;
		widget.topAnchor.absolute = 2;
		widget.bottomAnchor.absolute = -2;
	}
	
	void CloseTweenScale()
	{
		// Reverse play shrinks the panel from 1.2 to half size over 0.3 s, after which CloseBg
		// deactivates the whole panel.
		SetMainTweenScale(Vector3.one * 0.5f, Vector3.one * scaleMul, 0.3f, 0);
		myTweenScale.PlayReverse();
		Invoke("CloseBg", myTweenScale.duration);
	}
	
	void CloseBg()
	{
		NGUITools.SetActive(myTrans.gameObject, false);
	}
	
	#endregion
	
	#region 切换到小游戏的场景
	
	/// <summary>
	/// Loads scene 7 through the no-energy path without touching any cooldown or play count.
	/// </summary>
	public void SwitchToFittingRoom()
	{
		SelectLevelSenceManage.Instance.SceneNum = 7;
		SelectLevelSenceManage.Instance.NoEnergySence();
	}
	
	public void SwitchToSmallGame()
	{
		// Only this game also reports a tutorial step when GameGuideManage.touchSgame is set, and
		// it clears the flag so the step is reported once.
		if (GameGuideManage.touchSgame)
		{
			GameGuideManage.touchSgame = false;
			GlobalVar.tutorial_count = 14;
			Platform.FlurryLogEvent((int)GlobalVar.FLURRY_TUTORIAL + GlobalVar.tutorial_count);
		}
		
		// Each of the three switch methods runs the same steps in order: store the start time,
		// mark small-game mode and the played flag, set the scene number, spend one play and
		// record preSgameID. NoEnergySence reads SceneNum, so SceneNum must be set before it is
		// called.
		SetStartTime(0);
		
		GameVar.inSmallGame = true;
		
		PlayerPrefs.SetInt(GameVar.smallGameArr[0],1);
		
		SelectLevelSenceManage.Instance.SceneNum = 3;
		
		GameVar.SetSgameRemains(0,-1);
		
		preSgameID = 0;
		
		SelectLevelSenceManage.Instance.NoEnergySence();
		Platform.FlurryLogEvent(2001);
	}
	
	public void SwitchToSGameFace()
	{
		SetStartTime(1);
		
		GameVar.inSmallGame = true;
		
		PlayerPrefs.SetInt(GameVar.smallGameArr[1],1);
		
		SelectLevelSenceManage.Instance.SceneNum = 4;
		
		GameVar.SetSgameRemains(1,-1);
		
		preSgameID = 1;
		
		SelectLevelSenceManage.Instance.NoEnergySence();
		Platform.FlurryLogEvent(2002);
	}
	
	public void SwitchToSGameFPS()
	{
		SetStartTime(2);
		
		GameVar.inSmallGame = true;
		
		PlayerPrefs.SetInt(GameVar.smallGameArr[2],1);
		
		SelectLevelSenceManage.Instance.SceneNum = 5;
		
		GameVar.SetSgameRemains(2,-1);
		
		preSgameID = 2;
		
		SelectLevelSenceManage.Instance.NoEnergySence();
		Platform.FlurryLogEvent(2003);
	}
	
	#endregion 
}
