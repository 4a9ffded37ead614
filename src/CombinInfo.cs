/*
 * Record of three item ids, their counts and a coin price.
 */
using UnityEngine;

public struct CombinInfo
{
	public int id;
	public int item1ID;
	public int item2ID;
	public int item3ID;
	public int item1Num;
	public int item2Num;
	public int item3Num;
	public int coinPrice;
	
}
