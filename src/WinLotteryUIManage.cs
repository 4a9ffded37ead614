/*
 * Shows the reward panel after a combine or lottery win. OpenWinLotteryUI picks the atlas, sets
 * the sprite and name, pushes LotteryReward onto the shared state stack and saves the previous UI
 * state. CloseWinLotteryUI pops that entry and restores the saved state.
 */
using UnityEngine;

public class WinLotteryUIManage : MonoBehaviour,IClearInterface {
	public TweenPosition myTweenPos;

	private static WinLotteryUIManage instance;
	
	private MonoBehaviour source;
	
	
	//奖励界面 图集
	public UIAtlas publicAtlas;
	public UIAtlas weaponAtlas;
	
	public UIManageSelectLevel uiManage;
	
	public UISprite propSprite;
	
	public UILabel weaponNameLabel;
	
	//单例
	public static WinLotteryUIManage Instance
	{
		get
		{
			return instance;
		}
		
		set
		{
			instance = value;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public void ClearStaticReference()
	{
		instance = null;
	}

	// Use this for initialization
	void Start()
	{
		SelectLevelSenceManage.Instance.RegisterStaticReference(instance);
		
	}
	
	//此处较复杂，guilotteryUI中抽奖界面有通用的物品 钻石或者银币，也有和武器名称同名的物品，所以需要漫长的判断
	public void OpenWinLotteryUI(MonoBehaviour source, string spriteName, string weaponName, UIState currentState,int num = 0)
	{
		if(spriteName == null) return;
		// Only these two sprite names use publicAtlas; any other name is looked up in weaponAtlas.
		if(spriteName == "ui_img_jinbi" || spriteName == "ui_img_zuanshi")
		{
			propSprite.atlas = publicAtlas;
		}
		else
		{
			propSprite.atlas = weaponAtlas;
		}
		this.source = source;
		propSprite.spriteName = spriteName;
			// A nonzero num is appended, e.g. num 3 gives the name followed by * 3.
			if(num == 0)
			{
				weaponNameLabel.text = weaponName;
			}
			else
			{
				weaponNameLabel.text = weaponName + " * "+num;
			}
			
		UIManageSelectLevel.stateStack.Push(UIState.LotteryReward);
		myTweenPos.PlayForward();
		uiManage.previousState = uiManage.currentState;
		uiManage.currentState = currentState;
	}

	//关闭winLotteryUI，返回到gamecombinUI中
	public void CloseWinLotteryUI()
	{
		UIManageSelectLevel.stateStack.Pop();//指针回退1个
		uiManage.currentState = uiManage.previousState;
		myTweenPos.PlayReverse();
	}
	
	//关闭winUI
	public void OpenMenuUI()
	{
		// The source decides where the menu button goes; a source of any other type leaves the
		// panel open.
		if(source is WeaponCombinUIManage || source is GemsPriceUIManage)
		{
			CloseWinLotteryUI();
			GameCombinUIMag.Instance.SwitchToSelectLevelUI();
		}
		else if(source is LotteryUIManage)
		{
			LotteryUIManage.Instance.SwitchToSelectLevelUI();
			CloseWinLotteryUI();
		}
	}
}
