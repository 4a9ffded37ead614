/*
 * Keeps spare RocketBase objects in a last-in-first-out stack. New pops the most recently stored
 * object and runs the reset callback on it. When the stack is empty, New returns null, so the
 * caller must build a fresh one. Storing the same object twice puts it on the stack twice.
 */
using System;
using System.Collections.Generic;

// 子弹/火箭对象池基类（AKRocketPool, BombRocketPool, LaserRocketPool, FlyBombPool）
public class RocketPool
{
	protected Stack<RocketBase> m_objectStack;
	protected Action<RocketBase> m_resetAction;
	protected Action<RocketBase> m_onetimeInitAction;

	public RocketPool(Action<RocketBase> ResetAction, Action<RocketBase> OneTimeInitAction)
	{
		m_objectStack = new Stack<RocketBase>();
		m_resetAction = ResetAction;
		m_onetimeInitAction = OneTimeInitAction;
	}

	// 池中有则取出并重置，否则返回 null（子类负责创建）
	public virtual RocketBase New()
	{
		if(m_objectStack.Count > 0)
		{
			RocketBase temp = m_objectStack.Pop();
			if(m_resetAction != null)
			{
				m_resetAction(temp);
			}
			return temp;
		}
		return null;
	}

	public virtual void Store(RocketBase obj)
	{
		m_objectStack.Push(obj);
	}

	// 切换场景时清空
	public virtual void ClearRocketPool()
	{
		m_objectStack.Clear();
	}
}
