/*
 * Checks task and achievement progress by subscribing handlers to static game events in Start and
 * removing them in OnDestroy. Each handler reads counters from GameVar. Task checks first ask
 * GameVar.IsCurrMiss whether a mission type is the current one and get its taskID. They compare
 * against that entry's configured number in ReadConfigTable.TaskInfoDict, which can be a count,
 * time, score, level or weapon ID, and mark it with SetFshMis(taskID - 1). Achievement checks
 * compare counters with the constants below and call FinishAchv. Most achievement checks use ==,
 * so a counter that skips past the exact value never fires them.
 */
using UnityEngine;

/// <summary>
/// 成就任务管理
/// </summary>
public class MissionManage : MonoBehaviour
{
    #region 成就常量

    /// <summary>
    /// 满获得Boss数量 100 
    /// </summary>
    public const int GAINBOSSNUM = 100;

    /// <summary>
    /// 满power值数量  10 
    /// </summary>
    public const int PAYULTIMATENUM = 10;

    /// <summary>
    /// 满件武器数量 50
    /// </summary>
    public const int OWNWEAPONNUM = 50;

    /// <summary>
    /// 解锁关卡数量，50  unlockedLevels
    /// </summary>
    public const int UNLOCKED_LEVEL_COUNT = 50;

    /// <summary>
    /// 时装穿著数量得10
    /// </summary>
    public const int BOSS_DRESS_COUNT = 10;

    /// <summary>
    /// 满100 COMBO
    /// </summary>
    public const int COMBO_BOSS_COUNT = 100;

    /// <summary>
    /// 满100 撞击吉普车
    /// </summary>
    public const int CAR_HIT_COUNT = 100;

    /// <summary>
    /// 满100 龙卷风
    /// </summary>
    public const int TORNADO_COUNT = 100;

    /// <summary>
    /// 满100 陨石
    /// </summary>
    public const int METEORITE_COUNT = 100;
    
    /// <summary>
    /// 满100 掩护
    /// </summary>
    public const int COVER_COUNT = 100;
  
    /// <summary>
    /// 满7 领取连登礼
    /// </summary>
    public const int DAILY_LAND_COUNT = 7;

    /// <summary>
    /// 满50 抽奖
    /// </summary>
    public const int LOTTERY_COUNT = 50;

    /// <summary>
    ///  满50 合成武器个数
    /// </summary>
    public const int COMBIN_COUNT = 50;
    #endregion

    #region 任务常量

    /// <summary>
    /// ID值交换
    /// </summary>
    private const int WEAPON_ID_SWITCH_NUM = 2001;

    /// <summary>
    /// 默认使用武器的值
    /// </summary>
    private const int DEFAULT_USE_WEAPON_VAL = 0;
    #endregion

    /// <summary>
    /// Fetched again from the main camera on each weapon check rather than cached in Start.
    /// </summary>
    private PublicWeaponData weaponData;
    

