// 模糊逻辑选武器（未实现）
public class FuzzyLogicPlayerWeapon
{
}
