/*
 * A lazily created singleton that delivers a Telegram between two registered entities by calling
 * the receiver's HandleMessage immediately.
 */
using UnityEngine;

/// <summary>
/// Dispatch message.
/// </summary>
public class DispatchMessage 
{
	public static DispatchMessage Instance()
	{
		if(instance == null)
		{
			if(SwitchToSelectSceneMag.Instance == null){
				// Without a SwitchToSelectSceneMag no instance is made and callers receive null.
				return null;
			}
			instance = new DispatchMessage();
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);

		}
		return instance;
	}

	void Discharge(BaseEntity receiver, ref Telegram message)
	{
		receiver.HandleMessage(ref message);
	}

	public void MessageDispatch(int sender,int recevier,Message msg,double dispatchTime = 0,string extroInfo = null)
	{
		BaseEntity senderObject = EntityManager.Instance().GetGameEntityByID(sender);			
		BaseEntity receiverObject = EntityManager.Instance().GetGameEntityByID(recevier);		
		// Both ids must be registered in EntityManager, or the message is silently dropped.
		// dispatchTime only travels inside the Telegram.
		if(receiverObject == null || senderObject == null){			
			return;		
		}	
		Telegram message = new Telegram(sender, recevier, msg, dispatchTime, extroInfo);		
		Discharge(receiverObject, ref message);	
	}

	private DispatchMessage()
	{

	}
	
	public void ClearStaticReference()
	{
		instance = null;
	}
	
	private static DispatchMessage instance;
}
