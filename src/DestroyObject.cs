/*
 * On load, below quality level 200, removes every child object, then forces a garbage collection.
 */
using UnityEngine;
using System;

public class DestroyObject : MonoBehaviour {
	void Awake()
	{
		if((int)GlobalInf.CurrentQuality < 200)
		{
			int count = transform.childCount;
			for(int i=0; i<count; i++)
			{
				Destroy(transform.GetChild(i).gameObject);
			}
		}
		GC.Collect();

	}
}
