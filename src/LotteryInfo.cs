using UnityEngine;

/// <summary>
/// One lottery package entry; prob is its weighting.
/// </summary>
public struct LotteryInfo
{
	public int id;			//包ID
	public int itemid;		//道具ID
	public int itemNumber;	//道具数量
	public int prob;		//概率
	public int bigReward;	//大奖
	public int day;			//保底领取天数
}
