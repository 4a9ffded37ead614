using UnityEngine;

/// <summary>
/// Holds three part slots (id, owned count, required count) and a target id, but nothing here reads
/// or writes them.
/// </summary>
public class CombinObject : MonoBehaviour {

	//1级道具ID，数量，合成所需，所包含的数量，价格
	int leftItemID;
	int leftItemNum;
	int leftItemCount;
	
	//2级道具ID，数量，合成所需，所包含的数量，价格
	int middleItemID;
	int middleItemNum;
	int middleItemCount;
	
	//3级道具ID，数量，合成所需，所包含的数量，价格
	int rightItemID;
	int rightItemNum;
	int rightItemCount;

	//要获取的道具ID，数量，合成价格
	int combinObjectID;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
