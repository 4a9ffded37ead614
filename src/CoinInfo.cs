/*
 * Value-type record holding a coin entry's id, type, number and float price.
 */
using UnityEngine;

public struct CoinInfo
{
	public int id;
	public int type;
	public int number;
	public float price;
}
