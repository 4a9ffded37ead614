/*
 * Holds the player's saved progress and the state of the level being played as static fields. The
 * static constructor loads saved values from PlayerPrefs once, and each setter writes its change
 * straight back under the keys in str. Most setters update a field, save it and raise a matching
 * parameterless static event, usually after a null check, so UI and game objects can refresh.
 * Mission progress links counters to the three active task slots: a counter calls IsCurrMiss,
 * compares its total with the configured target and calls SetFshMis with the mission id minus one.
 * Life, score, stars and the coins and exp earned in a level stay in memory only.
 */
using UnityEngine;
using System;

public class GameVar
{
#region None Save Now Singleton Data

	public const int DEFAULT_PLAYER_COINS = 1500;

	public const int DEFAULT_PLAYER_GEM = 10;

	public const float DEFAULT_PLAYER_LEVEL = 1;

	public const float HIGHEST_PLAYER_LEVEL = 90;

	public const float DEFAULT_PLAYER_ENERGY = 15;

	public const float HIGHEST_PLAYER_ENERGY = 15;

	public const float DEFAULT_PLAYER_LIFE = 10000;

	public const int DEFAULT_PLAYER_SCORE = 0;

	public const int HIGHEST_PLAYER_SCORE = 999999;

	public const int DEFAULT_UNLOCKED_LEVEL = 1;

	public const int DEFAULT_LEVEL_NUM = 100;

	public const float DEFAULT_STAR_NUM = 0f;

	public const float DEFAULT_LUCKY_VALUE = 0f;

	public const int DEFAULT_GAINBOSS_COUNT = 0;

	public const float CERTAINLY_WIN_LOTTERY = 50f;

	public const int DEFAULT_PAY_ULIMATE_NUM = 0;

	public const int DEFAULT_BOSS_DRESS_NUM = 0;

	public const int DEFAULT_COMBO_COUNT = 0;

	public const int MAX_MY_LIFE = 100;

	private const int EnergyRecoverTime = 20;

	private const int lotteryPrice = 9;

	public const int DEFAULT_AD_FREE = 0;

	private const int ACHV_ITEM_COUNT = 19;

	private const string achvStr = "achvState";

	public const int TASK_COUNT = 3;

#endregion

#region Playing Scene Global Variables
	public static bool playerInWind = false;

	private static int currentLevelNum;

	private static int buyTimeShopping = -1;

	/// <summary>
	/// Save keys are addressed by position: str[0] is the unlocked level, str[1] coins and str[3]
	/// the fractional player level. Indexed keys append a number, so str[10] + 3 gives
	/// "LevelRewards3". Inserting or reordering entries would point every index-based read and
	/// write at a different saved value.
	/// </summary>
	public static string[] str = {
		"UnlockedLevel",
        "PlayerCoins",
        "PlayerGems",
        "PlayerLevels",
        "PlayerEnergy",
        "PlayerLife",
        "PlayerScore",
        "PlayerLucky",
        "EnergyTime",
        "FreeLotteryCount",
        "LevelRewards",
        "ADFree",
		"GainBossCount",
		"PayUlimateCount",
		"BossDressUp",
		"comboCount",
		"carHitCount",
		"tornadoCount",
		"meteoriteCount",
		"coverCount",
		"unlockEndlessMode",
		"dailyLandCount",
		"lotteryCount",
		"combinCount",
		"changeOperateMode",
		"UseSniper",
		"FirstPlayer",
		"finishMissionCount",
		"missionStarCount",
		"multiScore",
		"currMission",
		"BossDressTask",
		"weaponRecommendCount",
		"gameUnlockFunc",
		"BuyTimeShopping",
		"KillCount",
		"DailyLottery"};

	public static float[] levelExps = {10f, 100f, 500f, 1250f, 2500f};

	/// <summary>
	/// One flag per level reward slot, 40 slots loaded from str[10] + index; 1 means the reward is
	/// claimed.
	/// </summary>
	public static int[] levelRewards;

	/// <summary>
	/// Fractional level: the integer part is the level and the fraction is progress toward the
	/// next, so 4.25 is level 4, a quarter of the way on.
	/// </summary>
	public static float playerLevels;

	public static int playerCoins;

	public static int playerGems;

	public static int sceneLevels;

	/// <summary>
	/// In-level health, reset to DEFAULT_PLAYER_LIFE at startup and kept between 0 and
	/// DEFAULT_PLAYER_LIFE by ChangeLife; it is never saved.
	/// </summary>
	public static float playerCurrentLife;

	public static float bossHealthy;

	public static int playerScore;

	public static float playerStarNum;

	public static float playerEnergy;
	
	public static int levelGetCoins;
	
	public static int levelGetExp;

	/// <summary>
	/// -1 marks a level whose star count has not been read from PlayerPrefs yet; GetLevelStarCount
	/// loads it on first use.
	/// </summary>
	public static float[] levelStarCount;

	private static float currentLuckyValue;

	private static int comboPointCount;

	/// <summary>
	/// DateTime ticks of the reference point for energy recovery, saved as a string under str[8].
	/// </summary>
	private static long currentTime;

	private static TimeSpan energyTimeSpan;

	private static int freeLotteryCount = 0;

	public static event PlayerLevelsHandler levelRewardPlayerLevelEvent;

	public delegate void PlayerLevelsHandler();

	public static event PlayerLevelsHandler playerLevelEvent;

	public static event PlayerLevelsHandler playerLevelChangeEvent;

	public static event KillPlayerHandler killEvent;

	public delegate void KillPlayerHandler();

	public static event ADFreeHandler adFreeEvent;

	public delegate void ADFreeHandler();

	public static event ResetEnvirHandler resetEnvirEvent;

	public delegate void ResetEnvirHandler();

