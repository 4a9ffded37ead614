/*
 * Shop item component whose methods all have empty bodies.
 */
using UnityEngine;

public class MoneyShopPropItem : MonoBehaviour 
{
	void Start () 
    {
	
	}
    void Update()
    {
        
    }

    public void InitialItem(string desc, int price)
    {
    }

}
