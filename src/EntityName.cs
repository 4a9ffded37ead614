using UnityEngine;
/// <summary>
/// 实体枚举
/// </summary>
public enum EntityName
{
	m_boss,
	m_weapon,
	m_uimanage,
}
