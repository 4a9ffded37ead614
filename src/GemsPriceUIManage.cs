/*
 * Runs the gem purchase dialog for combine ingredients and weapons. A caller opens it with
 * OpenGemsPriceUI, then fills it with InitialGemsPrice, which stores the price, id, count, flag
 * and the calling WeaponCombinUIManage. CostGems spends the gems and then unlocks the weapon, pays
 * out its coin price, or adds the props, and refreshes the caller afterwards. Opening and closing
 * are scale tweens chained with Invoke. CancelInvoke at each start drops any pending step of an
 * earlier animation.
 */
using UnityEngine;

public class GemsPriceUIManage : MonoBehaviour, IClearInterface {

	const float scaleMul = 1.2f;
	const float bgDur = 0.01f;
	//tween动画时长
	const float mainDur = 0.2f;
	const float secMainDur = 0.1f;
	//tween动画延迟
	const float delayTime = 0f;

	public UISprite weaponSprite;
	public UILabel weaponPrice;
	
	public TweenPosition myTween;
	
	private static GemsPriceUIManage instance;

	public Transform bg;
	public TweenScale myTweenScale;
	public Transform myTrans;
	private UIManageSelectLevel uiManage;
	
	int price; //武器价格
	int id; //物品id
	int num; //物品数量
	int isWeapon;
	WeaponCombinUIManage weaponCombinInstance;
	public AudioClip clip;
	public AudioClip combinClip;
	public UILabel label;
	
