/*
 * Drives a mission panel that shows up to three current missions, a row of stars and a score
 * multiplier, all read from GameVar and ReadConfigTable. Opening plays a scale-in tween and fills
 * the panel. Paying a mission's skip price marks it finished and calls UpdateTask. When the star
 * total reaches the level's needStar, or equals 3, a shrink-and-restore tween plays. After
 * tweenDur, UpdateTaskHandler refills the slots; on the needStar path it also grants the reward,
 * resets the stars, advances the multiplier level and opens the lottery panel. The delayed steps
 * are chained with Invoke, so CancelInvoke on open and close drops any that are still pending.
 */
using UnityEngine;

public class TaskUI : MonoBehaviour {

	public TweenScale myTweenScale;
	private float tweenDur=.2f;
	/// <summary>
	/// One flag per entry of tweens: 1 while that tween has played forward and awaits reversal, -1
	/// otherwise. PlayReverseTween reverses only the flagged entries.
	/// </summary>
	private int[] tweenIsPlay = new int[5];
	private const int ITEM_COUNT=3;
	public const int TO_TASKINFO_ID=1;
	private const float scaleMul=1.2f;
	private const float bgDur=0.01f;
	private const float mainDur=0.2f;
	private const float secMainDur=0.1f;
	private const float delayTime=0f;

	public Transform bg;
	private Transform myTrans;
	public UILabel multiScore;
	public UISprite[] stars;
	public Transform[] taskItems;

	public TweenScale[] tweens;
	public AudioClip btnClip;
	public AudioClip gainClip;

	private UIManageSelectLevel uiManage;
	private int nextID;
	private bool arriveNeedStar;
	private string spriteName;
	private string weaponName;
	private string finishAll="finishAllTask";
	public UIAtlas weaponIcon;
	public UIAtlas publicAtlas;
	private string coinName="ui_img_jinbi";
	/// <summary>
	/// Top of the reward range treated as weapon ids: values from 2001 to this bound index
	/// WeaponInfoDict, and any other value is a coin amount.
	/// </summary>
	const int REWARD_BOUND = 2099;
	public UISprite finishBg;
	public UISprite levelReward;


	#region Init
	/// <summary>
	/// Subscribes SetStarNum and SetMultiScr to the GameVar events so the panel redraws when those
	/// events fire, and clears every tween flag to -1.
	/// </summary>
	void Awake () {
		myTrans=transform;
		uiManage=GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();

		GameVar.misStarEvent+=SetStarNum;
		GameVar.multiScrEvent+=SetMultiScr;

		for(int i = 0; i < tweenIsPlay.Length;i++)
		{
			tweenIsPlay[i] = -1;
		}
	}
	#endregion

	#region Open And Close Skill UI
	public void OpenTaskUI()
	{
		// Drops pending Invoke callbacks, such as a close sequence still running, before the panel
		// reopens.
		CancelInvoke();
		uiManage.currentState=UIState.TaskUI;
		PlayMainTweenScale();
		IniTaskUI();
	}
	
	public void CloseTaskUI()
	{
		UIManageSelectLevel.stateStack.Pop();
		uiManage.currentState=UIState.SelectLevelUI;
		CancelInvoke();
		// Closing first plays a small scale-up to 1.2; once that tween's duration has passed,
		// CloseTweenScale shrinks the panel.
		SetMainTweenScale(Vector3.one,Vector3.one*1.2f,secMainDur,0);
		myTweenScale.PlayForward();
		Invoke("CloseTweenScale",myTweenScale.duration);
		SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
	}
	#endregion

	#region Init TaskUI
	private void IniTaskUI()
	{
		SetMultiScr();
		// A stored flag above zero means every mission was finished earlier, so only the finished
		// view is shown and the mission slots are skipped.
		if(PlayerPrefs.GetInt(finishAll,0)>0)
		{
			InitalFinishAll ();
			return;
		}
		finishBg.gameObject.SetActiveRecursively(false);
		SetStarNum();
		SetItem();
		SetTaskReward();
		UpdateTask();
	}

