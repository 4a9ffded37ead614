/*
 * A stack-based pool. New pops a stored object and runs the reset action on it, or builds a fresh
 * one and runs the one-time init action; Store pushes an object back.
 */
using UnityEngine;
using System.Collections;


public class ObjectPool<T> where T :  class,new()
{
	System.Collections.Generic.Stack<T> m_objectStack;
	System.Action<T> m_resetAction;
	System.Action<T> m_onetimeInitAction;
	
	public ObjectPool (int initialBufferSize, System.Action<T> ResetAction = null, System.Action<T> OneTimeInitAction = null)
	{
		m_objectStack = new System.Collections.Generic.Stack<T>(initialBufferSize);
		m_resetAction = ResetAction;
		m_onetimeInitAction = OneTimeInitAction;
		
	}
	
	public T New ()
	{
		if(m_objectStack.Count > 0)
		{
			T temp = m_objectStack.Pop();
			if(m_resetAction != null)
			{
				m_resetAction(temp);
			}
			return temp;
		}
		
		T t = new T();
		if(m_onetimeInitAction != null)
		{
			m_onetimeInitAction(t);
		}
		return t;
	}
	
	public void Store(T obj)
	{
		// Store makes no membership check, so storing an object twice lets New return it twice.
		m_objectStack.Push(obj);
	}
}