	public static event ScoreHandler scoreEvent;
	public delegate void ScoreHandler();

	public delegate void LifeGuideHandler();
	public static LifeGuideHandler lifeGuideEvent;

	public static event LifeHandler lifeEvent;
	public delegate void LifeHandler();

	public static event SGameHit sGameHitEvent;
	public delegate void SGameHit();

	public static event SgameCoinChgHandle sGameCoinChangeEvent;
	public delegate void SgameCoinChgHandle();

	public static event MisStarNumHandler misStarEvent;
	public delegate void MisStarNumHandler();

	public static event MultiScrHandle multiScrEvent;
	public delegate void MultiScrHandle();

	public static event FinishTask fshTaskEvent;
	public delegate void FinishTask();

	public static event BuyPower buyPowerEvent;
	public delegate void BuyPower();

	public static event CombinCountHandler combinCountEvent;
	public delegate void CombinCountHandler();

	public static event DailyLandHandler dailyLandEvent;
	public delegate void DailyLandHandler();

	public static event EndlessModeHandler endlessModeEvent;
	public delegate void EndlessModeHandler();

	public static event CoverHandler coverEvent;
	public delegate void CoverHandler();

	public static event MeteoriteHandler meteoriteEvent;
	public delegate void MeteoriteHandler();
	
	public static event TornadoHandler tornadoEvent;
	public delegate void TornadoHandler();
	
	public static event CarHitHandler carHitEvent;
	public delegate void CarHitHandler();

	public static event BossDressHandler bossDressEvent;
	public delegate void BossDressHandler();
	
	public static event PayUltimateHandler payUltimateEvent;
	public delegate void PayUltimateHandler();

	public static event GainBossHandler gainBossEvent;
	public delegate void GainBossHandler();

	public static event ComboCountHandler comboEvent;
	public delegate void ComboCountHandler();

	public static event lotteryCountHandler lotteryCountEvent;
	public delegate void lotteryCountHandler();

	/// <summary>
	/// Kept only in memory; it is never read from or written to PlayerPrefs.
	/// </summary>
	public static int CurrentLevelNum
	{
		set
		{
			GameVar.currentLevelNum = value;
		}
		
		get
		{
			return GameVar.currentLevelNum;
		}
	}

	/// <summary>
	/// Static field initializers such as ADFree = 0 and multiScore = 0 run before this body, so the
	/// values read here replace them. The arrays created by initializers (achvStateArr,
	/// finishMissionCount, currMission) already exist when the loops below fill them.
	/// </summary>
	static GameVar()
	{
		playerLevels = PlayerPrefs.GetFloat(str[3], DEFAULT_PLAYER_LEVEL);
		playerCoins = PlayerPrefs.GetInt(str[1], DEFAULT_PLAYER_COINS);
		playerGems = PlayerPrefs.GetInt(str[2], DEFAULT_PLAYER_GEM);
		sceneLevels = PlayerPrefs.GetInt(str[0], DEFAULT_UNLOCKED_LEVEL);
		playerEnergy = PlayerPrefs.GetFloat(str[4], DEFAULT_PLAYER_ENERGY);
		currentLuckyValue = PlayerPrefs.GetFloat(str[7], DEFAULT_LUCKY_VALUE);
		ADFree = PlayerPrefs.GetInt(str[11], DEFAULT_AD_FREE);
		gainBossCount = PlayerPrefs.GetInt(str[12], DEFAULT_GAINBOSS_COUNT);
		payUltimateCount = PlayerPrefs.GetInt(str[13], DEFAULT_PAY_ULIMATE_NUM);
		bossDressCount = PlayerPrefs.GetInt(str[14], DEFAULT_BOSS_DRESS_NUM);
		// Boolean entries are saved as ints and read as true when greater than zero.
		finishComboMission = PlayerPrefs.GetInt(str[15], DEFAULT_COMBO_COUNT) > 0 ? true : false;
		carHitCount = PlayerPrefs.GetInt(str[16], 0);
		tornadoCount = PlayerPrefs.GetInt(str[17], 0);
		meteoriteCount = PlayerPrefs.GetInt(str[18], 0);
		coverCount = PlayerPrefs.GetInt(str[19], 0);
		unlockedEndlessMode = PlayerPrefs.GetInt(str[20], 0) > 0 ? true : false;
		dailyLandCount = PlayerPrefs.GetInt(str[21], 0);
		lotteryCount = PlayerPrefs.GetInt(str[22], 0);
		combinCount = PlayerPrefs.GetInt(str[23], 0);
		finishChangeOperMiss = PlayerPrefs.GetInt(str[24], 0) > 0 ? true : false;

		playerCurrentLife = DEFAULT_PLAYER_LIFE;
		playerScore = DEFAULT_PLAYER_SCORE;
		playerStarNum = DEFAULT_STAR_NUM;

		levelStarCount = new float[DEFAULT_LEVEL_NUM];
		for (int ind = 0; ind < levelStarCount.Length; ind++)
			levelStarCount[ind] = -1f;

		// long.Parse throws if the stored string is not a number; the default "0" puts the
		// reference point at tick zero.
		currentTime = long.Parse(PlayerPrefs.GetString(str[8], "0"));
		// Without a default, PlayerPrefs.GetInt returns 0 for a missing key, so a first run has no
		// free lottery.
		freeLotteryCount = PlayerPrefs.GetInt(str[9]);

		levelRewards = new int[40];
		for (int ind = 0; ind < levelRewards.Length; ind++)
		{
			string sr = str[10] + ind;
			levelRewards[ind] = PlayerPrefs.GetInt(sr, 0);
		}

		resetEnvir = false;
		nextLevel = false;

		for (int ind = 0; ind < achvStateArr.Length; ind++)
			achvStateArr[ind] = PlayerPrefs.GetInt(achvStr + ind, 0);

		for (int ind = 0; ind < finishMissionCount.Length; ind++)
			finishMissionCount[ind] = PlayerPrefs.GetInt(str[27] + ind, 0);

		missStarNum = PlayerPrefs.GetInt(str[28], 0);
		// The score multiplier defaults to 1 when nothing is saved, unlike its field initializer
		// of 0.
		multiScore = PlayerPrefs.GetInt(str[29], 1);

		for (int ind = 0; ind < currMission.Length; ind++)
			currMission[ind] = PlayerPrefs.GetInt(str[30] + ind, ind + 1);

		taskBossDress = PlayerPrefs.GetInt(str[31], 0);
		weaponRecommCount = PlayerPrefs.GetInt(str[32], 0);
		unlockFuncCount = PlayerPrefs.GetInt(str[33], 0);
		buyTimeShopping = PlayerPrefs.GetInt(str[34], 0);
		killCount = PlayerPrefs.GetInt(str[35], 0);
		dailyLottery = PlayerPrefs.GetInt(str[36], 0);
	}
#endregion
	
#region Resident Memory Data
	
