/*
 * Drives one row of the combine list: three ingredient props and the weapon they combine into.
 * Start maps the GameObject's name to a key in GameCombinUIMag.combinInfoList. While the row's
 * world y lies between 6.5 and 7.6, it fills four pooled Combin_Item children and refreshes their
 * counts each frame; outside that band it returns them to UIPool. Clicking an ingredient asks
 * GemsPriceUIManage to sell the missing amount. Clicking the weapon either unlocks it when all
 * ingredients are held or sells the whole shortfall. GemsPriceUIManage then calls back UpdateUI
 * and ReplaceWeaponSprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponCombinUIManage : MonoBehaviour,IClearInterface {

	//每个prefabitem单元中子单元数量
	private const int ITEM_NUM = 4;
	public UILabel item1Lable;
	public UILabel item2Lable;
	public UILabel item3Lable;
	public UILabel weaponIDLabel;
	public UILabel weaponPriceLabel;

	public UISprite item1Sprite;
	public UISprite item2Sprite;
	public UISprite item3Sprite;

	public UISprite weaponSprite;
	
	//道具相关
	int item1Num; //合成要求 道具需求数量
	int item2Num;
	int item3Num;
	int idItem1; //照相道具ID
	int idItem2; //徽章
	int idItem3; //铁饼道具
	
	/// <summary>
	/// Key into CombinInfoDict and WeaponInfoDict for this row's weapon, set in Start.
	/// </summary>
	int key;
	

	CombinInfo combinInfo;

	private int item1Count; //当前拥有道具的数量
	private int item2Count;
	private int item3Count;
	private int item1Gems; //道具单个价格
	private int item2Gems;
	private int item3Gems;
	
	//单例
	private static WeaponCombinUIManage instance;
	/// <summary>
	/// Scratch value that holds color1 or color2 for the label being written.
	/// </summary>
	private string color;
	/// <summary>
	/// Counts last written to the labels; UpdateUI rewrites a label only when the live count
	/// differs from these.
	/// </summary>
	private int previousItem1Count; //上次统计减的 道具1数量
	private int previousItem2Count;
	private int previousItem3Count;
	private Transform myTrans;
	private bool inArea;
	public AudioClip clip;
	//武器图片图片集
	public UIAtlas weaponAtlas;
	public UIAtlas publicAtlas;
	
	/// <summary>
	/// NGUI color tags: color1 marks an ingredient still short of its requirement, and color2 marks
	/// one that is met.
	/// </summary>
	private string color1 = "[D31B1B]";
	private string color2 = "[FFFFFF]";
	
	private string coinSpriteName = "ui_img_jinbi";
	
	//显示在武器scrollview的一个item中
	private List<Transform> itemList = new List<Transform>();
	
	//判断是否为第一次进入combin界面；用于初始化武器购买次数item 位置
	private bool first = true;
	
	/// <summary>
	/// Local positions of the four children: the three ingredients left to right, then the weapon
	/// at index 3.
	/// </summary>
	private Vector3[] posOfItem = new Vector3[]
	{
		new Vector3(-163,6,0),
		new Vector3(-59, 6, 0),
		new Vector3(48, 6, 0),
		new Vector3(168, 1, 0)
	};
	
	Vector3 posOfLable1 = new Vector3(34, -19, 0);
	Vector3 posOfLable2 = new Vector3(0, -23, 0);
	
	//单例
	public static WeaponCombinUIManage Instance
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
		myTrans = this.transform;
	}
	
	public void ClearStaticReference()
	{
		instance = null;
	}
	
	
	void OnEnable()
	{
		// Re-armed on each enable, so Update hides the weapon label again on the first visible
		// frame.
		first = true;
	}
	
	// Use this for initialization
	void Start () 
	{	
		//知道序列号，从先前配置文件中读取信息
		int ID = (int.Parse(this.name));
		key = GameCombinUIMag.combinInfoList[ID];

		//如果在可视范围中，需要实例化子单元 或者 生成
		if(myTrans.position.y > 6.5f && myTrans.position.y < 7.6f)
		{
			inArea = true;
			
			GenCombinItem();
			
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// A y of exactly 6.5 or 7.6 matches neither branch, so the row keeps its current children.
		if(myTrans.position.y > 6.5f && myTrans.position.y < 7.6f)
		{
			//用于区分武器个数未-1情况下，而出现的情况：武器使用次数超过规定，但是没有weaponprice label
			//原因：武器由不能使用-->能使用
			if(myTrans.childCount <= 0)
			{
				GenCombinItem();
			}
            UpdateUI();
			if(first)
			{
				first = false;
				// itemList's last entry is the weapon child; on the first visible frame after an
				// enable, its label is switched off.
				itemList[itemList.Count-1].FindChild("Label").GetComponent<UILabel>().gameObject.active = false;
			}
		}
		else if(myTrans.position.y < 6.5f ||  myTrans.position.y > 7.6f)
		{
			if(myTrans.childCount > 0)
			{
				// itemList is not cleared here. The next GenCombinItem clears it before refilling,
				// and that call is triggered once childCount drops to 0.
				for(int i = 0; i < itemList.Count; i ++)
				{
					itemList[i].parent = null;
					UIPool.Instance.StoreUI(UIType.Combin_Item, itemList[i]);
				}
			}
		}
	}
	
	//每个戒指都需要挂在一个戒指单元
	private void GenCombinItem()
	{
		itemList.Clear();
		for(int i = 0; i < ITEM_NUM; i ++)
		{
			Transform itemInstance;
			itemInstance = UIPool.Instance.GetUI(UIType.Combin_Item);
			itemList.Add(itemInstance);
			//设置父类
			itemInstance.parent = myTrans;
			itemInstance.localScale = Vector3.one;
			itemInstance.localPosition = posOfItem[i];

			// Index 3 is the weapon. If unlocked, it shows the coin sprite and coin price via
			// ReplaceWeaponSprite; if locked, it shows the weapon image with the price label
			// hidden.
			if(i == 3)
			{
				weaponPriceLabel = itemInstance.FindChild("Label").GetComponent<UILabel>();
				weaponPriceLabel.transform.localPosition = posOfLable2;
				weaponSprite = itemInstance.GetComponent<UISprite>();
				
				UIButton btn = itemInstance.GetComponent<UIButton>();
				if(WeaponVar.WeaponIsUnlock(key))
				{
					ReplaceWeaponSprite();
				}
				else
				{
					string name = ReadConfigTable.WeaponInfoDict[key].img;
					itemInstance.GetComponent<UISprite>().atlas = weaponAtlas;
					weaponSprite.spriteName = name;
					weaponSprite.MakePixelPerfect();
					//此时Highlight图片背景为白，需要修改图片集，然后导入
					btn.normalSprite = name;
					
					//需要修改价格label被激活property，否则图片size为154*154

					weaponPriceLabel.gameObject.active = false;	
				}
				weaponSprite.ParentHasChanged();//是图片超出区域问题出现时;需要重构图片
				
				// Clearing first leaves one handler on the pooled button; without it, each reuse
				// would add another OpenGemsPriceWeapon call.
				btn.onClick.Clear();
				//按钮的addcompont 替代
				btn.onClick.Add(new EventDelegate(OpenGemsPriceWeapon));
			}
			else
			{
				//需要统一子单元的label位置，并且要让图片适应背景图中心位置
				itemInstance.FindChild("Label").localPosition = posOfLable1;
				itemInstance.FindChild("Label").gameObject.active = true;
				
				if(i == 0)//首位道具需要有价格显示区；
				{
					// Each ingredient branch caches the required id, count and unit gem price. It
					// also seeds previousItemNCount with the owned count, so UpdateUI's first pass
					// leaves the label alone.
					int id1 = ReadConfigTable.CombinInfoDict[key].item1ID;
					idItem1 = id1;
					int i1 = ReadConfigTable.CombinInfoDict[key].item1Num;
					item1Num = i1;
					item1Gems = ReadConfigTable.PropInfoDict[idItem1].price;
					int i2 = PropVar.GetPropNum(id1);
					previousItem1Count = i2;
					
					
					
					//此时Highlight图片背景为白，需要修改图片集，然后导入
					string name = ReadConfigTable.PropInfoDict[id1].img;
					itemInstance.GetComponent<UISprite>().atlas = weaponAtlas;
					itemInstance.GetComponent<UISprite>().spriteName = name;
					itemInstance.GetComponent<UIButton>().normalSprite = name;
					item1Sprite = itemInstance.GetComponent<UISprite>();

					item1Sprite.MakePixelPerfect();

					color = (i2 < i1)?color1:color2;
					// The label reads owned/required, e.g. owning 2 of 5 gives color1 followed by
					// 2[-]/5. The [-] tag closes the color, so only the owned count is tinted.
					itemInstance.FindChild("Label").GetComponent<UILabel>().text = color + i2 + "[-]" + "/" + i1;
					//子道具的ID 数量 单价
					item1Lable = itemInstance.FindChild("Label").GetComponent<UILabel>();
					//d按钮的addcompont 替代
					itemInstance.GetComponent<UIButton>().onClick.Clear();
					itemInstance.GetComponent<UIButton>().onClick.Add(new EventDelegate(OpenGemsPriceItem1));
				}
				else if(i == 1)
				{
					int id1 = ReadConfigTable.CombinInfoDict[key].item2ID;
					idItem2 = id1;
					int i1 = ReadConfigTable.CombinInfoDict[key].item2Num;
					item2Num = i1;
					item2Gems = ReadConfigTable.PropInfoDict[idItem2].price;
					int i2 = PropVar.GetPropNum(id1);
					previousItem2Count = i2;
					
					//此时Highlight图片背景为白，需要修改图片集，然后导入
					string name = ReadConfigTable.PropInfoDict[id1].img;
					itemInstance.GetComponent<UISprite>().atlas = weaponAtlas;
					itemInstance.GetComponent<UISprite>().spriteName = name;
					itemInstance.GetComponent<UIButton>().normalSprite = name;
					item2Sprite = itemInstance.GetComponent<UISprite>();
					
					item2Sprite.MakePixelPerfect();
					
					color = (i2 < i1)?color1:color2;
					itemInstance.FindChild("Label").GetComponent<UILabel>().text = color + i2 + "[-]" + "/" + i1;
					item2Lable = itemInstance.FindChild("Label").GetComponent<UILabel>();
					//d按钮的addcompont 替代
					itemInstance.GetComponent<UIButton>().onClick.Clear();
					//这样替代可以保证 每个按钮绑定一个事件，而不会累加（一个按钮绑定多个）
					itemInstance.GetComponent<UIButton>().onClick.Add(new EventDelegate(OpenGemsPriceItem2));
				}
				else if(i == 2)
				{
					int id1 = ReadConfigTable.CombinInfoDict[key].item3ID;
					idItem3 = id1;
					int i1 = ReadConfigTable.CombinInfoDict[key].item3Num;
					item3Num = i1;
					item3Gems = ReadConfigTable.PropInfoDict[idItem3].price;
					int i2 = PropVar.GetPropNum(id1);
					previousItem3Count = i2;
					
					//此时Highlight图片背景为白，需要修改图片集，然后导入
					string name = ReadConfigTable.PropInfoDict[id1].img;
					itemInstance.GetComponent<UISprite>().atlas = weaponAtlas;
					itemInstance.GetComponent<UISprite>().spriteName = name;
					itemInstance.GetComponent<UIButton>().normalSprite = name;
					item3Sprite = itemInstance.GetComponent<UISprite>();
					
					item3Sprite.MakePixelPerfect();
					
					color = (i2 < i1)?color1:color2;
					itemInstance.FindChild("Label").GetComponent<UILabel>().text = color + i2 + "[-]" + "/" + i1;
					item3Lable = itemInstance.FindChild("Label").GetComponent<UILabel>();
					//d按钮的addcompont 替代
					itemInstance.GetComponent<UIButton>().onClick.Clear();
					itemInstance.GetComponent<UIButton>().onClick.Add(new EventDelegate(OpenGemsPriceItem3));
				}
				
				//更新child 大小
				itemInstance.GetComponent<UISprite>().ParentHasChanged();
				itemInstance.FindChild("Label").GetComponent<UILabel>().ParentHasChanged();
			}
		}
	}

	//刷新界面显示数值
	public void UpdateUI()
	{		
		// Reads live prop counts and rewrites only the labels whose count changed since the last
		// call. GenCombinItem must have set the ids and labels first.
		item1Count = PropVar.GetPropNum(idItem1);
		item2Count = PropVar.GetPropNum(idItem2);
		item3Count = PropVar.GetPropNum(idItem3);
		
		if(item1Count != previousItem1Count) 
		{
			color = (item1Count < item1Num)?color1:color2;
			item1Lable.text = color + item1Count + "[-]" + "/" + item1Num;
		}
		if(item2Count != previousItem2Count)
		{
			color = (item2Count < item2Num)?color1:color2;
			item2Lable.text = color + item2Count + "[-]" + "/" + item2Num;
		}
			
		if(item3Count != previousItem3Count)
		{
			color = (item3Count < item3Num)?color1:color2;
			item3Lable.text = color + item3Count + "[-]" + "/" + item3Num;
		}
		
		previousItem1Count = item1Count;
		previousItem2Count = item2Count;
		previousItem3Count = item3Count;
	}
	
	//点击子道具item1打开，grid需要买的数量乘以price
	public void OpenGemsPriceItem1()
	{
		SoundManage.Instance.PlayOneShot(clip);
		item1Count = PropVar.GetPropNum(idItem1); 
		// Buys only the shortfall: needing 5, owning 2, at a unit price of 10 gives num 3 and a
		// price of 30. Owning 5 or more gives 0 or less, so the method returns.
		int num = item1Num - item1Count;
		
		int GemsPrice = num * item1Gems;
		
		//如果GemsPrice处于负数或者0状态，则表示自身包含所需材料大于或等于合成要求，直接选择跳过
		if(GemsPrice <= 0)
		{
			return;
		}
		
		// Opening comes before InitialGemsPrice, which then fills the dialog that OpenGemsPriceUI
		// has activated.
		GemsPriceUIManage.Instance.OpenGemsPriceUI();
		GemsPriceUIManage.Instance.InitialGemsPrice(item1Sprite.spriteName, GemsPrice, idItem1, num, this, weaponAtlas);
	}

	//点击子道具item2打开，grid需要买的数量乘以price
	public void OpenGemsPriceItem2()
	{
		SoundManage.Instance.PlayOneShot(clip);
		item2Count = PropVar.GetPropNum(idItem2); 
		// Same shortfall pricing as OpenGemsPriceItem1, for the second ingredient.
		int num = item2Num - item2Count;
		
		int GemsPrice = num * item2Gems;
		
		//如果GemsPrice处于负数或者0状态，则表示自身包含所需材料大于或等于合成要求，直接选择跳过
		if(GemsPrice <= 0)
		{
			return;
		}
		
		GemsPriceUIManage.Instance.OpenGemsPriceUI();
		GemsPriceUIManage.Instance.InitialGemsPrice(item2Sprite.spriteName, GemsPrice, idItem2, num, this, weaponAtlas);
	}

	//点击子道具item3打开，grid需要买的数量乘以price
	public void OpenGemsPriceItem3()
	{
		SoundManage.Instance.PlayOneShot(clip);
		item3Count = PropVar.GetPropNum(idItem3); 
		// Same shortfall pricing as OpenGemsPriceItem1, for the third ingredient.
		int num = item3Num - item3Count;
		
		int GemsPrice = num * item3Gems;
		
		//如果GemsPrice处于负数或者0状态，则表示自身包含所需材料大于或等于合成要求，直接选择跳过
		if(GemsPrice <= 0)
		{
			return;
		}
		
		GemsPriceUIManage.Instance.OpenGemsPriceUI();
		GemsPriceUIManage.Instance.InitialGemsPrice(item3Sprite.spriteName, GemsPrice,idItem3, num, this, weaponAtlas);
	}
	
	//点击武器item4打开，需要计算道具item1 2 3共计graid价格，未购买道具数量乘以price
	public void OpenGemsPriceWeapon()
	{
		SoundManage.Instance.PlayOneShot(clip);
		item1Count = PropVar.GetPropNum(idItem1); 
		item2Count = PropVar.GetPropNum(idItem2); 
		item3Count = PropVar.GetPropNum(idItem3); 
		int num = 1;
		//没有道具购买，需要进入继续界面；
		//某个道具购买数量为负数，则需要按照0处理
		int GemsPrice1 = (item1Num - item1Count) * item1Gems;
		if(GemsPrice1 <= 0)
		{
			GemsPrice1 = 0;
		}
		int GemsPrice2 = (item2Num - item2Count) * item2Gems;
		if(GemsPrice2 <= 0)
		{
			GemsPrice2 = 0;
		}
		int GemsPrice3 = (item3Num - item3Count) * item3Gems;
		if(GemsPrice3 <= 0)
		{
			GemsPrice3 = 0;
		}
		int GemsPrice = GemsPrice1 + GemsPrice2 + GemsPrice3; //购买的道具数量，只要大于合成要求，则都按照要求算
		
		//如果GemsPrice处于负数或者0状态，则表示自身包含所需材料大于或等于合成要求，直接选择跳过
		if(GemsPrice == 0 && !WeaponVar.WeaponIsUnlock(key))
		{
			//1、飘出奖励界面
			string name = ReadConfigTable.WeaponInfoDict[key].name;
			WinLotteryUIManage.Instance.OpenWinLotteryUI(this, weaponSprite.spriteName, name, UIState.CombinReward);
			//2、eventhandler处理在 WinUI中设置item到背包
			WeaponVar.UnLockWeaponByCombin(key);
			//3、使sprite变回金币状态，为购买完毕状态
			weaponSprite.spriteName = coinSpriteName;
			
			UpdateUI();
			ReplaceWeaponSprite();
			GameVar.UpdateCombinCount(1);
		}
		else //从跳过改换成跳转
		{
			GemsPriceUIManage.Instance.OpenGemsPriceUI();
			UIAtlas atlas = weaponAtlas;
			// An unlocked weapon already shows the coin sprite, which lives in publicAtlas. The
			// dialog opens even when the total is 0.
			if(WeaponVar.WeaponIsUnlock(key))
			{
				atlas = publicAtlas;
			}
			GemsPriceUIManage.Instance.InitialGemsPrice(weaponSprite.spriteName, GemsPrice, this.key, num, this, atlas, 1);
		}
	}
	
	
	
	/// <summary>
	/// Turns the weapon child into its coin form: the coin sprite from publicAtlas on both the
	/// sprite and the button, and the configured coinPrice on the label, which ends active. It
	/// needs weaponSprite and weaponPriceLabel, which GenCombinItem sets.
	/// </summary>
	public void ReplaceWeaponSprite()
	{
		weaponSprite.atlas = publicAtlas;
		weaponSprite.GetComponent<UIButton>().normalSprite = coinSpriteName;
		weaponSprite.spriteName = coinSpriteName;
		weaponSprite.MakePixelPerfect();
		weaponSprite.MarkAsChanged();
		weaponPriceLabel.gameObject.active = true;
		weaponPriceLabel.text = ReadConfigTable.CombinInfoDict[key].coinPrice.ToString();
		weaponPriceLabel.gameObject.active = false;
		weaponPriceLabel.MarkAsChanged();
		weaponPriceLabel.gameObject.active = true;
	}
}
