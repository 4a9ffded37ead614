/*
 * On Start, finds the grid inside the scroll view and passes each child's BigLevel its position
 * along with the current level.
 */
using UnityEngine;

public class SelectLevelManage : MonoBehaviour 
{
	private UIScrollView myScrollView;
	private Transform myTrans;
	private UIGrid myGrid;
	
	//当前关卡
	private int currentLevel = 5;	
	
	void Awake()
	{
		myTrans = transform;
	}
		
	void Start () 
	{
		myScrollView = myTrans.FindChild("Scroll View").GetComponent<UIScrollView>();
		
		myGrid = myScrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
		
		int count = 0;
		
		// Children are walked from last to first, so the last child gets index 0; with 3 children,
		// child 2 gets 0 and child 0 gets 2.
		for(int i = myGrid.transform.childCount-1; i >= 0; i--)
		{
			myGrid.GetChild(i).GetComponent<BigLevel>().SetPara(count,currentLevel);
			count++;
		}
	}
	
	#region level event
	
	void Reuse()
	{
	}
	
	#endregion
}
