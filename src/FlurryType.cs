using UnityEngine;
/// <summary>
/// 统计属性类型.
/// </summary>
public enum FlurryType
{
	Tutorial,//教程卡关统计
}