    /// <summary>
    /// 任务开始时将检查成就
    /// </summary>
    void Start()
    {
        //"dailyLandFinished"  任务登陆奖励
        string dailyLand = "dailyLandFinished";
        //是否已经完成
        if(PlayerPrefs.GetInt(dailyLand, 0) > 0)
        {
            // When the dailyLandFinished pref is positive, the daily-login achievement is checked
            // once at startup as well as on later dailyLandEvent calls.
            FinishDailyLand();
        }       

        // These are static events; OnDestroy removes the handlers again.
        GameVar.gainBossEvent += FinishGainBoss;              //完成得到Boss任务           
        WeaponVar.weaponUnlockEvent += FinishCollectColdWeapon;//完成收集冷兵器任务         
        WeaponVar.weaponUnlockEvent += FinishOwnWeapon;        //完成解锁统治的任务        
        GameVar.payUltimateEvent += FinishPayUltimate;         //完成付必杀点数的任务         
        GameVar.levelUnlockedEvent += FinishSpecifyNumLevel;   //完成解锁关卡的任务         
        GameVar.bossDressEvent += FinishBossDressCount;        //完成穿时装的任务         
        GameVar.comboEvent += FinishComboCount;                //完成COMBO的任务        
        GameVar.carHitEvent += FinishCarHitMission;            //完成撞吉普车的任务         
        GameVar.tornadoEvent += FinishTornadoMission;          //完成龙卷风的任务          
        GameVar.coverEvent += FinishCoverMission;              //完成掩护的任务        
        GameVar.endlessModeEvent += FinishOpenEndlessMode;     //完成解锁无限模式任务          
        GameVar.dailyLandEvent += FinishDailyLand;             //完成连登任务          
        GameVar.lotteryCountEvent += FinishLotteryCount;       //完成抽奖的任务          
        GameVar.combinCountEvent += FinishCombinCount;         //完成合成武器的任务     
        GameVar.killEvent += KillSpeNumBoss;
        GameWinUIManage.gameWinEvent += FinishUseWeaponKill;
        GameWinUIManage.gameWinEvent += SpeTimeFinish;
        GameWinUIManage.gameWinEvent += FinishScoreMission;
        GameVar.buyPowerEvent += FinishPayForPower;
        GameVar.playerLevelChangeEvent += FinishLevelUpMission;
        GameRunUIManage.changeOperateEvent += FinishChangeOperateMission;
        NullWeaponState<Weapon>.useWeaponEvent += FinishUseWeapon;
    }

    /// <summary>
    /// Each handler added in Start must be removed here; the events are static, so a handler left
    /// attached would keep this destroyed instance reachable and still be called.
    /// </summary>
    void OnDestroy()
    {
        GameVar.gainBossEvent -= FinishGainBoss;
        WeaponVar.weaponUnlockEvent -= FinishCollectColdWeapon;
        WeaponVar.weaponUnlockEvent -= FinishOwnWeapon;
        GameVar.payUltimateEvent -= FinishPayUltimate;
        GameVar.levelUnlockedEvent -= FinishSpecifyNumLevel;
        GameVar.bossDressEvent -= FinishBossDressCount;
        GameVar.comboEvent -= FinishComboCount;
        GameVar.carHitEvent -= FinishCarHitMission;
        GameVar.tornadoEvent -= FinishTornadoMission;
        GameVar.coverEvent -= FinishCoverMission;
        GameVar.endlessModeEvent -= FinishOpenEndlessMode;
        GameVar.dailyLandEvent -= FinishDailyLand;
        GameVar.lotteryCountEvent -= FinishLotteryCount;
        GameVar.combinCountEvent -= FinishCombinCount;
        GameVar.killEvent -= KillSpeNumBoss;
        GameWinUIManage.gameWinEvent -= FinishUseWeaponKill;
        GameWinUIManage.gameWinEvent -= SpeTimeFinish;
        GameWinUIManage.gameWinEvent -= FinishScoreMission;
        GameVar.buyPowerEvent -= FinishPayForPower;
        GameVar.playerLevelChangeEvent -= FinishLevelUpMission;
        GameRunUIManage.changeOperateEvent -= FinishChangeOperateMission;
        NullWeaponState<Weapon>.useWeaponEvent -= FinishUseWeapon;
    }

    //完成杀死指定数量的BOSS
    public void KillSpeNumBoss()
    {
        int taskID;
        // taskID is used only when kil is true, because only then is it a valid key into
        // TaskInfoDict.
        bool kil = GameVar.IsCurrMiss(MissionType.DefSpeNumBoss, out taskID);
        if (kil)
        {           
            int killNum = ReadConfigTable.TaskInfoDict[taskID].number;
            if (GameVar.GetKillCount() >= killNum)
            {
                // Missions are marked by taskID minus one, not by the ID itself; the other task
                // checks below follow the same rule.
                GameVar.SetFshMis(taskID - 1);
            }
        }
    }