	public static int levelGetScore;

	public static int[] coin_gem = {5000, 13000,30000,65000,170000,350000,20, 52, 120, 270, 680, 1400};

	public static int killCount;//player mode killed count

	public static int[] prizeValue;

	public static string[] prizeName = {"coins"};

	public static string[] prizeSpriteName = {"ui_img_jinbi"};

	/// <summary>
	/// SetADFree writes this flag and raises adFreeEvent only for the value 1.
	/// </summary>
	public static int ADFree = 0;

	public static bool resetEnvir = false;

	public static bool CarHit = false;

	public static bool nextLevel = false;
#region cannon change mode
	private static bool uniqueSkillMode = false;
	public static bool UniqueSkillMode
	{
		get
		{
			return uniqueSkillMode;
		}
		set
		{
			uniqueSkillMode = value;
		}
	}
	public static WeaponShopDragDropItem dragDropItem = null;
#endregion
#region achv statictics

	public static bool gameWin = false;

	public static int gainBossCount = 0;

	public static int payUltimateCount = 0;

	public static int bossDressCount = 0;

	public static int carHitCount = 0;

	public static int tornadoCount = 0;

	public static int meteoriteCount = 0;

	public static int coverCount = 0;

	public static bool unlockedEndlessMode = false;

	public static int dailyLandCount = 0;

	public static int combinCount = 0;

	public static bool finishChangeOperMiss;

	public static bool playerFirst = false;

	/* <------SmallGame Count and Coin-----> */
	public static string[] smallGameArr = {"smallGameArchery", "smallGameFace", "smallGameFPS"};
	/// <summary>
	/// Remaining plays for each small game, indexed like smallGameArr and clamped to 0..3. The
	/// array starts at zero each run, while GetSgameRemains reads the saved copy.
	/// </summary>
	public static int[] sGameRemains = new int[3];
	public static string sGameStr = "remains";
	public static string sGameTime = "time";
	public static bool inSmallGame = false;
	
	private static int sGameHitCount = 0;
	public static int SGameHitCount
	{
		
		get
		{
			return GameVar.sGameHitCount;
		}
		// Any non-zero assignment raises sGameHitEvent, so resetting to 0 is silent, while setting
		// the same non-zero value again still raises it.
		set
		{
			GameVar.sGameHitCount = value;
			if (GameVar.sGameHitCount != 0 && sGameHitEvent != null)
			{
				sGameHitEvent();
			}
		}
	}

	public static int smallGameCoinCount = 0;
	public static float faceHitExp = 0f;

	/// <summary>
	/// Achievement state per index: 0 until FinishAchv sets 1, and 2 once GotAchvReward records the
	/// reward.
	/// </summary>
	public static int[] achvStateArr = new int[ACHV_ITEM_COUNT];
#endregion

#endregion

#region Mission Control for Task and Achieveent

	/// <summary>
	/// Finished flags indexed by mission id minus one; SetFshMis sets an entry to 1.
	/// </summary>
	private static int[] finishMissionCount = new int[75];

	private static int[] currMission = new int[TASK_COUNT];

	private static int missStarNum = 0;

	private static int multiScore = 0;

	private static int[] taskType = new int[TASK_COUNT];

	public static int[] TaskType
	{
		// Each read rebuilds taskType from the config entry of every current mission. A value
		// given to the setter is therefore overwritten on the next get, and the result always
		// follows currMission.
		get
		{
			for (int ind = 0; ind < taskType.Length; ind++)
				taskType[ind] = ReadConfigTable.TaskInfoDict[currMission[ind]].type;
			return taskType;
		}
		set
		{
			GameVar.taskType = value;
		}
	}

	public static int dailyLottery = 0;

	public static int DailyLottery()
	{
		return dailyLottery;
	}

	public static void SetDailyLottery()
	{
		dailyLottery += 1;
		PlayerPrefs.SetInt(str[36], dailyLottery);
	}

	/// <summary>
	/// Clears both the in-memory count and the saved copy.
	/// </summary>
	public static void ResetDailyLottery()
	{
		dailyLottery = 0;
		PlayerPrefs.SetInt(str[36], 0);
	}

	public static void UpdateKillCount()
	{
		killCount += 1;
		PlayerPrefs.SetInt(str[35], killCount);
		if (killEvent != null)
			killEvent();
	}

	public static int GetKillCount()
	{
		return killCount;
	}

	public static int taskBossDress = 0;

	public static int weaponRecommCount = 0;

	private static int unlockFuncCount = 0;

	public static bool exitGameRun = false;

	public static bool inEndlessMode = false;

