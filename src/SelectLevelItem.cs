/*
 * Base for level-select entries. It writes a level number into the child named LevelNum; its star
 * and button hooks do nothing unless a subclass overrides them.
 */
using UnityEngine;

public class SelectLevelItem : MonoBehaviour 
{
	protected UILabel levelNumLabel;
	protected Transform myTrans;
	
	void Awake()
	{
		myTrans = transform;	
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	public virtual void SetLevelNum(int index)
	{
		levelNumLabel = myTrans.FindChild("LevelNum").GetComponent<UILabel>();
		levelNumLabel.text = index.ToString();
	}
	
	public virtual void SetStar(float num)
	{
	}
	
	
	public virtual void SetButtonEvent()
	{
	}
}
