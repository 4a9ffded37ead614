/*
 * Every hook is an empty virtual, so subclasses override only the stages they need; OnMessage
 * returns false by default, reporting the message as not handled.
 */
using UnityEngine;
/// <summary>
/// State的一般实现,继承这个类并实现Enter,Execute,Exit进入,执行,退出的生命周期方法
///泛型变量Entity_type存储对象类型
/// </summary>
public class State<Entity_type>{
    public virtual void Enter(Entity_type player) { }
    public virtual void Execute(Entity_type player) { }
    public virtual void LateUpdate(Entity_type player) { }
    public virtual void FixedUpdate(Entity_type player) { }
    public virtual void Exit(Entity_type player) { }
    public virtual bool OnMessage(Entity_type player, ref Telegram message) { return false; }
    public virtual void ClearStateInstance() { }
}