	/// <summary>
	/// These setters store the given value unchanged and save it; the getters return the in-memory
	/// copy loaded at startup.
	/// </summary>
	public static void SetUnlockFunc(int val)
	{
		unlockFuncCount = val;
		PlayerPrefs.SetInt(str[33], unlockFuncCount);
	}

	public static int GetUnlockFunc()
	{
		return unlockFuncCount;
	}

	public static void SetWeaponRecommCount(int val)
	{
		weaponRecommCount = val;
		PlayerPrefs.SetInt(str[32], weaponRecommCount);
	}

	public static int GetWeaponRecommCount()
	{
		return weaponRecommCount;
	}

	public static void SetTaskBossDress(int val)
	{
		taskBossDress = val;
		PlayerPrefs.SetInt(str[31], taskBossDress);
	}

	/// <summary>
	/// Scans every slot and reports whether any current mission has the given type. When several
	/// slots match, id ends as the mission id of the last one; it stays 0 when none match. TaskType
	/// is re-evaluated on each access inside the loop, rebuilding the array from the config table
	/// each time.
	/// </summary>
	public static bool IsCurrMiss(MissionType type, out int id)
	{
		bool res = false;
		int val = (int)type;
		id = 0;
		for (int ind = 0; ind < TaskType.Length; ind++)
		{
			if (val == TaskType[ind])
			{
				res = true;
				id = currMission[ind];
			}
		}
		return res;
	}

	/// <summary>
	/// index is a slot from 0 to TASK_COUNT - 1; saving under str[30] + index lets the constructor
	/// restore it.
	/// </summary>
	public static void SetCurrMission(int index, int misID)
	{
		currMission[index] = misID;
		PlayerPrefs.SetInt(str[30] + index, misID);
	}

	public static int GetCurrMission(int index)
	{
		return currMission[index];
	}

	/// <summary>
	/// The event fires before the save, but listeners already see the new value through
	/// GetMultiScr.
	/// </summary>
	public static void SetMultiScr(int id)
	{
		multiScore = id;
		if (multiScrEvent != null)
			multiScrEvent();
		PlayerPrefs.SetInt(str[29], id);
	}

	public static int GetMultiScr()
	{
		return multiScore;
	}

	public static void SetMisStarNum(int num)
	{
		missStarNum = num;
		if (misStarEvent != null)
			misStarEvent();
		PlayerPrefs.SetInt(str[28], num);
	}

	public static int GetMisStarNum()
	{
		return missStarNum;
	}

	/// <summary>
	/// fshTaskEvent and the analytics log run on every call. A mission star is added only the first
	/// time an index finishes, while its flag is still 0, so two calls for index 4 add one star.
	/// The event fires before the flag is set, so during a first finish a listener calling
	/// GetFshMis(index) still sees 0.
	/// </summary>
	public static void SetFshMis(int index)
	{
		if (fshTaskEvent != null)
			fshTaskEvent();
		if (finishMissionCount[index] == 0)
		{
			SetMisStarNum(GetMisStarNum() + 1);
		}
		Platform.FlurryLogEvent(GlobalVar.FLURRY_FIN_TASK + index);
		finishMissionCount[index] = 1;
		PlayerPrefs.SetInt(str[27] + index, 1);
	}

	public static int GetFshMis(int index)
	{
		return finishMissionCount[index];
	}

	/// <summary>
	/// Moves an achievement to 1 only from 0, so it never overwrites a collected reward.
	/// </summary>
	public static void FinishAchv(int index)
	{
		if (achvStateArr[index] < 1)
		{
			PlayerPrefs.SetInt(achvStr + index, 1);
			achvStateArr[index] = 1;
		}
	}

	/// <summary>
	/// Moves to 2 from 0 or 1, so a reward can be recorded without FinishAchv; the literal key
	/// matches achvStr.
	/// </summary>
	public static void GotAchvReward(int index)
	{
		if (achvStateArr[index] < 2)
		{
			PlayerPrefs.SetInt("achvState" + index, 2);
			achvStateArr[index] = 2;
		}
	}

	public static void PayForPower()
	{
		buyPowerEvent();
	}

	/// <summary>
	/// Adds val (default 1) and notifies before saving. The meteorite, tornado, car hit and boss
	/// dress counters below follow the same pattern.
	/// </summary>
	public static void UpdateCombinCount(int val = 1)
	{
		combinCount += val;
		if (combinCountEvent != null)
			combinCountEvent();
		PlayerPrefs.SetInt(str[23], combinCount);
	}

	/// <summary>
	/// Only a total of exactly 7 sets the separate "dailyLandFinished" flag, so a step that jumps
	/// past 7 never sets it. No event is raised here.
	/// </summary>
	public static void UpdateDailyLand(int val = 1)
	{
		dailyLandCount += val;
		if (dailyLandCount == 7)
		{
			string sStr = "dailyLandFinished";
			PlayerPrefs.SetInt(sStr, 1);
		}
		PlayerPrefs.SetInt(str[21], dailyLandCount);
	}

	/// <summary>
	/// A second call returns early, so listeners are notified and the flag saved only once.
	/// </summary>
	public static void OpenEndlessMode()
	{
		if (unlockedEndlessMode) return;
		unlockedEndlessMode = true;
		if (endlessModeEvent != null)
			endlessModeEvent();
		PlayerPrefs.SetInt(str[20], 1);
	}

	/// <summary>
	/// coverEvent fires only when the total lands exactly on 100, so a step that skips over 100
	/// never raises it.
	/// </summary>
	public static void UpdateCoverCount(int val = 1)
	{
		coverCount += val;
		if (coverCount == 100 && coverEvent != null)
		{
			coverEvent();
		}
		PlayerPrefs.SetInt(str[19], coverCount);
	}

