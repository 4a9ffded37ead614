/*
 * Pool entry wrapping one trap-wall Transform, with static TrapWallNum counting walls in use and
 * TrapWallMaxNum capping them at 4 by default.
 */
using UnityEngine;

/// <summary>
/// 陷阱墙实体，只用于对象池出队入队使用，
/// 墙内陷阱存放位置
/// </summary>
public class ObjectPoolTrapWallItem
{
	private static int trapWallNum;
	private Transform trapWall;
	
	public static int TrapWallNum
	{
		set
		{
			trapWallNum=value;
		}
		get
		{
			return trapWallNum;
		}
	}
	//允许保持的最大墙数
	private static int trapWallMaxNum=4;
	
	public static int TrapWallMaxNum
	{
		set
		{
			trapWallMaxNum=value;	
		}
		get
		{
			return trapWallMaxNum;	
		}
	}
	
	public Transform TrapWall
	{
		set
		{
			trapWall=value;
		}
		get
		{
			return trapWall;	
		}
	}
	public ObjectPoolTrapWallItem()
	{
		PublicWeaponData weaponData=Camera.main.GetComponent<PublicWeaponData>();
		trapWall=(Transform)Object.Instantiate(weaponData.trapWallPrefab);
	}
	/// <summary>
	/// Wrapping an existing wall is how walls go back to the pool, so this also frees one slot by
	/// decrementing TrapWallNum.
	/// </summary>
	public ObjectPoolTrapWallItem(Transform trapWall)
	{
		this.trapWall=trapWall;
		trapWallNum--;
	}
}
