using UnityEngine;

/// <summary>
/// A reward moves from UNFINISH to FINISHED, then to GOT once it has been claimed.
/// </summary>
public enum AchState		//状态（未完成、已完成、已领取）
{
	UNFINISH = 0,	//未完成
	FINISHED = 1,	//已完成
	GOT = 2,		//已领取
}

/// <summary>
/// The values are positional from 0, so adding members anywhere but at the end shifts every later
/// value.
/// </summary>
public enum AchvEnum	//成就类型
{
	GainBoss = 0,			//消灭几个类型的Boss
	AllColdWeapon,			//拥有几个冷兵器
	AllGun,					//拥有几个火枪
	AllLiveWeapon,			//拥有几个生物武器
	AllTrap,				//拥有几个陷阱
	PayUlt,					//使用几次炸弹
	OwnWeapon,				//拥有几种武器
	UnlockLevel,			//解锁几个关卡
	Dress,					//单次穿戴品质为（白/绿/蓝/紫）的装备
	HitCount,				//将吉皮击飞几次
	CarHit,					//将吉皮撞飞几次
	TorRoll,					//将吉皮滚飞几次
	AerHit,					//将吉皮击飞几次
	FallCover,				//掩体挡敌几次
	OpenEndless,				//开启无限迷宫
	DailyLand,				//在日常关卡中排名
	Lottery,					//去一次彩蛋屋
	Combin,					//合成n个道具
}

public struct AchvInfo
{
	public int id;					//成就id
	public string name;				//成就名称
	/// <summary>
	/// The count the tracked statistic must reach.
	/// </summary>
	public int number;				//成就完成条件数量
	public int reward;				//成就奖励
}
