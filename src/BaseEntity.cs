/*
 * Base for message-receiving entities; an id is kept only when 0 ≤ id ≤ the shared counter, which
 * then increments.
 */
using UnityEngine;

public class BaseEntity {
	
	private int m_id;
	private static int m_nextID = 0;
	
	public BaseEntity(int id)
	{
		SetID(id);
	}

	void SetID(int id)
	{
		if ( (id > m_nextID) || id < 0) return;
		m_id = id;
		m_nextID ++;
	}

	public virtual void Update(){}


	public virtual bool HandleMessage(ref Telegram message)
	{
		return false;
	}

	public int GetID()
	{
		return m_id;
	}
}
