/*
 * Loads the current level's config row into a shared static field, sets the boss life from it, and
 * hooks ArriveStarRequire to the score event so score changes are graded into stars and saved per
 * level in PlayerPrefs. InitialGameLevelInfo must run before any score event fires, because
 * ArriveStarRequire reads gameLevelInfo.
 */
using UnityEngine;

/// <summary>
/// 游戏关卡管理，包括Boss生命和胜利评星标准
/// </summary>
public class GameLevelManage : MonoBehaviour
{
    public static GameLevelInfo gameLevelInfo;

    public static void InitialGameLevelInfo()
    {
        if (!GameVar.inEndlessMode)
        {
            int num = GameVar.CurrentLevelNum;

            // Config keys are the level number plus 8000, so level 3 reads entry 8003; a missing
            // key makes the dictionary indexer throw.
            int gameLevelInfoID = num + 8000;

            gameLevelInfo = ReadConfigTable.GameLevelInfoDict[gameLevelInfoID];

            //boss生命设置
            GameVar.bossHealthy = gameLevelInfo.boss_energy;
            GameVar.SetLife(GameVar.bossHealthy);
        }
        else
        {
            //无尽模式生命设置
            int num = GameVar.GetUnlockedLevelNum();

            // Endless mode keys by the unlocked level count instead of the current level, and
            // picks a random boss life from 50 up to that level's boss_energy.
            int gameLevelInfoID = num + 8000;

            gameLevelInfo = ReadConfigTable.GameLevelInfoDict[gameLevelInfoID];

            //boss生命设置
            GameVar.bossHealthy = Random.Range(50, gameLevelInfo.boss_energy);
            GameVar.SetLife(GameVar.bossHealthy);
        }

        GameVar.scoreEvent += ArriveStarRequire;

    }

    /// <summary>
    /// 从本地获取当前关卡分数;
    /// </summary>
    /// <returns></returns>
    public static int GetLevelScore()
    {
        // Keys are per level, e.g. "LevelScore3"; GetInt returns 0 when nothing was saved.
        string tempStr = "LevelScore" + GameVar.CurrentLevelNum;
        int num = PlayerPrefs.GetInt(tempStr);
        return num;
    }

    /// <summary>
    /// 设置当前关卡分数到本地
    /// </summary>
    /// <param name="num"></param>
    public static void SetLevelScore(int num)
    {
        string tempStr = "LevelScore" + GameVar.CurrentLevelNum;
        PlayerPrefs.SetInt(tempStr, num);
    }
    /// <summary>
    /// 从本地获取当前关卡星级
    /// </summary>
    /// <returns></returns>
    public static int GetLevelStar()
    {
        string tempStr = "LevelStar" + GameVar.CurrentLevelNum;
        int num = PlayerPrefs.GetInt(tempStr);
        return num;
    }
    /// <summary>
    /// 设置当前关卡星级到本地
    /// </summary>
    /// <param name="num"></param>
    public static void SetLevelStar(int num)
    {

        // Only a higher star count is stored, so a replay never lowers the saved rating.
        if (num > GetLevelStar())
        {
            string tempStr = "LevelStar" + GameVar.CurrentLevelNum;
            PlayerPrefs.SetInt(tempStr, num);

            GameVar.SetLevelStarCount(GameVar.CurrentLevelNum, num);
        }

    }


    /// <summary>
    /// 达到升星条件
    /// </summary>
    public static void ArriveStarRequire()
    {
        int id = 0;
        int score = GameVar.GetScore();
        int starNum = 0;
       

        // Thresholds are checked in rising order, so starNum ends as the highest one met; with
        // limits 100/200/300, a score of 250 gives 2 stars.
        if (score >= gameLevelInfo.scoreOneStar)
        {
            starNum = 1;
            id = 1;

        }
        if (score >= gameLevelInfo.scoreTwoStar)
        {
            starNum = 2;
            id = 1;
        }
        if (score >= gameLevelInfo.scoreThreeStar)
        {
            starNum = 3;
            id = 1;
        }

        // id becomes 1 once any threshold is met; below one star nothing is saved, and the saved
        // score is the latest qualifying score, not the best.
        if (id == 1)
        {
            SetLevelScore(score);
            if (starNum > GetLevelStar())
            {
                SetLevelStar(starNum);
            }
            GameVar.SetStarNum(starNum);
        }

      
    }

}