    //完成一定时间内通过关卡
    public void SpeTimeFinish()
    {
        int taskID;
        bool spe = GameVar.IsCurrMiss(MissionType.SpeTimeFinMiss, out taskID);
        if (spe)
        {
            int speTim = ReadConfigTable.TaskInfoDict[taskID].number;
            // Passes when the level timer is at or under the configured number, so finishing
            // exactly on the limit still counts.
            if (GameRunUI.levelTimer <= speTim)
            {
                GameVar.SetFshMis(taskID - 1);
            }
        }
    }
    
    //完成获取BOSS任务
    public void FinishGainBoss()
    {
        GameVar.FinishAchv((int)AchvEnum.GainBoss);
    }

    //完成收集冷兵器任务
    public void FinishCollectColdWeapon()
    {
        // Each weapon category starts as complete and is cleared by any locked weapon of that
        // type. A category with no weapons in the table stays true, so its achievement is granted.
        bool gunFinish = true;
        bool swordFinish = true;
        bool gloveFinish = true;
        bool carFinish = true;

        for (int i = 0; i < (int)WeaponVar.WEAPON_COUNT; i++)
        {
            int id = i + WEAPON_ID_SWITCH_NUM;
            // The config type picks the flag: Sword feeds AllColdWeapon, Glove feeds
            // AllLiveWeapon, Car feeds AllTrap, and any other type is ignored.
            WeaponType type = (WeaponType)(ReadConfigTable.WeaponInfoDict[id].type);
            if (type == WeaponType.Gun)
            {
                if (WeaponVar.weaponUnlocked[i] < 1)
                {
                    gunFinish = false;
                }
            }
            else if (type == WeaponType.Sword)
            {
                if (WeaponVar.weaponUnlocked[i] < 1)
                {
                    swordFinish = false;
                }
            }
            else if (type == WeaponType.Glove)
            {
                if (WeaponVar.weaponUnlocked[i] < 1)
                {
                    gloveFinish = false;
                }
            }
            else if (type == WeaponType.Car)
            {
                if (WeaponVar.weaponUnlocked[i] < 1)
                {
                    carFinish = false;
                }
            }
        }

        if (gunFinish)
        {
            GameVar.FinishAchv((int)AchvEnum.AllGun);
        }

        if (swordFinish)
        {
            GameVar.FinishAchv((int)AchvEnum.AllColdWeapon);
        }

        if (gloveFinish)
        {
            GameVar.FinishAchv((int)AchvEnum.AllLiveWeapon);
        }

        if (carFinish)
        {
            GameVar.FinishAchv((int)AchvEnum.AllTrap);
        }
    }

    public void FinishPayUltimate()
    {
        // Fires only when the count equals 10 exactly, checked on each payUltimateEvent.
        if (GameVar.payUltimateCount == PAYULTIMATENUM)
        {
            GameVar.FinishAchv((int)AchvEnum.PayUlt);
        }
    }
   
    //完成统治武器库的任务
    public void FinishOwnWeapon()
    {
        // Counts owned slots across all WEAPON_COUNT entries; this total drives both the task
        // check and the 50-weapon achievement.
        int weaponSum = 0;
        for (int i = 0; i < (int)WeaponVar.WEAPON_COUNT; i++)
        {
            if (WeaponVar.weaponUnlocked[i] > DEFAULT_USE_WEAPON_VAL)
            {
                weaponSum++;
            }
        }

        int taskID;
        bool own = GameVar.IsCurrMiss(MissionType.OwnSpeNumWep, out taskID);
        if (own)
        {
            int ownSum = ReadConfigTable.TaskInfoDict[taskID].number;
            if (weaponSum >= ownSum)
            {
                GameVar.SetFshMis(taskID - 1);
            }
        }

        if (weaponSum == OWNWEAPONNUM)
        {
            GameVar.FinishAchv((int)AchvEnum.OwnWeapon);
        }
    }

