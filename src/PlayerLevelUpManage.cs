/*
 * Subscribes to GameVar's level-change event in Start. On each level change it reads the config
 * row for the new level, grants its coin or gem reward, sets the LevelUP preference to 1 and
 * unlocks the listed weapon.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerLevelUpManage : MonoBehaviour {
    private Dictionary<int, PlayerLevelInfo> playerLevelInfoDict;
    private string levelup = "LevelUP";
    void Start()
    {
        playerLevelInfoDict = ReadConfigTable.PlayerLevelInfoDict;
        GameVar.playerLevelChangeEvent += this.LevelUpReward;
    }

    void Update()
    {

    }

    private void LevelUpReward() 
    {
        int level = (int)GameVar.GetLevels();
        
        // Rows are keyed by level − 1, so reaching level 3 reads entry 2, and a missing key throws
        // KeyNotFoundException. A reward_type of 1 grants coins, 2 grants gems, and any other
        // value grants nothing.
        int reward_type = playerLevelInfoDict[level - 1].reward_type;
        int reward_number = playerLevelInfoDict[level - 1].reward_number;

        if (reward_type == 1)
        {
            GameVar.SetCoins(reward_number);
        }
        else if (reward_type == 2)
        {
            GameVar.SetGems(reward_number);
        }

        int unlockWeaponID = playerLevelInfoDict[level - 1].unlock;

        PlayerPrefs.SetInt(levelup, 1);
        //解锁武器
        if (unlockWeaponID > 0)
        {
            WeaponVar.SetLevelUnlockWeapon(unlockWeaponID);
        }
    }
}
