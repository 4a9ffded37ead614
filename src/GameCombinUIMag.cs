/*
 * Builds and shows the scrolling combine screen. Start copies the CombinInfoDict keys into the
 * static combinInfoList and instantiates 17 items from the UIPrefab/Item resource under the grid,
 * naming each one by its index. OpenOrCloseCombinUI(true) slides and fades the panel in, hides the
 * bottom banner and refreshes the scroll panel. RefreshCull then runs 0.1 s later to refresh the
 * cull panel again and stretch the widget over the UI Root. Closing reverses the tweens and
 * deactivates the panel. Awake sets the static Instance, and ClearStaticReference clears it once
 * it is registered with SelectLevelSenceManage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GameCombinUIMag : MonoBehaviour, IClearInterface
{
	private const int ITEM_NUM = 17;
	private const int GAP_SIZE = -93; // item之间的距离
	private static GameCombinUIMag instance;
	private UIManageSelectLevel uiManage;
	public TweenPosition myTweenPosition;
	public TweenAlpha myAlpha;
	public TweenPosition bottomTweenPosition;
	public UIGrid _myGrid;
	
	public Transform priceBg; //物品价格界面
	private Transform myTrans; //combin界面
	
	public static List<int> combinInfoList = new List<int>();
	public UIScrollView myScrollView;
	public UIPanel cullPanel; //需要用于refresh的panel
	
	//单例
	public static GameCombinUIMag Instance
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
		int width = Screen.width;
		// The slide-in tween starts at an x equal to Screen.width, so PlayForward brings the panel
		// in from the right.
		myTweenPosition.from = new Vector3(width, 0, 0);
		myTrans = transform;
		uiManage = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
	}
	
	// Use this for initialization
	void Start()
	{
		SelectLevelSenceManage.Instance.RegisterStaticReference(Instance);
		combinInfoList.AddRange(ReadConfigTable.CombinInfoDict.Keys);

		//实例化 list中17个项
		string path  = "UIPrefab/Item";
		GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
		for(int i = 0; i < ITEM_NUM; i++)
		{
			GameObject m_go = Instantiate(prefab) as GameObject;
			m_go.transform.parent = _myGrid.transform;
			m_go.transform.localScale = Vector3.one;
			
			//调整为一行一列; 共17列；
			Vector3 offset = Vector3.up * GAP_SIZE * (float)i;
			// Items stack downward 93 units apart, so item 0 sits at y 0 and item 2 at y -186. The
			// grid repositions them on its next update.
			m_go.transform.localPosition = offset;
			m_go.transform.name = i.ToString();
		}
		_myGrid.repositionNow = true;
	}
	
	public void ClearStaticReference()
	{
		instance = null;
	}

	public void SwitchToSelectLevelUI()
	{
		// Pops one entry from the shared state stack before the select-level UI reopens.
		UIManageSelectLevel.stateStack.Pop();//指针回退1个
		OpenOrCloseCombinUI(false);
		uiManage._selectLevelUI.GetComponent<GameSelectLevelUIMag>().OpenOrCloseSelectLevelUI(true);
		SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
	}
	
	//打开combin界面
	public void OpenOrCloseCombinUI(bool isOpen = true)
	{
		if(isOpen)//从"选关界面"进入"改装界面"
		{
			//将价格界面关闭
			NGUITools.SetActive(priceBg.gameObject, false);
			
			myTweenPosition.PlayForward();
			myAlpha.PlayForward();
			//底部banner隐藏
			bottomTweenPosition.PlayReverse();
			
			myScrollView.GetComponent<UIPanel>().Refresh();
			myScrollView.GetComponent<UIPanel>().SetDirty();

			uiManage.currentState = UIState.CombinUI;
			
			//在SetDirty()之后就会失效，所以再delay调用一下
			Invoke("RefreshCull", 0.1f);
			Platform.HideFeatureView();
		}
		else //改装界面返回
		{
			myTweenPosition.PlayReverse();
			myAlpha.PlayReverse();
			//底部banner显示
			bottomTweenPosition.PlayForward();
			
			CloseCombin(); //不关闭的话，滚动scrollview时，在其他界面会看到怪异的item
			if (GameVar.ADFree == 0)
			{
				Platform.ShowFeatureView();
			}
		}
	}
	
	private void SetAnchor()
	{
		//调整combin界面 Anchor为全屏，否则SetDirty()（刷新裁剪界面）会出错
		UIWidget widget = myTrans.GetComponent<UIWidget>();
		widget.SetAnchor(uiManage.transform);
		// These offsets extend the widget 2 units past each edge of the UI Root.
		widget.leftAnchor.absolute = -2;
		widget.rightAnchor.absolute = 2;
		widget.topAnchor.absolute = 2;
		widget.bottomAnchor.absolute = -2;
		
	}
	
	
	//关闭combin
	private void CloseCombin()
	{
		NGUITools.SetActive(myTrans.gameObject, false);
	}
	
	//更新scrollview中item内容
	private void RefreshCull()
	{
		cullPanel.SetDirty();
		cullPanel.Refresh();
		SetAnchor();
	}


	//商店按钮
	public void ShopBtn()
	{
		SwitchToSelectLevelUI();
		uiManage.OpenWeaponShop();
		SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
	}
}