	public static void UpdateMeteoriteCount(int val = 1)
	{
		meteoriteCount += val;
		if (meteoriteEvent != null)
			meteoriteEvent();
		PlayerPrefs.SetInt(str[18], meteoriteCount);
	}

	public static void UpdateTornadoCount(int val = 1)
	{
		tornadoCount += val;
		if (tornadoEvent != null)
			tornadoEvent();
		PlayerPrefs.SetInt(str[17], tornadoCount);
	}
	
	public static void UpdateCarHitCount(int val = 1)
	{
		carHitCount += val;
		if (carHitEvent != null)
			carHitEvent();
		PlayerPrefs.SetInt(str[16], carHitCount);
	}

	public static void UpdateBossDressCount(int val = 1)
	{
		bossDressCount += val;
		if (bossDressEvent != null)
			bossDressEvent();
		PlayerPrefs.SetInt(str[14], bossDressCount);
	}

	/// <summary>
	/// The event fires when the new total equals DEFAULT_PAY_ULIMATE_NUM or DEFAULT_PLAYER_GEM.
	/// Starting from 0 with the default step, the second match comes on the tenth call.
	/// </summary>
	public static void UpdatePayUltimateCount(int val = 1)
	{
		payUltimateCount += val;
		int i = DEFAULT_PAY_ULIMATE_NUM;
		if (payUltimateCount == i)
		{
			if (payUltimateEvent != null)
				payUltimateEvent();
		}
		else if (payUltimateCount == DEFAULT_PLAYER_GEM)
		{
			if (payUltimateEvent != null)
				payUltimateEvent();
		}
		PlayerPrefs.SetInt(str[13], payUltimateCount);
	}
	
	/// <summary>
	/// If a current mission has type DefSpeNumBoss, it finishes on the call where the total equals
	/// its configured number; a target of 5 is met on the fifth boss. Separately, gainBossEvent
	/// fires only when the total lands exactly on 100.
	/// </summary>
	public static void UpdateGainBossCount(int val = 1)
	{
		gainBossCount += val;
		int id = 0;
		if ( IsCurrMiss(MissionType.DefSpeNumBoss, out id))
		{
			int tarBoss = ReadConfigTable.TaskInfoDict[id].number;
			if (gainBossCount == tarBoss)
				SetFshMis(id-1);
		}
		if (gainBossCount == 100 && gainBossEvent != null) 
		{
			gainBossEvent();
		}
		PlayerPrefs.SetInt(str[12], gainBossCount);
	}

	/// <summary>
	/// Only forwards to subscribers; nothing is reset here.
	/// </summary>
	public static void ResetEnvir()
	{
		if (resetEnvirEvent != null)
			resetEnvirEvent();
	}

	public static void SetADFree(int val)
	{
		ADFree = val;
		PlayerPrefs.SetInt(str[11], val);
		if (val == 1)
		{
			if (adFreeEvent != null)
				adFreeEvent();
		}
	}

	public static void SetAD()
	{
	}

	public static void SetLevelRewardFlag(int id)
	{
		levelRewards[id] = 1;
		string sr = str[10] + id;
		PlayerPrefs.SetInt(sr, 1);
	}
	
	/// <summary>
	/// Returns true while slot id has not been flagged, that is, while the reward is still
	/// available; id must be 0..39.
	/// </summary>
	public static bool GetLevelRewardFlag(int id)
	{
		return levelRewards[id] == 0;
	}

	public static event LevelUnlockedHandler levelUnlockedEvent;
	
	public delegate void LevelUnlockedHandler();
	
	/// <summary>
	/// Accepts 1..100 and never lowers progress. An equal value still passes the check, so it is
	/// saved again and listeners are notified again.
	/// </summary>
	public static void SetUnlockedNum(int levelNum = 1)
	{
		if (levelNum < 1)
		{
			return;
		}
		
		if (levelNum > 100)
		{
			return;
		}
		
		if (levelNum < sceneLevels)
		{
			return;
		}
		sceneLevels = levelNum;
		PlayerPrefs.SetInt(str[0], levelNum);
		
		if (levelUnlockedEvent != null)
		{
			levelUnlockedEvent();
		}
	}


	public static int GetUnlockedLevelNum()
	{
		return sceneLevels;
	}

	/// <summary>
	/// Elapsed time since the saved reference, in DateTime ticks of 100 ns; 20 minutes is
	/// 12,000,000,000 ticks. It uses local time, so a change to the device clock shifts the result.
	/// </summary>
	public static long EnergyTimeSpan()
	{
		return System.DateTime.Now.Ticks - currentTime;
	}

	public static void SetCurrentTime(long timeArgs)
	{
		currentTime = timeArgs;

		PlayerPrefs.SetString(str[8], currentTime.ToString());
	}

	public static long GetCurrentTime()
	{
		return currentTime;
	}

	public static void QuitGame()
	{
		Application.Quit();
	}

#region some Count to check some feature

#region combo point


	public static int GetComboPointCount()
	{
		return comboPointCount;
	}

	private static bool finishComboMission = false;
	/// <summary>
	/// The mission check uses &gt;=, so while the count stays at or above the target every call
	/// runs SetFshMis again; that repeats its event and log but adds the star only once. The
	/// 100-combo achievement is recorded once: finishComboMission stops later calls. The count
	/// saved under str[15] makes the constructor restore that flag as true.
	/// </summary>
	public static void SetComboPointCount(int value)
	{
		comboPointCount = value;
		MissionType type = MissionType.ComboCount;
		int currMiss = 0;
		if (IsCurrMiss(type, out currMiss) == true)
		{
			int combTar = ReadConfigTable.TaskInfoDict[currMiss].number;
			if (comboPointCount >= combTar)
				SetFshMis(currMiss-1);
		}
		if (finishComboMission)
			return;
		if (comboPointCount >= 100)
		{
			finishComboMission = true;
			PlayerPrefs.SetInt(str[15], comboPointCount);
			comboEvent();
		}
	}
#endregion

#region Lottery Count