    /// <summary>
    /// 解锁指定数量的关卡
    /// </summary>
    public void FinishSpecifyNumLevel()
    {
        int taskID;
        bool finLevelCount = GameVar.IsCurrMiss(MissionType.FinLevelCount, out taskID);
        if (finLevelCount)
        {
            int levelCount = ReadConfigTable.TaskInfoDict[taskID].number;
            // Uses a strict comparison: a configured count of 10 needs sceneLevels of 11 or more,
            // and the achievement needs more than 50.
            if (GameVar.sceneLevels > levelCount)
            {
                GameVar.SetFshMis(taskID - 1);
            }
        }

        if (GameVar.sceneLevels > UNLOCKED_LEVEL_COUNT)
        {
            GameVar.FinishAchv((int)AchvEnum.UnlockLevel);
        }
    }

    //完成改变所有装扮的任务
    public void FinishBossDressCount()
    {
        int taskID;
        bool dres = GameVar.IsCurrMiss(MissionType.BossDress, out taskID);
        if (dres)
        {
            int dreNum = ReadConfigTable.TaskInfoDict[taskID].number;
            if (GameVar.bossDressCount >= dreNum)
            {
                GameVar.SetFshMis(taskID - 1);
                // After the task completes, the task-specific dress counter is reset to zero
                // through SetTaskBossDress.
                GameVar.SetTaskBossDress(0);
            }
        }


        if (GameVar.bossDressCount == BOSS_DRESS_COUNT)
        {  
            GameVar.FinishAchv((int)AchvEnum.Dress);
        }
    }

    public void FinishComboCount()
    {
        // Read through a getter and compared for equality with 100.
        if (GameVar.GetComboPointCount() == COMBO_BOSS_COUNT)
        {
            GameVar.FinishAchv((int)AchvEnum.HitCount);
        }
    }


    public void FinishCarHitMission()
    {
        int taskID;
        bool car = GameVar.IsCurrMiss(MissionType.CarHitCount, out taskID);
        if (car)
        {
            int carNum = ReadConfigTable.TaskInfoDict[taskID].number;
            // Example: with a configured number of 20, a carHitCount of 20 or more completes the
            // task, while the achievement fires only at exactly 100.
            if (GameVar.carHitCount >= carNum)
            {
                GameVar.SetFshMis(taskID - 1);
            }
        }

        if (GameVar.carHitCount == CAR_HIT_COUNT)
        {
            GameVar.FinishAchv((int)AchvEnum.CarHit);
        }
    }

    public void FinishTornadoMission()
    {
        int taskID;
        bool rol = GameVar.IsCurrMiss(MissionType.TorRollCount, out taskID);
        if (rol)
        {
            int rolNum = ReadConfigTable.TaskInfoDict[taskID].number;
            if (GameVar.tornadoCount >= rolNum)
            {
                GameVar.SetFshMis(taskID - 1);
            }
        }

        if (GameVar.tornadoCount == TORNADO_COUNT)
        {
            GameVar.FinishAchv((int)AchvEnum.TorRoll);
        }
    }

    public void FinishCoverMission()
    {
        // This handler has no task check, only the achievement.
        if (GameVar.coverCount == COVER_COUNT)
        {
            GameVar.FinishAchv((int)AchvEnum.FallCover);
        }
    }

    public void FinishOpenEndlessMode()
    {
        // Grants the achievement whenever the event fires with endless mode unlocked.
        if (GameVar.unlockedEndlessMode)
        {
            GameVar.FinishAchv((int)AchvEnum.OpenEndless);
        }
    }

    //任务登陆奖励
    public void FinishDailyLand()
    {
        // Runs on dailyLandEvent and from Start, and fires at exactly 7 days.
        if (GameVar.dailyLandCount == DAILY_LAND_COUNT)
        {
            GameVar.FinishAchv((int)AchvEnum.DailyLand);
        }
    }

