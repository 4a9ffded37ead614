using UnityEngine;
/// <summary>
/// 状态转移引发者用来调用回收方法的
/// </summary>
public interface IClearInterface
{
	/// <summary>
	/// 解注册实体对象
	/// </summary>
	void ClearStaticReference();
}
/// <summary>
/// 图片遮罩选择状态枚举
/// </summary>
public enum InputState
{
	None,//检测玩家是否点击屏幕打开窗体状态
	Exist,//当窗体打开时的状态。
}
