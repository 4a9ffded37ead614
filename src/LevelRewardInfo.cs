/*
 * Holds four integer fields of a reward entry, settable by index 1 to 4 through the indexer; any
 * other index is ignored.
 */
using UnityEngine;



public struct LevelRewardInfo

{



	public int id;

	public int level;

	public int price_gold;

	public int gems;

	

	/// <summary>

	/// 表格数据模型的下标索引 

	/// </summary>

	public int this[int index]

	{

		set

		{

			switch(index)

			{

			case 1:

				id = value;

				break;

			case 2:

				level = value;

				break;

			case 3:

				price_gold = value;

				break;

			case 4:

				gems = value;

				break;

				

			}

		}

	}

	

}
