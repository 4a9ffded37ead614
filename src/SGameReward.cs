// 小游戏奖励类型（SgameTable 的 type 列）
public class SGameReward
{
	public enum GameMode { bow = 1, face = 2, fps = 3 }
}
