/*
 * Pools thrown-weapon transforms with one stack per weapon id. The id comes from the camera's
 * PublicWeaponData.selectWeapon at each call to New. New reuses a stored instance or gets a fresh
 * one from WeaponFactory, detaches and activates it, and records its id in inFlight. Store always
 * hides the item, but it pushes the item back only if inFlight knows it, so a second Store of the
 * same item does nothing more.
 */
using UnityEngine;
using System.Collections.Generic;

// 投掷武器对象池：按当前选中的武器取出；记录飞行中的物体以便全部回收
public class ThrowWeaponPool
{
	PublicWeaponData weaponData;
	int initialSize;
	Dictionary<PublicWeaponData.WeaponID, Stack<Transform>> weaponStack;
	Dictionary<Transform, PublicWeaponData.WeaponID> inFlight;

	public ThrowWeaponPool(int initialSize)
	{
		this.initialSize = initialSize;
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		weaponStack = new Dictionary<PublicWeaponData.WeaponID, Stack<Transform>>();
		inFlight = new Dictionary<Transform, PublicWeaponData.WeaponID>();
	}

	public Transform New()
	{
		PublicWeaponData.WeaponID id = weaponData.selectWeapon;
		if(!weaponStack.ContainsKey(id))
		{
			weaponStack[id] = new Stack<Transform>(initialSize);
		}
		Transform item = weaponStack[id].Count > 0 ? weaponStack[id].Pop() : WeaponFactory.CreateWeapon(id);
		if(item != null)
		{
			inFlight[item] = id;
			item.parent = null;
			item.gameObject.SetActiveRecursively(true);
		}
		return item;
	}

	// 隐藏并放回池中；已回收的物体不会重复入栈
	public void Store(Transform item)
	{
		item.parent = null;
		item.gameObject.SetActiveRecursively(false);
		PublicWeaponData.WeaponID id;
		if(inFlight.TryGetValue(item, out id))
		{
			inFlight.Remove(item);
			weaponStack[id].Push(item);
		}
	}

	// 回收所有飞行中的物体（切换模式、退出场景）
	public void Recycle()
	{
		// Copies the keys first, because Store removes entries from inFlight during the loop.
		foreach(Transform item in new List<Transform>(inFlight.Keys))
		{
			Store(item);
		}
	}
}