	public static int lotteryCount = 0;

	/// <summary>
	/// lotteryCountEvent fires only when the total lands exactly on 50.
	/// </summary>
	public static void UpdateLotteryCount(int val = 1)
	{
		lotteryCount += val;
		if (lotteryCount == 50 && lotteryCountEvent != null)
		{
			lotteryCountEvent();
		}
		PlayerPrefs.SetInt(str[22], lotteryCount);
	}
#endregion

#endregion

#region Lucky Value Part


	/// <summary>
	/// Sets the value directly with no range check, unlike ChangeLuckyValue.
	/// </summary>
	public static void SetLuckyValue(float value)
	{
		currentLuckyValue = value;
		PlayerPrefs.SetFloat(str[7], currentLuckyValue);
		
		if (luckyNumberEvent != null)
		{
			luckyNumberEvent();
		}
	}
	
	/// <summary>
	/// Rejects any change that would reach CERTAINLY_WIN_LOTTERY or more and leaves the value
	/// unchanged: from 45, adding 5 fails but adding 4.5 succeeds.
	/// </summary>
	public static bool ChangeLuckyValue(float value)
	{
		if (currentLuckyValue + value >= CERTAINLY_WIN_LOTTERY)
		{
			return false;
		}
		
		currentLuckyValue += value;
		PlayerPrefs.SetFloat(str[7], currentLuckyValue);
		
		if (luckyNumberEvent != null)
		{
			luckyNumberEvent();
		}

		return true;
	}
	
	public delegate void LuckyNumberHandler();
	public static event LuckyNumberHandler luckyNumberEvent;
	
	public static float GetLuckyValue()
	{
		return currentLuckyValue;
	}
#endregion

#region Level Star Count


	/// <summary>
	/// Writes under "levelStarCount" + id, the same key GetLevelStarCount reads.
	/// </summary>
	public static void SetLevelStarCount(int id, float num)
	{
		levelStarCount[id] = num;

		PlayerPrefs.SetFloat("levelStarCount" + id, num);
	}
	public static float GetLevelStarCount(int id)
	{
		// Returns the cached value unless it is the -1 sentinel. Otherwise it reads the saved
		// value, or 0 if none, and caches it.
		if (levelStarCount[id] != -1f)
		{
			return levelStarCount[id];
		}
		
		levelStarCount[id] = PlayerPrefs.GetFloat("levelStarCount" + id, 0f);
		
		return levelStarCount[id];
	}

#endregion

#region Level Exp

	/// <summary>
	/// Per-level earned exp; ChangeLevelGetExp accepts only positive amounts and returns false for
	/// zero or less, and the coin methods below work the same way.
	/// </summary>
	public static void SetLevelGetExp()
	{
		levelGetExp = 0;
	}
	
	public static bool ChangeLevelGetExp(int exp)
	{
		if (exp <= 0)
		{
			return false;
		}
		
		levelGetExp += exp;

		return true;
	}
	
	public static int GetLevelGetExp()
	{
		return levelGetExp;
	}

#endregion

#region Level Coin

	public static void SetLevelGetCoins()
	{
		levelGetCoins = 0;
	}
	
	public static bool ChangeLevelGetCoins(int num)
	{
		if (num <= 0)
		{
			return false;
		}
		
		levelGetCoins += num;

		return true;
	}
	
	public static int GetLevelGetCoins()
	{
		return levelGetCoins;
	}
#endregion

#region Star State

	public static void SetStarNum(float starNum = 0)
	{
		playerStarNum = starNum;
	}
	
	/// <summary>
	/// Keeps stars in (0, 3]. A change landing on 0 or less, or above 3, is ignored, so only
	/// SetStarNum can bring stars back to 0.
	/// </summary>
	public static void ChangeStarNum(float starNum)
	{
		float temp = playerStarNum + starNum;
		
		if (temp <= 0f || temp > 3f)
		{
			return;
		}
		
		playerStarNum = temp;
	}
	
	public static float GetStarNum()
	{
		return playerStarNum;
	}

#endregion

#region Score Value

	public static void SetScore(int score = 0)
	{
		playerScore = score;
	}
	
	public static bool ChangeScore(int score)
	{
		// a make sure score always positive
		score = score > 0 ? score : -score;
		
		// Because of the sign flip, this method can only raise the score. A result at or below
		// DEFAULT_PLAYER_SCORE, or at or above HIGHEST_PLAYER_SCORE, is rejected and nothing
		// changes.
		int temp = playerScore + score;
		
		if (temp <= DEFAULT_PLAYER_SCORE || temp >= HIGHEST_PLAYER_SCORE)
		{
			return false;
		}
		
		playerScore = temp;

		// Fires only when the new total is an exact multiple of 100: 180 + 20 = 200 fires, 180 +
		// 30 = 210 does not.
		if (playerScore % 100 == 0 && scoreEvent != null)
		{
			scoreEvent();
		}
		return true;
	}
	
	public static int GetScore()
	{
		return playerScore;
	}

#endregion

#region Life Value


	/// <summary>
	/// Whole lives within the playing scene, separate from playerCurrentLife; myLifeTarget holds a
	/// goal derived from it.
	/// </summary>
	private static int myLife = 5;

	private static int myLifeTarget = 0;

	public static void SetMyLife(int life)
	{
		myLifeTarget = myLife = life;
	}

	/// <summary>
	/// Applies the change without clamping and reports whether any life remains; the count may go
	/// negative.
	/// </summary>
	public static bool ChangeMyLife(int life)
	{
		myLife += life;
		return myLife <= 0 ? false : true;
	}