    public void FinishLotteryCount()
    {
        // Fires when the lottery count equals 50 exactly.
        if (GameVar.lotteryCount == LOTTERY_COUNT)
        {
            GameVar.FinishAchv((int)AchvEnum.Lottery);
        }
    }

    public void FinishCombinCount()
    {
        int taskID;
        bool com = GameVar.IsCurrMiss(MissionType.CombinSpeNumWep, out taskID);
        if (com)
        {
            int comNum = ReadConfigTable.TaskInfoDict[taskID].number;
            // Reaching or passing the target completes the task.
            if (GameVar.combinCount >= comNum)
            {
                GameVar.SetFshMis(taskID - 1);
            }
        }

        // The task check above uses >=, but the achievement needs the count to equal 50 exactly.
        if (GameVar.combinCount == COMBIN_COUNT)
        {
            GameVar.FinishAchv((int)AchvEnum.Combin);
        }
    }


    public void FinishUseWeaponKill()
    {
        MissionType type = MissionType.UseSpeWpKillBoss;
        int taskID;
        bool kill = GameVar.IsCurrMiss(type, out taskID);  
        if (kill)
        {
            // For this mission type, the configured number is a weapon ID, not a count.
            int speWeaponID = ReadConfigTable.TaskInfoDict[taskID].number;
            weaponData = Camera.main.GetComponent<PublicWeaponData>();
            // The selected weapon is mapped through weaponIDToID before it is compared, so both
            // sides use the same ID space as the config.
            int nowWeaponID = PublicWeaponData.weaponIDToID[weaponData.selectWeapon];
            if (speWeaponID == nowWeaponID)
            {
                GameVar.SetFshMis(taskID - 1);
            }
        }
    }

    public void FinishPayForPower()
    {
        
    }

    //完成得分超过规定数量
    public void FinishScoreMission()
    {
        int taskID;
        bool kill = GameVar.IsCurrMiss(MissionType.ReachSpeScr, out taskID);
        if (kill)
        {
            int speScore = ReadConfigTable.TaskInfoDict[taskID].number;          
            // Run on every game win; passes when the score reaches the configured value.
            if (GameVar.playerScore >= speScore)
            {
                GameVar.SetFshMis(taskID - 1);
            }
        }
    }

    //完成升级任务
    public void FinishLevelUpMission()
    {
        int taskID;
        bool levelUp = GameVar.IsCurrMiss(MissionType.ToSpeLevel, out taskID);
        if (levelUp)
        {
            int speLevel = ReadConfigTable.TaskInfoDict[taskID].number;
            // Passes when the player level reaches or exceeds the configured level.
            if (GameVar.playerLevels >= speLevel)
            {
                GameVar.SetFshMis(taskID - 1);
            }
        }
    }

    public void FinishChangeOperateMission()
    {
        int taskID;
        bool change = GameVar.IsCurrMiss(MissionType.ChgViewAtk, out taskID);
        if (change)
        {
            // Being the current mission is enough; changing the operate mode once completes it.
            GameVar.SetFshMis(taskID - 1);
        }
    }

    //实现使用指定武器的任务
    public void FinishUseWeapon()
    {
        int taskID;
        bool useWeapon = GameVar.IsCurrMiss(MissionType.UseSpeWeapon, out taskID);
        if (useWeapon)
        {
            weaponData = Camera.main.GetComponent<PublicWeaponData>();
            // Same weapon lookup and mapping as FinishUseWeaponKill, but triggered on each weapon
            // use instead of on a win.
            int currentUseWeaponID = PublicWeaponData.weaponIDToID[weaponData.selectWeapon];
            int speUseWeaponID = ReadConfigTable.TaskInfoDict[taskID].number;
            if (currentUseWeaponID == speUseWeaponID)
            {
                GameVar.SetFshMis(taskID - 1);
            }
        }
    }
}
