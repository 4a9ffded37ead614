using UnityEngine;


/// <summary>
/// 声音类型枚举(每个声音名称与声音的资源文件名称相同)
/// 声音资源都存放在Resources/Sound/目录下
/// 并以clip结尾，添加声音实体时应在此枚举添加
/// 之后在编辑器Inspector面板的SoundManagement上右键Refresh
/// 注意：添加声音类型时候，不要删除声音资源
/// 是为了保证声音映射表中引用不错乱
/// </summary>
public enum AudioClipEnum
{
	Btn,
}
