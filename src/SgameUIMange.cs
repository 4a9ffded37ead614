/*
 * Hides every gift sprite on Start; SetGift shows one of them by index, which must lie within the
 * gifts array.
 */
using UnityEngine;

public class SgameUIMange : MonoBehaviour 
{
	public UISprite[] gifts;
	
	public void Start()
	{
		for(int i = 0; i < gifts.Length; i++)
		{
			gifts[i].gameObject.active = false;
		}
	}
		
	public void SetGift(int index)
	{
		gifts[index].gameObject.active = true;
	}
}
