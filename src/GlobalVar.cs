/*
 * Holds game-wide constants and a small set of player timestamps and counters that are saved in
 * Unity PlayerPrefs. The static constructor runs on the first access to the class. If no install
 * time is saved, it treats the launch as the first one and writes the install and login times, the
 * prize value, the free lottery count and the small-game play counts. On every launch it then
 * loads the small-game counts, parses the install time and caches the land values. Times are
 * stored as colon-separated strings and parsed back into DateTime when read, while the setters
 * update the static field and PlayerPrefs together.
 */
using UnityEngine;
using System;
using System.IO.Compression;
public class GlobalVar
{
    // 配置表行数
    public const int COMBIN_INFO_COUNT = 17;
    /// <summary>
    /// WEAPON_INFO_COUNT and PROP_INFO_COUNT hold the same values as WeaponVar.WEAPON_COUNT and
    /// PropVar.PROP_NUM, but each is declared separately, so a change to a table size has to be
    /// made in both places.
    /// </summary>
    public const int WEAPON_INFO_COUNT = 75;
    public const int PROP_INFO_COUNT = 33;
    public const int COIN_INFO_COUNT = 18;
    public const int LOTTERY_INFO_COUNT = 42;
    public const int LEVEL_REWARD_COUNT = 40;
    public const int PLAYER_LEVEL_COUNT = 90;
    public const int GAME_LEVEL_COUNT = 100;
    public const int SMALL_GAME_INFO_COUNT = 46;
    public const int ACHV_INFO_COUNT = 18;
    public const int TASK_INFO_COUNT = 75;
    public const int MULTI_INFO_COUNT = 19;
    public const int PAY_PROP_INFO_COUNT = 7;


    //For Flurry Log 
    public const int FLURRY_TUTORIAL = 0;	//Change to free, yes/no
    public const int FLURRY_UNLOCK_FUNC = 100; // name: Shop/GameLevels/Endless
    public const int FLURRY_BACK = 200; // name: GWClose/Play/Win/Fails/Mutil
    public const int FLURRY_ENTER_LEVEL = 300;
    public const int FLURRY_RETRY_LEVEL = 400;
    public const int FLURRY_FIRST_WIN_LEVEL = 500;
    public const int FLURRY_FIRST_ENTER_LEVEL = 600;
    public const int FLURRY_WIN_LEVEL = 700;
    public const int FLURRY_LOSE_LEVEL = 800;
    public const int FLURRY_NEXT_BUTTON = 900; // nams: Retry/Next/GW
    public const int FLURRY_ENTER_ENDLESS = 1000;
    /// <summary>
    /// WeaponVar adds a weapon's zero-based table index to this base and to FLURRY_COMBIN_WEAPON,
    /// so config id 2003 (index 2) logs event 1103 on purchase and 1203 on combination.
    /// </summary>
    public const int FLURRY_BUY_WEAPON = 1101;
    public const int FLURRY_COMBIN_WEAPON = 1201;
    public const int FLURRY_BUY_PROP = 1301;
    public const int FLURRY_COINS_GEMS = 1401; //side name: Ad|Com|Gem|LowGem|Lottery
    public const int FLURRY_PAY_PROP = 1501;
    public const int FLURRY_PLAYER_CLOTH = 1600;
    public const int FLURRY_FUN_CLICK = 1700;
    public const int FLURRY_FIN_TASK = 1801;
    public const int FLURRY_DAILY_LOTTERY = 1900;
    public const int FLURRY_SGAME_COUNT = 2000;
    public const int FLURRY_LEVEL_REWARD = 2100;
    public const int FLURRY_ACHV = 2201;
    public const int FLURRY_TIME_SHOP = 2300;
    public const int FLURRY_MAIN_PAGE = 2400;

    public const int FLURRY_ENDLESS_TIME = 2500; // -- >=15?1:==10?2:5

    // game vars
    public static int tutorial_count = 0;


    public static DateTime installDateTime;
    public static int installDays;

    public const string InstallTimeStr = "Install_Time";

    public const string InstallDaysStr = "Install_Days";

    public const string previousLogInStr = "previousLogIn";
    public const string previousPrizeStr = "previousPrize";

    public const string landCountStr = "LandCount";
    public const string landRewardStr = "LandReward";

    public static DateTime previousLoginTime;
    /// <summary>
    /// Holds -1 while not yet loaded; GetPreviousPrize fills it from PlayerPrefs on its first call
    /// after the static constructor.
    /// </summary>
    public static int previousPrize;

    public static int landCount;
    public static int landReward;

