/*
 * A singleton map from id to BaseEntity, used by DispatchMessage to resolve senders and receivers.
 */
using System.Collections.Generic;

/// <summary>
/// Entity manager.
/// </summary>
public class EntityManager
{
	Dictionary<int, BaseEntity> entityDictionary ;
	
	public void ClearEntityRegister()
	{
		entityDictionary.Clear();
		// Dropping the instance makes the next Instance() build a fresh, empty manager.
		instance = null;
	}

	public static EntityManager Instance()
	{
		if(instance == null)
		{
			instance = new EntityManager();
			// Requires SwitchToSelectSceneMag.Instance to exist.
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
		}
		return instance;
	}

	public void RegisterEntity(int id,BaseEntity newEntity)
	{
		// Dictionary.Add throws if the id is already registered.
		entityDictionary.Add(id,newEntity);
	}

	public BaseEntity GetGameEntityByID( int id)
	{
		BaseEntity aim;
		// Returns null for an unknown id.
		entityDictionary.TryGetValue(id,out aim);
		return aim;
	}

	public void Remove( int id)
	{
		entityDictionary.Remove(id);
	}

	private EntityManager()
	{
		entityDictionary = new Dictionary<int, BaseEntity>(2);
	}
	private static EntityManager instance;
}
