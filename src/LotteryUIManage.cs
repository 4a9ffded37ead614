/*
 * Drives the lottery wheel screen. On Start it orders the slot transforms by the numbers at the
 * start of their names and fills each slot's icon and count from the lottery config table. The
 * panel opens and closes through a chain of TweenScale steps scheduled with Invoke. StartLottery
 * charges either a free draw or 5 gems, then picks the win: by a weighted roll, or the configured
 * big prize when the lucky value call reports false. It then starts FreeSpin, which steps a
 * highlight around the slots, pays out through the prop, weapon or coin stores and shows the prize
 * through WinLotteryUIManage. The static inLottery flag and lotteryEnd block a second draw, or
 * leaving the screen, while a spin runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 抽奖界面
/// </summary>
public class LotteryUIManage : MonoBehaviour, IClearInterface {

	/// <summary>
	/// Peak scale of the open and close tweens; the panel overshoots to 1.2 before settling at 1 or
	/// shrinking away.
	/// </summary>
	private const float scaleMul = 1.2f; // 界面缩放系数
	private const float bgDur = 0.01f; // 背景变化时间
	private const float mainDur = 0.24f; // 界面出现时间
	private const float secMainDur = 0.14f; // 界面消失时间
	private const float delayTime = 0.0f; // 延迟执行时间
	
	private UIManageSelectLevel uiManage;
	
	public UISprite holeSprite;
	public UIWidget weaponSpriteWidget;
	/// <summary>
	/// Slot transforms indexed by slot number minus one, filled in Start from the children's names;
	/// FreeSpin walks them in this order.
	/// </summary>
	private Transform[] sprites;
	
	public UISlider luckySlider;

	private int lotteryBottomCount;
	/// <summary>
	/// Holds the random roll first, then the 1-based slot number of the win plus 126, which is the
	/// total number of highlight moves FreeSpin makes.
	/// </summary>
	private float lotteryCount;
	
	// 界面显示变形效果
	public TweenScale myTweenScale;
	public Transform bg; // 背景相关
	public UIAtlas weaponPropAtlas; // 武器道具图集
	public UIAtlas publicAtlas; // 公共图集
	public GameObject priceObj; // 价格Obj
	public GameObject freeObj; // 免费Obj
	
	private Transform myTrans; // 本身
	
	public GameObject infoBtn; // 信息公告按钮
	
	private int lotteryID;
	
	private LotteryInfo tmpInfo;
	
	private Dictionary<int, LotteryInfo> lotteryInfoDict;
	
	private int index = 0;

	// 自己的静态引用  
	private static LotteryUIManage instance = null;
	public static LotteryUIManage Instance {
		get {return instance;}
		set {instance = value;}
	}
	
	/// <summary>
	/// Static so other code can see that a spin is running; set in StartLottery and cleared at the
	/// end of FreeSpin.
	/// </summary>
	public static bool inLottery = false;
	private int currentLotteryCount;
	private int lotteryUpCount = 100;
	
	/// <summary>
	/// False from a successful StartLottery call until FreeSpin finishes, so repeated taps cannot
	/// start a second spin.
	/// </summary>
	private bool lotteryEnd = true;


	// Use this for initialization
	void Awake () {
		instance = this;
		myTrans = transform;
		
		uiManage = GameObject.Find( "UI Root" ).GetComponent<UIManageSelectLevel>();
	}

	// 清空自己的静态引用  
	public void ClearStaticReference()
	{
		instance = null;
	}

	
	// Use this for initialization
	void Start () {
		// 添加到相应obj的需要重置静态变量的列表里面
		SelectLevelSenceManage.Instance.RegisterStaticReference(instance);

		// 初始化武器图标
		sprites = new Transform[weaponSpriteWidget.transform.childCount];
		for (int i = 0; i < weaponSpriteWidget.transform.childCount; i ++)
		{
			Transform child = weaponSpriteWidget.transform.GetChild(i);
			string name = child.name;
			// A child's name must start with its one- or two-digit slot number, counted from 1: a
			// child named "12..." goes to sprites[11], one named "3..." to sprites[2].
			int location = (name[0] - '0');
			if (name[1] <= '9' && name[1] >= '0')
				location = location * 10 + (name[1] - '0');
			sprites[location - 1] = child;			
			
			Debug.Log( "name: " + sprites[location - 1].name );
		}
		
		
		InitialLotteryUI();
		
		// 设置幸运值
		GameVar.luckyNumberEvent += SetSliderValue;
		
		lotteryEnd = true;
	}
	
	private void InitialLotteryUI()
	{
		lotteryInfoDict = ReadConfigTable.LotteryInfoDict;
		
		// 初始化各位置的武器图标	
		int i = 0;
		// Slots are filled in the dictionary's enumeration order, so the i-th entry lands on
		// sprites[i], the same order the weighted roll in StartLottery walks.
		foreach (LotteryInfo info in lotteryInfoDict.Values)
		{
			int itemID = info.itemid;
			string spriteName = null;
			string textName = null;
			if (itemID > 1000 && itemID < 2000)
			{
				spriteName = PropVar.GetPropSpriteName(itemID);
				textName = info.itemNumber.ToString();
				sprites[i].FindChild("award").GetComponent<UISprite>().atlas = weaponPropAtlas; // 使用武器道具atlas
			}
			else if (itemID > 2000 && itemID < 3000)
			{
				spriteName = WeaponVar.GetWeaponSpriteName(itemID);
				textName = info.itemNumber.ToString();
				sprites[i].FindChild("award").GetComponent<UISprite>().atlas = weaponPropAtlas; // 使用武器道具atlas
			}
			else if (itemID > 6000 && itemID < 7000)
			{
				spriteName = GameVar.prizeSpriteName[0];
				int coinNumber = ReadConfigTable.CoinInfoDict[itemID].number;
				// Coin rewards show the total amount: 3 units of an entry worth 100 coins each are
				// labelled 300.
				textName = (info.itemNumber * coinNumber).ToString();
				sprites[i].FindChild("award").GetComponent<UISprite>().atlas = publicAtlas; // 使用公共atlas
			}
			
			// IDs outside the three ranges leave that slot's icon and label as they were, but i
			// still advances so later entries keep their slots.
			if (spriteName != null)
			{
				UISprite awardSprite = sprites[i].FindChild("award").GetComponent<UISprite>();
				awardSprite.spriteName = spriteName;
				awardSprite.MakePixelPerfect();
				
				sprites[i].GetComponentInChildren<UILabel>().text = textName;
			}
			
			i++;
		}
	}
	
	// 点击回到主界面
	public void SwitchToSelectLevelUI()
	{
		if (inLottery)
			return;
		
		UIManageSelectLevel.stateStack.Pop();
		
		CloseLotteryUI();
		GameSelectLevelUIMag.Instance.OpenOrCloseSelectLevelUI( true );
	}


	/// 设置开启抽奖界面的初始状态
	public void OpenLotteryUI()
	{
		// Cancels any pending tween step from an earlier open or close, so a close still in
		// progress cannot deactivate the panel after it reopens.
		CancelInvoke();
		PlayMainTweenScale(); // 播放开始动画
		
		SetSliderValue();
		
		uiManage.currentState = UIState.LotteryUI;
		if (GameVar.IsFreeLottery())
		{
			priceObj.SetActiveRecursively(false);
		}
		else
		{
			freeObj.SetActiveRecursively(false);
		}
		
		Platform.HideFeatureView();
		
		infoBtn.SetActiveRecursively(false);
	}

	/// 设置关闭抽奖界面的状态
	public void CloseLotteryUI()
	{	
		CancelInvoke();
		// Closing is two steps: grow from 1 to 1.2 over 0.14s, then CloseTweenScale shrinks from
		// 1.2 to 0 and CloseBg deactivates the panel.
		SetMainTweenScale( Vector3.one, Vector3.one * scaleMul , secMainDur , 0 ); // 播放动画间隔时间
		myTweenScale.PlayForward();
		Invoke( "CloseTweenScale" , myTweenScale.duration );
		
		uiManage._selectLevelUI.GetComponent<GameSelectLevelUIMag>().BottomContainerMove( false );
		
		if(GameVar.ADFree==0){
			Platform.ShowFeatureView();
		}
	}
	
	// 开始抽奖
	public void StartLottery()
	{
		if (!lotteryEnd)
			return;
			
		inLottery = true;
		   
		lotteryEnd = false;

		int lotteryGemCost =5;
		if (GameVar.IsFreeLottery())
		{
			GameVar.SetFreeLotteryCount(0);
			freeObj.SetActiveRecursively(false);
			priceObj.SetActiveRecursively(true);
			
			GameVar.ResetDailyLottery();
		}
		else
		{
			// 扣除费用
			if (!GameVar.SetGems(-lotteryGemCost))
			{
				// A failed gem payment restores both flags so another draw can be tried; nothing
				// else has changed yet.
				inLottery = false;
				lotteryEnd = true;
				return;
			}
			GameVar.SetDailyLottery();
		}
		
		// The analytics event number is 1900 plus the daily lottery count, read after the reset or
		// increment above.
		Platform.FlurryLogEvent(1900 + GameVar.dailyLottery);
		
		SetSliderValue();
		
		currentLotteryCount = 0;
		// The int overload of Random.Range excludes its upper bound, so the roll stays below
		// lotteryUpCount (100).
		lotteryCount = Random.Range(lotteryBottomCount, lotteryUpCount);
		
		// When ChangeLuckyValue(1) returns false, the weighted roll is skipped and the configured
		// big prize is forced instead.
		if (SetLuckyValue())
		{
			// 初始化抽取的概率
			lotteryInfoDict = ReadConfigTable.LotteryInfoDict;
			index = 1;
			int probCount = 0;
			// Walks cumulative prob weights. With weights 30 and 20 and a roll of 45, the first
			// sum (30) is passed, so index becomes 2. The second sum (50) exceeds the roll, so the
			// second entry wins with index 2.
			foreach(KeyValuePair<int, LotteryInfo> info in lotteryInfoDict)
			{
				probCount += info.Value.prob;
				if (lotteryCount >= probCount)
				{
					index++;
					continue;
				}
				lotteryID = info.Key;
				break;
			}
		
			// From here lotteryCount holds the 1-based slot number of the win, not the roll.
			lotteryCount = index;
		}
		else
		{
			lotteryCount = ReadConfigTable.BigRewardNum;
			lotteryID = ReadConfigTable.PrizeKey;
		}
		
		
		// Adds nine full laps of 14 slots. FreeSpin's last move is to step lotteryCount - 1, so a
		// win at index 2 gives 128 moves and, with 14 slots, ends on sprites[127 % 14] =
		// sprites[1], the second slot.
		lotteryCount += 14f * 9;
		StartCoroutine( FreeSpin() );
	}
	
	/// 每次抽奖增加幸运值
	public bool SetLuckyValue()
	{
		if (GameVar.ChangeLuckyValue(1))
			return true;
		else
			return false;
	}
	
	
	/// 设置幸运值UI
	public void SetSliderValue()
	{
		// The bar is full at a lucky value of 50, so a value of 25 shows half full; an empty bar
		// is hidden by setting its alpha to 0.
		luckySlider.value = GameVar.GetLuckyValue() / 50f;
		
		if (luckySlider.value == 0)
		    luckySlider.alpha = 0;
		else
			luckySlider.alpha = 1;
	}
	
	IEnumerator FreeSpin()
	{
		float waitTime = 0.5f;
		while (currentLotteryCount < lotteryCount)
		{
			float ofset = currentLotteryCount / lotteryCount;
			// The pause per step follows a parabola over progress: 0.125s at the start and end,
			// 0.03125s at a quarter, 0 at the middle, so the highlight speeds up and then slows
			// before it stops.
			float mul = (ofset - 0.5f) * (ofset - 0.5f);
			yield return new WaitForSeconds(waitTime * mul * 1);
			holeSprite.transform.position = sprites[currentLotteryCount % sprites.Length].position;
			currentLotteryCount++;
		}
		
		yield return new WaitForSeconds(0.5f);
		// Looks up the winning entry in lotteryInfoDict by the lotteryID chosen in StartLottery.
		tmpInfo = lotteryInfoDict[lotteryID];
		
		if (tmpInfo.itemid > 1000 && tmpInfo.itemid < 2000)
		{
			PropVar.SetPropNum(tmpInfo.itemid, tmpInfo.itemNumber);
			WinLotteryUIManage.Instance.OpenWinLotteryUI(this, PropVar.GetPropSpriteName(tmpInfo.itemid), 
				PropVar.GetPropName(tmpInfo.itemid), UIState.LotteryReward, tmpInfo.itemNumber);
		}
		else if (tmpInfo.itemid > 2000 && tmpInfo.itemid < 3000)
		{
			// A weapon the player already owns pays its shop price in coins instead, and the popup
			// shows the coin prize with that amount.
			if (WeaponVar.WeaponIsUnlock(tmpInfo.itemid))
			{
				int price = ReadConfigTable.WeaponInfoDict[tmpInfo.itemid].price;
				GameVar.SetCoins(price); // 装备被解锁时为获得金币
				WinLotteryUIManage.Instance.OpenWinLotteryUI(this, GameVar.prizeSpriteName[0], 
					GameVar.prizeName[0], UIState.LotteryReward, price); // 反馈给玩家数字
			}
			else
			{
				WeaponVar.UnlockWeaponByLottery(tmpInfo.itemid);
				WinLotteryUIManage.Instance.OpenWinLotteryUI(this, WeaponVar.GetWeaponSpriteName(tmpInfo.itemid), 
					WeaponVar.GetWeaponName(tmpInfo.itemid), UIState.LotteryReward, tmpInfo.itemNumber);
			}
		}
		else if (tmpInfo.itemid > 6000 && tmpInfo.itemid < 7000)
		{
			Dictionary<int, CoinInfo> coinInfo = ReadConfigTable.CoinInfoDict;
			GameVar.SetCoins(coinInfo[tmpInfo.itemid].number * tmpInfo.itemNumber);
			WinLotteryUIManage.Instance.OpenWinLotteryUI(this, GameVar.prizeSpriteName[0], 
				GameVar.prizeName[0], UIState.LotteryReward, coinInfo[tmpInfo.itemid].number * tmpInfo.itemNumber);
		}
		
		// Float modulo recovers the landing slot number (128 % 14 = 2); landing on the big-reward
		// slot resets the lucky value to 0.
		if (lotteryCount % 14 == ReadConfigTable.BigRewardNum)
		{
			GameVar.SetLuckyValue(0);
		}
		
		// The flags are cleared only after the payout and the popup, so no new spin or exit can
		// start in between.
		lotteryEnd = true;
		// 更新抽奖天数，记忆天数
		GameVar.UpdateLotteryCount(1);
		inLottery = false;
	}
	
	/// 主要动画
	// 设置主题动画数值
	void SetMainTweenScale ( Vector3 from, Vector3 to , float duration = 1 , float delay = 0 )
	{
		myTweenScale.from = from;
		myTweenScale.to = to;
		myTweenScale.duration = duration;
		myTweenScale.delay = delay;
	}
	
	void PlayMainTweenScale ()
	{
		NGUITools.SetActive( bg.gameObject, true );
		// 设置起始大小
		SetMainTweenScale(  Vector3.zero , Vector3.one * scaleMul , mainDur , 0 );
		myTweenScale.PlayForward();
		// After the growth to 1.2, RevMainTweenScale plays 1→1.2 in reverse over 0.14s so the
		// panel settles at scale 1, then anchors it.
		Invoke( "RevMainTweenScale" , myTweenScale.duration );
	}
	
	void RevMainTweenScale ()
	{
		// 设置消失时间
		SetMainTweenScale( Vector3.one, Vector3.one * scaleMul , secMainDur , 0 ); 
		myTweenScale.PlayReverse();
		
		SetAnchor(); // 停止动画后设置锚点
	}
	
	// 设置锚点
	void SetAnchor()
	{
		UIWidget uiWidget = gameObject.GetComponent<UIWidget>();
		uiWidget.SetAnchor(uiManage.transform);
		// Stretches the panel over UI Root with a 2-pixel overhang on every side.
		uiWidget.leftAnchor.absolute = -2;
		uiWidget.rightAnchor.absolute = 2;
		uiWidget.topAnchor.absolute = 2;
		uiWidget.bottomAnchor.absolute = -2;
		
		// 抽奖旋转大小固定
		SetSize();
	}
	
	void CloseTweenScale ()
	{
		// 停止位设置
		SetMainTweenScale( Vector3.zero, Vector3.one * scaleMul , 0.38f , 0 );
		myTweenScale.PlayReverse();
		Invoke( "CloseBg" , myTweenScale.duration );
	}
	
	void CloseBg ()
	{
		NGUITools.SetActive( transform.gameObject, false );
	}
	
	// 设置抽奖图标大小
	void SetSize()
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			UISprite awardSprite = sprites[i].FindChild("award").GetComponent<UISprite>();
			// Scales each award icon to a width of 60 while keeping its aspect ratio: 120×90
			// becomes 60×45.
			float mul = 60f / awardSprite.width;
			awardSprite.width = (int)(awardSprite.width * mul);
			awardSprite.height = (int)(awardSprite.height * mul);
		}
	}
}
