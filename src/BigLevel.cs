/*
 * Lays out up to eleven level icons for one chapter on the level-select panel. It takes pass,
 * current and unlock icons from UIPool and places them at fixed local positions. SetPara supplies
 * the chapter index and the player's current level. Update calls Show while the panel is between 5
 * and 9.2 world y and its icons are missing or inactive. RecycleItem returns the children to the
 * pool, chosen by name.
 */
using UnityEngine;

public class BigLevel : MonoBehaviour {

	private const int LEVEL_NUM = 11;
	
	private Transform myTrans;
	private GameObject currLevel;
	private GameObject passLevel;
	private GameObject unlockLevel;
	// 要生成的大关的开始值 
	private int beginNum;
	private int currentLevel;
	
	/// <summary>
	/// Local x and y for slots 0 to 10, indexed together.
	/// </summary>
	private float[] levelPosx = new float[] { 19f, -112f, 14f, 124f, 14f, -112f, 10f, 116f, 2f, -112f, -4f };
	private float[] levelPosy = new float[] { -330f, -250f, -173f, -111f, -48f, 25f, 98f, 166f, 226f, 297f, 358f };
	
	void Awake () {
		myTrans = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (myTrans.position.y < 9.2f)
		{
			if (myTrans.position.y > 5f)
			{
				if (beginNum == 0)
				{
					// Chapter 0 needs only ten icons because Show skips slot 0.
					if (myTrans.childCount < 10)
					{
						Show();
					}
					else
					{
						if (!myTrans.GetChild(0).gameObject.active)
						{
							Show();
						}
					}
				}
				else
				{
					if (myTrans.childCount < LEVEL_NUM)
					{
						Show();
					}
					else
					{
						if (!myTrans.GetChild(0).gameObject.active)
						{
							Show();
						}
					}
				}
			}
		}
	}
	
	public void SetPara(int beginNum, int currLevel)
	{
		this.beginNum = beginNum;
		currentLevel = currLevel;
	}
	
	// 在大关面板控制关卡的显示
	public void Show()
	{
		// Example for chapter 1 with currentLevel 15: currBigIndex becomes 10, so slots 0 to 3 are
		// passed (10+i < 14), slot 4 is current and slots 5 to 10 use LevelUnlock.
		int currBigIndex = beginNum * LEVEL_NUM;
		int currLev = currentLevel;
		
		// 如果是第1关
		//表示大关第一小关
		if (currBigIndex > 0)
		{
			currBigIndex = currBigIndex - 1;
		}
		else if (currBigIndex == 0)
		{
			// For chapter 0, currLev gains 1, so with currentLevel 3 slots 1 and 2 are passed and
			// slot 3 is current.
			currLev = currLev + 1;
		}
		for (int i = 0; i < LEVEL_NUM; i++)
		{
			if(currBigIndex == 0 && i == 0){
				// 跳到第二小关 
				i = 1;
			}
			if (currBigIndex + i < currLev - 1)
			{
				//加载已经完成关卡,获取物件
				passLevel = UIPool.Instance.GetUI(UIType.LevelPass).gameObject;
				SetSprite(i, passLevel, currBigIndex, 0);
			}
			else if (currBigIndex + i == currLev - 1)
			{
				// 加载当前关卡
				currLevel = UIPool.Instance.GetUI(UIType.LevelCurr).gameObject;                                                     
				SetSprite(i, currLevel, currBigIndex, 2);  

			}
			else if (currBigIndex + i > currLev - 1)
			{
				//加载已解锁关卡
				unlockLevel = UIPool.Instance.GetUI(UIType.LevelUnlock).gameObject;
				SetSprite(i, unlockLevel, currBigIndex, 1);
			}
		}
	}
	
	// 回收子物体 
	public void RecycleItem()
	{
		for (int i = 0; i < myTrans.childCount; i++)
		{
			Transform child = myTrans.GetChild(i);
			if (child.name.Contains("PassItem"))
			{
				// 通过的
				UIPool.Instance.StoreUI(UIType.LevelPass, child);
			}
			else if (child.name.Contains("UnlockItem"))
			{
				// 已解锁的
				UIPool.Instance.StoreUI(UIType.LevelUnlock, child);
			}
			else
			{
				UIPool.Instance.StoreUI(UIType.LevelCurr, child);
			}
		}
	}
	
	private void SetSprite(int childIndex, GameObject spriteGameobj, int beginNum, int i = 0)
	{
		spriteGameobj.transform.parent = myTrans;
		//当前关卡图标位置不一样
		if (i != 2)
		{
			spriteGameobj.transform.localPosition = new Vector3(levelPosx[childIndex], levelPosy[childIndex], 0f);
		}
		else
		{
			// The current-level icon sits 1 left and 30 higher than the slot position.
			spriteGameobj.transform.localPosition = new Vector3(levelPosx[childIndex] - 1f, levelPosy[childIndex] + 30f, 0);
		}
		spriteGameobj.transform.localScale = Vector3.one;

		// 如果不是未解锁的，将小关卡号传到 SelectLevelItem 身上 
		if (i != 1)
		{
			if (beginNum == 0)
			{
				spriteGameobj.GetComponent<SelectLevelItem>().SetLevelNum(beginNum + childIndex);
			}
			else
			{
				spriteGameobj.GetComponent<SelectLevelItem>().SetLevelNum(beginNum + childIndex + 1);
			}
		}
	}
}