	/// <summary>
	/// Sets the target relative to the current lives: 3 lives with adder 2 gives 5.
	/// </summary>
	public static void SetMyLifeTarget(int adder)
	{
		myLifeTarget = myLife + adder;
	}

	public static int GetMyLifeTarget()
	{
		return myLifeTarget;
	}

	//just within playing scene
	public static int GetMyLife()
	{
		return myLife;
	}
	
	public static void SetLife(float life)
	{
		playerCurrentLife = life;
	}
	
	/// <summary>
	/// Accepts results from just below zero up to DEFAULT_PLAYER_LIFE, with a 0.00001 tolerance for
	/// float rounding. Outside that range a negative result clamps life to 0 and an overflow leaves
	/// it unchanged; both return false with no score or event. On success the score gains the
	/// absolute value of lifeChange × multiScore, truncated to an int, so damage and healing both
	/// add score: -25 with multiScore 2 adds 50.
	/// </summary>
	public static bool ChangeLife(float lifeChange = 0)
	{
		float temp = playerCurrentLife + lifeChange;
		
		if (temp < -0.00001 || temp > DEFAULT_PLAYER_LIFE)
		{
			if (temp < 0)
				playerCurrentLife = 0;
			return false;
		}

		float score = lifeChange * multiScore;
		ChangeScore((int)score);
		playerCurrentLife = temp;

		if (lifeEvent != null)
		{
			lifeEvent();
		}

		// lifeGuideEvent is a plain delegate field, not an event, and is raised only while
		// ThirdGuideUI.inGuide is true.
		if (ThirdGuideUI.inGuide && lifeGuideEvent != null)
			lifeGuideEvent();
		
		return true;
	}
	
	public static float GetLife()
	{
		return playerCurrentLife;
	}

#endregion

#region Energy Value
	/// <summary>
	/// Set to 15 after any accepted change. After a rejected ChangeEnergy it holds the attempted
	/// out-of-range total, so listeners can tell the request failed: 2 energy minus 5 leaves -3.
	/// </summary>
	public static float recoverEnergyFlag = 15f;

	public static event EnergyNumberHandler energyNumberEvent;
	
	public delegate void EnergyNumberHandler();
	
	public static void SetEnergy(float energy)
	{
		// Allows 0.1 above HIGHEST_PLAYER_ENERGY for float error; values outside the range are
		// ignored without notifying.
		if (energy < 0 || energy > HIGHEST_PLAYER_ENERGY + 0.1f)
		{
			return;
		}
		recoverEnergyFlag = 15f;
		playerEnergy = energy;
		PlayerPrefs.SetFloat(str[4], energy);
		
		if (energyNumberEvent != null)
		{
			energyNumberEvent();
		}
	}
	
	public static bool ChangeEnergy(float energy)
	{
		// At full energy (above 14.9), the recovery reference is reset to now before the change,
		// so recovery timing starts when energy first drops below full. The reset happens even if
		// the change is then rejected.
		if(GetEnergy() > HIGHEST_PLAYER_ENERGY - 0.1)
		{
			SetCurrentTime(DateTime.Now.Ticks);
		}

		float temp = GetEnergy() + energy;
		if (temp < 0 || temp > HIGHEST_PLAYER_ENERGY)
		{
			recoverEnergyFlag = temp;
			if (energyNumberEvent != null)
				energyNumberEvent();
			return false;
		}
		
		recoverEnergyFlag = 15f;
		playerEnergy = temp;
		PlayerPrefs.SetFloat(str[4], temp);
		
		if (energyNumberEvent != null)
		{
			energyNumberEvent();
		}

		return true;
	}
	
	public static float GetEnergy()
	{
		return playerEnergy;
	}

#endregion

#region Level Value

	/// <summary>
	/// Converts exp into a level fraction using the exp value of the current whole level from
	/// PlayerLevelInfoDict. With playerLevels 4.8 and a table value of 100 for level 4, 40 exp
	/// gives 5.2. A large gain is divided by that one value only, so several levels can be crossed
	/// at once. Reaching HIGHEST_PLAYER_LEVEL is refused and nothing changes.
	/// </summary>
	public static bool SetLevels(float exps)
	{
		int lev = (int)playerLevels;
		int lastExp = ReadConfigTable.PlayerLevelInfoDict[lev].exp;
		float tar = playerLevels + (exps / lastExp);
		if (tar >= HIGHEST_PLAYER_LEVEL)
		{
			return false;
		}
		int i = (int)playerLevels;
		playerLevels = tar;
		PlayerPrefs.SetFloat(str[3], tar);
		if (levelRewardPlayerLevelEvent != null) 
		{
			int k = (int)playerLevels - i;
			// Needs at least one whole level crossed and the landed level to be a multiple of 5.
			// From 4.8 to 5.2 it fires, but a jump from 4.9 to 6.1 lands on 6 and does not.
			if ( k >= 1 && ((int)tar)%5==0 )
			{
				levelRewardPlayerLevelEvent();
			}

		}
		
		// playerLevelEvent fires on every accepted gain; playerLevelChangeEvent fires only when
		// the whole level rises.
		if (playerLevelEvent != null)
		{
			playerLevelEvent();
		}

		if (playerLevelChangeEvent != null)
		{
			int j = (int)playerLevels - i;
			if (j >= 1)
			{
				playerLevelChangeEvent();
			}
		}
		
		return true;
	}
	
	public static float GetLevels()
	{
		return playerLevels;
	}

#endregion

#region Gems Value

	public static event GemsNumberHandler gemsNumberEvent;

	public delegate void GemsNumberHandler();