    /// <summary>
    /// Runs once, before the first use of any GlobalVar member; because it calls into GameVar,
    /// GameVar's smallGameArr, sGameRemains and sGameStr must already be usable at that point.
    /// </summary>
    static GlobalVar()
    {
        // firstly get install time 
        if (PlayerPrefs.GetString(InstallTimeStr).Equals(String.Empty))
        {
            // PlayerPrefs.GetString returns an empty string for a missing key, so reaching this
            // block means no install time was saved yet and first-launch defaults are written.
            DateTime now = DateTime.Now;
            // Fields are written without zero padding; for example, 9 hours and 5 minutes are
            // stored as 9:5 in the hour and minute slots, which GetInstallTime parses back with
            // Int32.Parse.
            String timeStr = now.Year + ":" + now.Month + ":" + now.Day + ":" 
                + now.Hour + ":" + now.Minute + ":" + now.Second;

            PlayerPrefs.SetString(InstallTimeStr, timeStr);

            PlayerPrefs.SetString(previousLogInStr, timeStr);

            PlayerPrefs.SetInt(previousPrizeStr, 1);

            // initialize the free lottery count to 1
            GameVar.SetFreeLotteryCount(1);

            // initialize small game remains 

            for(int i = 0; i < GameVar.smallGameArr.Length; i++)
            {
                // Every small game starts with 3 remaining plays, saved under its smallGameArr
                // entry followed by sGameStr.
                int sGameTmp = 3;
                string key = GameVar.smallGameArr[i] + GameVar.sGameStr;
                PlayerPrefs.SetInt(key, sGameTmp);
            }

            SetPreviousLogInTime();
        }

        // read the saved small game remains
        for (int i = 0; i < GameVar.sGameRemains.Length; i++)
        {
            // The loop bound comes from sGameRemains but the keys come from smallGameArr, so
            // smallGameArr needs at least as many entries; a game with no saved count reads as 0.
            GameVar.sGameRemains[i] = PlayerPrefs.GetInt(GameVar.smallGameArr[i] + GameVar.sGameStr, 0);
        }

        // Fills installDateTime here because GetTimeSinceInstall subtracts that field without
        // parsing anything itself.
        GetInstallTime();

        // initialize the previous prize
        previousPrize = -1;

        // Land count and reward are read once; their setters write both the field and PlayerPrefs,
        // so the getters never touch storage.
        landCount = PlayerPrefs.GetInt(landCountStr, 0);
        landReward = PlayerPrefs.GetInt(landRewardStr, 0);
    }

    public static int GetLandCount() { return landCount; }
    public static void SetLandCount(int count)
    {
        landCount = count;
        PlayerPrefs.SetInt(landCountStr, count);
    }
    public static int GetLandReward() { return landReward; }
    public static void SetLandReward(int count)
    {
        landReward = count;
        PlayerPrefs.SetInt(landRewardStr, count);
    }

    public static DateTime GetInstallTime()
    {
        String strTime = PlayerPrefs.GetString(InstallTimeStr);
        if (!strTime.Equals(String.Empty))
        {
            // first operate the String to get a DateTime value
            // It's the fomat yyyy:M(M):d(d):h(h):m(m):s(s)
            char[] separators = { ':', '\r', '\n' };
            // Splitting on carriage return and newline as well, with empty entries removed, stops
            // stray line breaks from producing extra or empty fields.
            string[] values = strTime.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            // use index to movie forward the pointer
            int index = 0;
            // Fields are read in the order year, month, day, hour, minute, second; fewer than six
            // parts throws IndexOutOfRangeException, and a non-numeric part throws
            // FormatException.
            int year = Int32.Parse(values[index++]);
            int month = Int32.Parse(values[index++]);
            int day = Int32.Parse(values[index++]);
            int hour = Int32.Parse(values[index++]);
            int minute = Int32.Parse(values[index++]);
            int second = Int32.Parse(values[index++]);
            installDateTime = new DateTime(year, month, day, hour, minute, second);
        }
        // With nothing saved, the field comes back unchanged, which is default(DateTime) unless an
        // earlier call parsed a value.
        return installDateTime;
    }

    public static TimeSpan GetTimeSinceInstall()
    {
        // Both sides are local time; the span turns negative if the clock is set back before the
        // saved install time.
        return DateTime.Now - installDateTime;
    }

    /// <summary>
    /// Sets the late log in time, do this when entering the main scene
    /// </summary>
    public static void SetPreviousLogInTime()
    {
        DateTime now = DateTime.Now;
        // Uses the same unpadded colon format as the install time so GetPreviousLogInTime can
        // parse it the same way.
        string timeStr = now.Year + ":" + now.Month + ":" + now.Day + ":"
            + now.Hour + ":" + now.Minute + ":" + now.Second;
        PlayerPrefs.SetString(previousLogInStr, timeStr);
    }

    public static DateTime GetPreviousLogInTime()
    {
        String strTime = PlayerPrefs.GetString(previousLogInStr);
        if (!strTime.Equals(String.Empty))
        {
            // first operate the String to get a DateTime value
            // It's the fomat yyyy:M(M):d(d):h(h):m(m):s(s)
            char[] separators = { ':', '\r', '\n' };
            string[] values = strTime.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            // use index to movie forward the pointer
            int index = 0;
            int year = Int32.Parse(values[index++]);
            int month = Int32.Parse(values[index++]);
            int day = Int32.Parse(values[index++]);
            int hour = Int32.Parse(values[index++]);
            int minute = Int32.Parse(values[index++]);
            // The last field is read without advancing index since nothing follows it.
            int second = Int32.Parse(values[index]);
            previousLoginTime = new DateTime(year, month, day, hour, minute, second);
        }
        return previousLoginTime;
    }

    public static int GetPreviousPrize()
    {
        // Only the -1 sentinel triggers a read; a missing key gives PlayerPrefs' default of 0,
        // which is then cached.
        if(previousPrize == -1)
        {
            previousPrize = PlayerPrefs.GetInt(previousPrizeStr);
        }
        return previousPrize;
    }

    public static void SetPreviousPrize(int value)
    {
        previousPrize = value;
        PlayerPrefs.SetInt(previousPrizeStr, value);
    }

}