	void InitalFinishAll(){
		finishBg.gameObject.SetActiveRecursively(true);

		for(int i=0;i<stars.Length;i++){
			stars[i].gameObject.SetActiveRecursively(false);
		}
		for(int i=0;i<taskItems.Length;i++){
			taskItems[i].gameObject.SetActiveRecursively(false);
		}
		levelReward.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Stars below the earned count are lit white and the rest are dimmed black; with 2 earned and
	/// 3 sprites, the third one is black.
	/// </summary>
	private void SetStarNum()
	{
		int num=GameVar.GetMisStarNum();
		for(int i=0;i<stars.Length;i++)
		{
			if(i<num)
			{
				stars[i].color=Color.white;
			}
			else
			{
				stars[i].color=Color.black;
			}
		}
	}

	private void SetItem()
	{
		for(int i=0;i<taskItems.Length;i++)
		{
			int id=GameVar.GetCurrMission(i);
			TaskState state=TaskState.UNCOMPLETED;
			// GetFshMis is indexed from 0 while mission ids start at 1, hence id-1.
			if(GameVar.GetFshMis(id-1)>0)
			{
				state=TaskState.COMPLETED;
			}
			SetTaskItemState(taskItems[i],state,id);
		}
	}

	/// <summary>
	/// Shows the previous level's multiplier until the stars reach the current level's needStar.
	/// Example: at level 2 with needStar 3 and 1 star, level 1's multiLevel is shown; with 3 stars,
	/// level 2's is shown. Level 1 always shows X1.
	/// </summary>
	private void SetMultiScr()
	{
		int multi=0;
		int curMulti=GameVar.GetMultiScr();
		int needStarNum=ReadConfigTable.MultiInfoDict[curMulti].needStar;

		if(curMulti==1)
		{
			multi=1;
		}
		else
		{
			int curStarNum=GameVar.GetMisStarNum();
			if(needStarNum>curStarNum)
			{
				multi=ReadConfigTable.MultiInfoDict[curMulti-1].multiLevel;
			}
			else
			{
				multi=ReadConfigTable.MultiInfoDict[curMulti].multiLevel;
			}
		}
		// Only the first needStar star sprites stay active, so the length of the row follows the
		// current level's requirement.
		for(int i=0;i<stars.Length;i++)
		{
			if(i<needStarNum)
			{
				stars[i].gameObject.active=true;
			}
			else
			{
				stars[i].gameObject.active=false;
			}
		}
		multiScore.text="X"+multi;
	}

	private void SetTaskItemState(Transform trans,TaskState state,int id)
	{
		// The slot is renamed to the mission id, which FinishTask and UpdateTask parse back with
		// int.Parse, so the name has to stay numeric.
		trans.name=id.ToString();
		Transform btn=trans.FindChild("BtnBg/Btn");
		Transform chev=trans.FindChild("BtnBg/Complete");

		if(state==TaskState.UNCOMPLETED)
		{
			NGUITools.SetActive(btn.gameObject,true);
			NGUITools.SetActive(chev.gameObject,false);
			UILabel skipPrice=btn.FindChild("Label").GetComponent<UILabel>();
			skipPrice.text=ReadConfigTable.TaskInfoDict[id].skipPrice.ToString();
			// Clearing before adding keeps a single FinishTask handler even when a slot is
			// refreshed many times.
			btn.GetComponent<UIButton>().onClick.Clear();
			btn.GetComponent<UIButton>().onClick.Add(new EventDelegate(FinishTask));

			UILabel taskDesc=trans.FindChild("DescLabel").GetComponent<UILabel>();
			taskDesc.text=ReadConfigTable.GetTaskDesc(id);

		}
		else if(state==TaskState.COMPLETED)
		{
			NGUITools.SetActive(btn.gameObject,false);
			NGUITools.SetActive(chev.gameObject,true);

			UILabel taskDesc=trans.FindChild("DescLabel").GetComponent<UILabel>();
			taskDesc.text=ReadConfigTable.GetTaskDesc(id);
		}
	}

	private void SetTaskReward()
	{
		int multiNum=GameVar.GetMultiScr();
		int id=ReadConfigTable.MultiInfoDict[multiNum].reward;

		UISprite spite=myTrans.FindChild("MainContent/LevelUnlock/Reward").GetComponent<UISprite>();
		UILabel numLabel=myTrans.FindChild("MainContent/LevelUnlock/rewardNum").GetComponent<UILabel>();

		// Values from 2001 to REWARD_BOUND are weapon ids, shown with their icon and x1. Any other
		// value is drawn as coins with the value as the count, so 500 shows x500.
		if(id>=2001 && id<=REWARD_BOUND)
		{
			spite.atlas=weaponIcon;
			Debug.Log("reward: "+id);
			spite.spriteName=ReadConfigTable.WeaponInfoDict[id].img;
			numLabel.text="x1";
		}
		else
		{
			spite.atlas=publicAtlas;
			spite.spriteName=coinName;
			numLabel.text="x"+id;
		}
	}
	#endregion

	public void FinishTask()
	{
		// The clicked button sits at BtnBg/Btn, two levels below its slot, so two parents up is
		// the slot, whose name holds the mission id.
		Transform trans=UIButton.current.transform.parent.parent;
		int clickID=int.Parse(trans.name);
		int coinPrice=ReadConfigTable.TaskInfoDict[clickID].skipPrice;
		// Nothing changes when SetCoins(-price) returns false.
		if(GameVar.SetCoins(-coinPrice))
		{
			GameVar.SetFshMis(clickID-1);
			SetTaskItemState(trans,TaskState.COMPLETED,clickID);
			int starNum=GameVar.GetMisStarNum()+1;
			UpdateTask();
			SoundManage.Instance.PlaySingle(btnClip);
		}
	}

	#region UpdateTask

	#region TweenScale Animation
	private void FinishTaskShow()
	{
		// Shrinks every entry of tweens to 0.3 over tweenDur; after tweenDur, only the flagged
		// entries play back in reverse.
		SetTweenScale(Vector3.one,Vector3.one*0.3f,tweenDur);
		PlayForwardTween();
		Invoke("PlayReverseTween",tweenDur);
	}
	
	private void SetTweenScale(Vector3 begin,Vector3 end,float duration)
	{
		for(int i=0;i<tweens.Length;i++)
		{
			tweens[i].from=begin;
			tweens[i].to=end;
			tweens[i].duration=duration;
		}
	}
	
	private void PlayForwardTween()
	{
		// On the needStar path, a middle tween i plays only when the mission in slot i-1 is
		// finished, and the first and last tweens also play. Otherwise all the middle tweens play
		// and the two ends stay still.
		if(arriveNeedStar)
		{
			for(int i=1;i<tweens.Length-1;i++)
			{
				int id=GameVar.GetCurrMission(i-1);
				if(GameVar.GetFshMis(id-1)>0)
				{
					tweens[i].PlayForward();
					tweenIsPlay[i]=1;
				}
			}
			tweens[0].PlayForward();
			tweenIsPlay[0]=1;
			tweens[tweens.Length-1].PlayForward();
			tweenIsPlay[tweens.Length-1]=1;
		}
		else
		{
			for(int i=1;i<tweens.Length-1;i++)
			{
				tweens[i].PlayForward();
				tweenIsPlay[i]=1;
			}
		}
	}
	
	private void PlayReverseTween()
	{
		for(int i = 0; i < tweenIsPlay.Length;i++)
		{
			if(tweenIsPlay[i]>0)
			{
				tweens[i].PlayReverse();
				tweenIsPlay[i]=-1;
			}
		}
	}
	#endregion

	private void UpdateTask()
	{
		int id=0;
		int maxIndex=0;
		nextID=0;
		for(int i=0;i<taskItems.Length;i++)
		{
			int thisID=int.Parse(taskItems[i].name);
			if(GameVar.GetFshMis(thisID-1)>0)
			{
				id++;
				maxIndex=thisID;
			}
		}
		// The count and the highest finished id from this loop are kept only in nextID.
		nextID=maxIndex;

		int multiNum=GameVar.GetMultiScr();
		int needStarNum=ReadConfigTable.MultiInfoDict[multiNum].needStar;
		// id is overwritten here with the star count, so the loop's count has no effect on the
		// branch below.
		id=GameVar.GetMisStarNum();

		if(id>=needStarNum)
		{
			arriveNeedStar=true;
			SoundManage.Instance.PlayOneShot(gainClip);
			FinishTaskShow();
			// UpdateTaskHandler is due at the same delay as PlayReverseTween, so the slots are
			// refilled as the shrunk items grow back.
			Invoke("UpdateTaskHandler",tweenDur);
		}
		else if(id==3)
		{
			arriveNeedStar=false;
			SoundManage.Instance.PlayOneShot(gainClip);
			FinishTaskShow();
			Invoke("UpdateTaskHandler",tweenDur);
		}
	}

	private void UpdateTaskHandler()
	{
		int multiNum=GameVar.GetMultiScr();
		int id=ReadConfigTable.MultiInfoDict[multiNum].reward;
		if(arriveNeedStar)
		{
			// Pays the current level's reward only on the rollover that reaches needStar, before the
			// level advances below, so the old level's reward is given.
			if(id>=2001 && id<=REWARD_BOUND)
			{
				WeaponVar.SetUnlockWeapon(id);
				spriteName=ReadConfigTable.WeaponInfoDict[id].img;
				weaponName=ReadConfigTable.WeaponInfoDict[id].name;
			}
			else
			{
				GameVar.SetCoins(id);
				spriteName=coinName;
				weaponName=id.ToString();
			}
		}

		// index scans mission positions 0 to 74 once across all slots, so each slot gets the next
		// unfinished mission after the previous slot's. With positions 0 and 2 finished, the slots
		// get ids 2, 4 and 5.
		int index=0;
		for(int i=0;i<taskItems.Length;i++)
		{
			while(index<75)
			{
				if(GameVar.GetFshMis(index)==0)
				{
					// Below quality 200, missions of type 14 are passed over and never assigned.
					if ((int)GlobalInf.CurrentQuality < 200 && ReadConfigTable.TaskInfoDict[index+1].type == 14) {
						index++;
						continue;
					}
					GameVar.SetCurrMission(i,index+1);
					index++;
					break;
				}
				else
				{
					index++;
					// If index reaches 75 through finished missions before any slot got an
					// unfinished one, all are marked done and the panel switches to the finished
					// view; later slots keep their finished missions.
					if(index==75 && i==0)
					{
						PlayerPrefs.SetInt(finishAll,1);
						InitalFinishAll();
						return;
					}
				}
			}
		}
		SetItem();

		// Stars reset to 0 and the level advances only after the reward was read from the old
		// level, so SetTaskReward then shows the next level's reward.
		if(arriveNeedStar)
		{
			GameVar.SetMisStarNum(0);
			GameVar.SetMultiScr(multiNum+1);
			SetTaskReward();
			Invoke("OpenAccountUI",tweenDur);
			arriveNeedStar=false;
		}
	}

	private void OpenAccountUI()
	{
		
		// For coin rewards, weaponName holds the coin amount as text.
		WinLotteryUIManage.Instance.OpenWinLotteryUI (this,spriteName,weaponName,UIState.TaskReward,0);
	}
	#endregion

	#region Function
	/// <summary>
	/// Returns the last slot whose name equals the id, or 0 when none matches, which is the same
	/// value as a match in the first slot.
	/// </summary>
	private int GetIndex(int id)
	{
		int index=0;
		string str=id.ToString();
		for(int i=0;i<taskItems.Length;i++)
		{
			if(taskItems[i].name.Equals(str))
			{
				index=i;
			}
		}
		return index;
	}
	#endregion

	#region TweenScale
	private void SetMainTweenScale(Vector3 from,Vector3 to,float duration=1,float delay=0)
	{
		myTweenScale.from=from;
		myTweenScale.to=to;
		myTweenScale.duration=duration;
		myTweenScale.delay=delay;
	}
	
	/// <summary>
	/// Opening scales the panel from 0.5 to 1.2 over mainDur; RevMainTweenScale then reverses a
	/// 1-to-1.2 tween so the panel settles at full size and gets anchored.
	/// </summary>
	private void PlayMainTweenScale()
	{
		NGUITools.SetActive(bg.gameObject,true);
		SetMainTweenScale(Vector3.one*0.5f,Vector3.one*1.2f,mainDur,0);
		myTweenScale.PlayForward();
		Invoke("RevMainTweenScale",myTweenScale.duration);
	}
	
	private void RevMainTweenScale()
	{
		SetMainTweenScale(Vector3.one,Vector3.one*1.2f,secMainDur,0);
		myTweenScale.PlayReverse();
		SetAnchor();
	}
	
	/// <summary>
	/// Anchors the widget to the UI root with a 2-unit margin pushed outward on every side, so it
	/// reaches slightly past the root's edges.
	/// </summary>
	private void SetAnchor()
	{
		UIWidget myWidget=myTrans.GetComponent<UIWidget>();
		myWidget.SetAnchor(uiManage.transform);
		myWidget.leftAnchor.absolute=-2;
		myWidget.rightAnchor.absolute=2;
		myWidget.topAnchor.absolute=2;
		myWidget.bottomAnchor.absolute=-2;
	}
	
	private void CloseTweenScale()
	{
		// Reverses a 0.5-to-1.2 tween over 0.3 s, shrinking the panel to half size, and
		// deactivates it once that time has passed.
		SetMainTweenScale(Vector3.one*0.5f,Vector3.one*1.2f,0.3f,0);
		myTweenScale.PlayReverse();
		Invoke("CloseBg",myTweenScale.duration);
	}
	
	private void CloseBg()
	{
		NGUITools.SetActive(myTrans.gameObject,false);
	}
	#endregion
}