	/// <summary>
	/// Takes a delta, not a total. A result below zero opens the money shop of the loaded scene (as
	/// SetCoins, none at 7 or higher) and leaves gems unchanged.
	/// </summary>
	public static bool SetGems(int gem)
	{
		int temp = GetGems() + gem;
		
		if (temp < 0)
		{
			if (Application.loadedLevel == 2)
				GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>().OpenMoneyShopUI();
			else if(Application.loadedLevel == 1)
				GameObject.Find("UI Root").GetComponent<MainPageSceneManage>().OpenMoneyShopUI();
			else if (Application.loadedLevel < 7)
				GameObject.Find("UI Root").GetComponent<UIManageScene>().OpenMoneyShopUI();
			return false;
		}
		
		playerGems = temp;
		PlayerPrefs.SetInt(str[2], temp);
		
		if (gemsNumberEvent != null && !coinGemEff)
		{
			gemsNumberEvent();
		}

		return true;
	}
	
	public static int GetGems()
	{
		return playerGems;
	}

#endregion

#region GetCoins
	public static event CoinNumberHandler coinNumberEvent;
	
	public delegate void CoinNumberHandler();

	/// <summary>
	/// While true, SetCoins and SetGems still save their changes but skip coinNumberEvent and
	/// gemsNumberEvent.
	/// </summary>
	public static bool coinGemEff = false;

	/// <summary>
	/// Takes a delta, like SetGems. A negative result opens the money shop through the scene's "UI
	/// Root" component and leaves coins unchanged.
	/// </summary>
	public static bool SetCoins(int coins)
	{
		int temp = GetCoins() + coins;

		if (temp < 0)
		{
			if (Application.loadedLevel < 3)
				GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>().OpenMoneyShopUI();
			else if (Application.loadedLevel < 7)
				GameObject.Find("UI Root").GetComponent<UIManageScene>().OpenMoneyShopUI();
			return false;
		}
		
		playerCoins = temp;
		PlayerPrefs.SetInt(str[1], temp);
		
		if (coinNumberEvent != null && !coinGemEff)
		{
			coinNumberEvent();
		}

		return true;
	}
	
	public static int GetCoins()
	{
		return playerCoins;
	}
#endregion

#region Free Lottery Count

	public static void SetFreeLotteryCount(int value)
	{
		freeLotteryCount = value;
		PlayerPrefs.SetInt(str[9], value);
	}

	/// <summary>
	/// Any positive saved count means a free lottery is available.
	/// </summary>
	public static bool IsFreeLottery()
	{
		return freeLotteryCount > 0;
	}

#endregion

#region Small Game Section

	public static int GetSgameCoin()
	{
		return smallGameCoinCount;
	}

	/// <summary>
	/// Treats val as the new small-game total and passes the difference to SetCoins, so going from
	/// 30 to 50 adds 20 coins. The total is stored even when SetCoins refuses a negative balance.
	/// The change event is skipped when the total becomes 0.
	/// </summary>
	public static void SetSgameCoin(int val)
	{
		SetCoins(val-smallGameCoinCount);
		smallGameCoinCount = val;
		if (smallGameCoinCount != 0 && sGameCoinChangeEvent != null)
		{
			sGameCoinChangeEvent();
		}
	}

	public static void ResetSGameRemains()
	{
		// Adding 3 to each slot always ends at the cap of 3, whatever the previous value.
		for (int id = 0; id < 3; id++)
			SetSgameRemains(id, 3);
	}

	/// <summary>
	/// val is a delta: the result is clamped to 0..3 and saved under the game's name plus sGameStr.
	/// </summary>
	public static void SetSgameRemains(int index, int val)
	{
		sGameRemains[index] += val;
		if (sGameRemains[index] <= 0)
		{
			sGameRemains[index] = 0;
		}
		else if (sGameRemains[index] >= 3)
		{
			sGameRemains[index] = 3;
		}
		PlayerPrefs.SetInt(smallGameArr[index] + sGameStr, sGameRemains[index]);
	}

	public static int GetSgameRemains(int index)
	{
		// Reads the saved copy rather than sGameRemains, returning 0 if nothing was saved.
		return PlayerPrefs.GetInt(smallGameArr[index] + sGameStr, 0);
	}
#endregion

#region Gameplay Shopping Time Percentage
	public static void SetTimeShopping()
	{
		// Once set to 1 it stays, since nothing here clears it. The field initializer is -1, but
		// the constructor replaces it with the saved value or 0.
		buyTimeShopping = 1;
		PlayerPrefs.SetInt(str[34], buyTimeShopping);
	}

	public static bool GetTimeShopping()
	{
		return buyTimeShopping > 0;
	}
#endregion

#endregion

	/// <summary>
	/// Static events outlive scenes, so subscribers from destroyed objects stay attached until
	/// nulled here; dragDropItem is cleared too. scoreEvent, comboEvent, lotteryCountEvent,
	/// combinCountEvent, buyPowerEvent and lifeGuideEvent are not touched and keep their handlers.
	/// </summary>
	public static void ClearDelegate()
	{
		energyNumberEvent = null;
		coinNumberEvent = null;
		luckyNumberEvent = null;
		gemsNumberEvent = null;
		levelRewardPlayerLevelEvent = null;
		adFreeEvent = null;
		playerLevelEvent = null;
		resetEnvirEvent = null;
		playerLevelChangeEvent = null;
		lifeEvent = null;
		dragDropItem = null;
		
		gainBossEvent = null;
		payUltimateEvent = null;
		levelUnlockedEvent = null;
		bossDressEvent = null;
		carHitEvent = null;
		tornadoEvent = null;
		meteoriteEvent = null;
		coverEvent = null;
		endlessModeEvent = null;
		dailyLandEvent = null;
		sGameCoinChangeEvent = null;
		sGameHitEvent = null;
		misStarEvent = null;
		multiScrEvent = null;
		fshTaskEvent = null;
		killEvent = null;
	}
}