	//单例
	public static GemsPriceUIManage Instance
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
		myTrans = transform;
		uiManage = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
	}
	
	public void ClearStaticReference()
	{
		instance = null;
	}
	
	// Use this for initialization
	void Start()
	{
		uiManage = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
		SelectLevelSenceManage.Instance.RegisterStaticReference(instance);
		
	}
	
	//打开武器价格界面
	public void OpenGemsPriceUI()
	{
		UIManageSelectLevel.stateStack.Push(UIState.GemsPriceUI);
			
		CancelInvoke();
		PlayMainTweenScale();
		uiManage.currentState = UIState.GemsPriceUI;
	}
	
	//初始化武器、砖石价格界面，name为武器名，price为砖石价格，id：物品id，num：物品数量
	//instance: WeaponCombinUIManage实例；flag：是否是需要购买整个金币
	public void InitialGemsPrice(string name, int price, int id, int num, WeaponCombinUIManage instance, UIAtlas atlas, int flag = 0)
	{
		this.price = price;
		this.id = id;
		this.num = num;
		weaponCombinInstance = instance;
		isWeapon = flag;
		
		// A flag of 1 marks a weapon, so the name label reads WeaponInfoDict; otherwise it reads
		// PropInfoDict. The id must exist in the matching table.
		if (isWeapon == 1) 
		{
			label.text = ReadConfigTable.WeaponInfoDict[this.id].name;	
		}
		else
		{
			label.text = ReadConfigTable.PropInfoDict[this.id].name;
		}
		//设置图集+sprite
		weaponSprite.atlas = atlas;
		weaponSprite.spriteName = name;
		weaponSprite.MakePixelPerfect();
		//让显示图片大小一致
		float scale = 120f/weaponSprite.width;
		weaponSprite.width = (int)(weaponSprite.width*scale);
		weaponSprite.height = (int)(weaponSprite.height*scale);
		//图片位置修正，保证处于背景框中心位置
		weaponSprite.transform.localPosition = new Vector3(-60, 37.5f, 0);
		
		weaponPrice.text = price.ToString();
	}
	
	//关闭武器价格界面
	public void CloseGemsPriceUI()
	{
		UIManageSelectLevel.stateStack.Pop();//指针回退1个
		
		CancelInvoke();
		
		SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur, 0);
		myTweenScale.PlayForward();
			
		// Closing takes two steps: a 0.1 s growth from 1 to 1.2, then CloseTweenScale shrinks the
		// panel to zero.
		Invoke("CloseTweenScale", myTweenScale.duration);
		uiManage.currentState = UIState.CombinUI;
		
	}
	
	//确定花费砖石按钮
	public void CostGems()
	{
		
		// If SetGems returns false, the purchase stops here with nothing else changed.
		if(!GameVar.SetGems(-price))
		{
			return;
		}
		
		// A locked weapon is unlocked and shown on the reward screen. The dialog closes first, so
		// its state-stack entry is popped before WinLotteryUI pushes its own.
		if(isWeapon == 1 && !WeaponVar.WeaponIsUnlock(id))
		{
			string name = ReadConfigTable.WeaponInfoDict[id].name;
			CloseGemsPriceUI();
			WinLotteryUIManage.Instance.OpenWinLotteryUI(this, weaponSprite.spriteName, name, UIState.CombinReward);
			
			WeaponVar.UnLockWeaponByCombin(id);
			TopContainerUIManage.Instance.UpdateUI();
			weaponCombinInstance.UpdateUI();
			weaponCombinInstance.ReplaceWeaponSprite();
			SoundManage.Instance.PlayOneShot(combinClip);
			
			GameVar.UpdateCombinCount(1);
		}
		else if(isWeapon == 1 && WeaponVar.WeaponIsUnlock(id))//已购买的武器需要修改武器状态isLock 以确保更新BattleInfoList
		{
			WeaponVar.UnLockWeaponByCombin(id);
			// An already unlocked weapon instead pays out its configured coin price through
			// SetCoins.
			int coinPrice = ReadConfigTable.CombinInfoDict[id].coinPrice;
			GameVar.SetCoins(coinPrice);
			
			TopContainerUIManage.Instance.UpdateUI();
			
			weaponCombinInstance.UpdateUI(); 
			
			CloseGemsPriceUI();
			SoundManage.Instance.PlayOneShot(combinClip);
			//统计系统
			//1201~1205
			Platform.FlurryLogEvent(1201 + id - 2001);
		}
		else
		{
			SoundManage.Instance.PlayOneShot(clip);
			// num is the shortfall the caller computed, e.g. 3 when 2 of 5 are owned.
			PropVar.SetPropNum(id, num);
			weaponCombinInstance.UpdateUI();
			TopContainerUIManage.Instance.UpdateUI();
			//1301~1305
			Platform.FlurryLogEvent(1301 + id - 1001);
			CloseGemsPriceUI();
		}
		
	}
	
	//设置主局部动画
	private void SetMainTweenScale(Vector3 from, Vector3 to, float duration = 1, float delay = 0)
	{
		myTweenScale.from = from;
		myTweenScale.to = to;
		myTweenScale.duration = duration;
		myTweenScale.delay = delay;
	}
	
	//播放主局局tween效果
	private void PlayMainTweenScale()
	{
		NGUITools.SetActive(bg.gameObject, true);
		if(myTrans == null)
			myTrans = this.transform;
		NGUITools.SetActive(myTrans.gameObject, true);
		
        	// Grows from zero to 1.2 over 0.2 s; RevMainTweenScale then settles it back to 1.
        	SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur, 0);
		
		myTweenScale.PlayForward();
		
		// duration is read after SetMainTweenScale, so the delay matches the 0.2 s just set.
		Invoke("RevMainTweenScale", myTweenScale.duration);
	}
	//反转播放主局部efffect
	private void RevMainTweenScale()
	{
		SetMainTweenScale(Vector3.one, Vector3.one*scaleMul, secMainDur, 0);
		//PlayReverse相当于Play -1，一直是双向播放
		myTweenScale.PlayReverse();
	}
	
	//关闭tween动画，缩小(播放反转)以实现关闭
	private void CloseTweenScale()
	{
		// Reversing plays toward from, so the panel shrinks from 1.2 to zero over 0.3 s before
		// CloseBg deactivates it.
		SetMainTweenScale(Vector3.zero, Vector3.one*scaleMul, 0.3f, 0);
		myTweenScale.PlayReverse();
		Invoke("CloseBg", myTweenScale.duration);
	}
	
	//关闭光标，之前不调用CloseBg()就无法点击其下方item
	private void CloseBg()
    {
        NGUITools.SetActive(bg.gameObject, false);
	NGUITools.SetActive(myTrans.gameObject, false);
    }
	
	//返回按钮
	public void BackBtn()
	{	
		CloseGemsPriceUI();
	}
}
