using UnityEngine;


/// <summary>
/// One level's settings. The three score fields give the star thresholds.
/// </summary>
public struct GameLevelInfo
{
	public int id;                  //关卡ID
	public int mission;             //关卡序号
	public int scene;               //场景ID
	public int boss_energy;         //消耗体力
	public int scoreOneStar;        //积分1星
	public int scoreTwoStar;        //积分2星
	public int scoreThreeStar;      //积分3星
	public int time_limit;          //限制时间
	public int reward_exp;          //经验
	public int reward_coin;         //金币
	/// <summary>
	/// These drop packages are for the first, second and third clear.
	/// </summary>
	public int firstDrop;           //第1次通关随机掉落包ID
	public int secondDrop;          //第2次通关随机掉落包ID
	public int thirdDrop;           //第3次通关随机掉落包ID
}
