/*
 * Keeps the static weapon catalogue plus the unlock and level state of each weapon. The static
 * constructor builds the list of 75 weapon ids and eight category lists. It then loads each
 * weapon's unlock flag from PlayerPrefs, keyed by the weapon's name in ReadConfigTable, so the
 * config table must be loaded before WeaponVar is first used. Config ids start at 2001 and map to
 * array index id - 2001. Purchase, combination, lottery and level paths all set the cached flag
 * and save a positive value under the weapon's name, and all except the level path raise
 * weaponUnlockEvent. Levels are kept only in PlayerPrefs, under the name plus a suffix.
 */
using UnityEngine;

public class WeaponVar
{
    // 武器总数
    public const int WEAPON_COUNT = 75;

    private const int WEAPON_DEFAULT_LEVEL = 1;

    /// <summary>
    /// Each entry appears in exactly one of the eight category arrays below; otherWeaponID also
    /// holds Null_weapon, which is not in this list.
    /// </summary>
    public static PublicWeaponData.WeaponID[] weaponIDArr;

    public static PublicWeaponData.WeaponID[] gunID;

    //近战
    //剑，   斧头，  开山刀，砧板，    大砍刀，    斧子，       火焰刀      ，极光剑,  电锯,   骷髅刀
    public static PublicWeaponData.WeaponID[] coldWeaponID;

    // 投掷
    // 火箭筒,    破片手雷,   空瓶子,         炮仗,         一次性口杯,       啤酒瓶,   保龄球,       手雷,         烧瓶,     烂蛋
    public static PublicWeaponData.WeaponID[] throwWeaponID;

    // 炸弹类
    // C4炸弹, 钉刺地雷,  定时炸弹
    public static PublicWeaponData.WeaponID[] handledWeaponID;

    // 飞行类
    // 飞刀,   水果扦,     图钉,   铅笔,       仙人掌刺,   小炸弹飞镖,    不旋转飞刀，锋利的筷子
    public static PublicWeaponData.WeaponID[] flyWeaponID;

    // 弓类
    // 弓,  墙,  炮弹
    public static PublicWeaponData.WeaponID[] bowTypeWeaponID;

    // 大范围杀伤武器
    // 其他，陷阱墙，NBomb, 自动机械, 飞碟,     轰炸机,   电锯机器,  龙卷风,  觉醒，    远程雷击，  陨石还击，  陨石雨，  地刺陷阱
    public static PublicWeaponData.WeaponID[] otherWeaponID;

    // 钝器
    // 锤  大棒子  铁刺     棒子    高尔夫   网球拍子   战锤   战神   拳击   篱笆墙   屠龙锤    贱武器      武士刀
    public static PublicWeaponData.WeaponID[] bluntWeaponID;

    /// <summary>
    /// Starts as Commond; change it through ChangeOperateMode so ModeChangeEnt subscribers are
    /// notified.
    /// </summary>
    public static WeaponOperateMode operateMode;

    public delegate void ModeChangeDel();
    public static event ModeChangeDel ModeChangeEnt;

    // 武器升级的附加键值	
    private static string weaponLevelStr;

    // 存储是否解锁信息
    public static int[] weaponUnlocked;

    // 武器unlock代理事件
    public delegate void WeaponUnlockHandler();
    public static event WeaponUnlockHandler weaponUnlockEvent;

    public static System.Collections.Generic.Dictionary<int, PublicWeaponData.WeaponID> idToWeaponID;

    // 配置表偏移值
    public const int switchNum = 2001;

    static WeaponVar()
    {
        // 注意顺序
        weaponIDArr = new PublicWeaponData.WeaponID[] {

        PublicWeaponData.WeaponID.Bow_ID,
        PublicWeaponData.WeaponID.BattleHammer_ID,
        PublicWeaponData.WeaponID.Hammer_ID,
        PublicWeaponData.WeaponID.Liannu_ID,
        PublicWeaponData.WeaponID.Slingshot_ID,
        PublicWeaponData.WeaponID.RoninFork_ID,
        PublicWeaponData.WeaponID.SamuraiSword_ID,
        PublicWeaponData.WeaponID.Chopper_ID,
        PublicWeaponData.WeaponID.GreatSword_ID,
        PublicWeaponData.WeaponID.Spike_ID,
        PublicWeaponData.WeaponID.BoxingGloves_ID,
        PublicWeaponData.WeaponID.FlyCutter_ID,
        PublicWeaponData.WeaponID.Chainsaw_ID,
        PublicWeaponData.WeaponID.KitchenCutter_ID,
        PublicWeaponData.WeaponID.BattleAxe_ID,
        PublicWeaponData.WeaponID.Stick_ID,
        PublicWeaponData.WeaponID.Fence_ID,
        PublicWeaponData.WeaponID.BombDart_ID,
        PublicWeaponData.WeaponID.Bottle_ID,
        PublicWeaponData.WeaponID.CoffeeCup_ID,
        PublicWeaponData.WeaponID.Pin_ID,
        PublicWeaponData.WeaponID.Egg_ID,
        PublicWeaponData.WeaponID.Sauce_ID,
        PublicWeaponData.WeaponID.Extinguisher_ID,
        PublicWeaponData.WeaponID.FruitStick_ID,
        PublicWeaponData.WeaponID.NailGun_ID,
        PublicWeaponData.WeaponID.Torch_ID,
        PublicWeaponData.WeaponID.GolfClub_ID,
        PublicWeaponData.WeaponID.Racket_ID,
        PublicWeaponData.WeaponID.Pencil_ID,
        PublicWeaponData.WeaponID.Bowling_ID,
        PublicWeaponData.WeaponID.WaterSpear_ID,
        PublicWeaponData.WeaponID.FireBottle_id,
        PublicWeaponData.WeaponID.C4BombsReal_id,
        PublicWeaponData.WeaponID.FireGun_id,
        PublicWeaponData.WeaponID.Grenade_id,
        PublicWeaponData.WeaponID.SecondGrenade_ID,
        PublicWeaponData.WeaponID.Rocket_Bomb_id,
        PublicWeaponData.WeaponID.LaserGun_id,
        PublicWeaponData.WeaponID.LandMine_id,
        PublicWeaponData.WeaponID.NBomb_id,
        PublicWeaponData.WeaponID.FireCracker_ID,
        PublicWeaponData.WeaponID.AK_id,
        PublicWeaponData.WeaponID.GreenGun_id,
        PublicWeaponData.WeaponID.TrapWall_id,
        PublicWeaponData.WeaponID.BlackGun_id,
        PublicWeaponData.WeaponID.HandGun_id,
        PublicWeaponData.WeaponID.GreenBlackGun_id,
        PublicWeaponData.WeaponID.Sniper_id,
        PublicWeaponData.WeaponID.FireRocket_id,
        PublicWeaponData.WeaponID.UFO_ID,
        PublicWeaponData.WeaponID.Flask_ID,
        PublicWeaponData.WeaponID.AircraftBombed_ID,
        PublicWeaponData.WeaponID.ForceAwakening_ID,
        PublicWeaponData.WeaponID.AuroraSword_ID,
        PublicWeaponData.WeaponID.AutoShootRobot_ID,
        PublicWeaponData.WeaponID.FixedChainsaw_ID,
        PublicWeaponData.WeaponID.Thundercloud_ID,
        PublicWeaponData.WeaponID.Aerolite_ID,
        PublicWeaponData.WeaponID.Prick_ID,
        PublicWeaponData.WeaponID.Tornado_ID,
        PublicWeaponData.WeaponID.StoneShower_ID,
        PublicWeaponData.WeaponID.TimeBomb_id,
        PublicWeaponData.WeaponID.Bulldog_id,
        PublicWeaponData.WeaponID.FireRocketGun_id,
        PublicWeaponData.WeaponID.WarHammer_ID,
        PublicWeaponData.WeaponID.BlackSteelDagger_ID,
        PublicWeaponData.WeaponID.Sword_id,
        PublicWeaponData.WeaponID.FifthWeaponID,
        PublicWeaponData.WeaponID.Axe_ID,
        PublicWeaponData.WeaponID.Maul_ID,
        PublicWeaponData.WeaponID.Board_ID,
        PublicWeaponData.WeaponID.VintageGuns_ID,
        PublicWeaponData.WeaponID.SecFlyCutter_ID,//二代飞刀
        PublicWeaponData.WeaponID.TrapGround_ID,
        };

        gunID = new PublicWeaponData.WeaponID[] {
            PublicWeaponData.WeaponID.Sniper_id,
            PublicWeaponData.WeaponID.LaserGun_id,
            PublicWeaponData.WeaponID.Rocket_Bomb_id,
            PublicWeaponData.WeaponID.FireRocketGun_id,
            PublicWeaponData.WeaponID.FireGun_id,
            PublicWeaponData.WeaponID.Bulldog_id,
            PublicWeaponData.WeaponID.HandGun_id,
            PublicWeaponData.WeaponID.GreenGun_id,
            PublicWeaponData.WeaponID.GreenBlackGun_id,
            PublicWeaponData.WeaponID.BlackGun_id,
            PublicWeaponData.WeaponID.AK_id,
            PublicWeaponData.WeaponID.Extinguisher_ID,
            PublicWeaponData.WeaponID.NailGun_ID,
            PublicWeaponData.WeaponID.Sauce_ID,
            PublicWeaponData.WeaponID.VintageGuns_ID
        };

        coldWeaponID = new PublicWeaponData.WeaponID[] {
            PublicWeaponData.WeaponID.Sword_id ,
            PublicWeaponData.WeaponID.Axe_ID ,
            PublicWeaponData.WeaponID.KitchenCutter_ID ,
            PublicWeaponData.WeaponID.Board_ID ,
            PublicWeaponData.WeaponID.GreatSword_ID ,
            PublicWeaponData.WeaponID.BattleAxe_ID ,
            PublicWeaponData.WeaponID.Torch_ID ,
            PublicWeaponData.WeaponID.AuroraSword_ID ,
            PublicWeaponData.WeaponID.Chainsaw_ID ,
            PublicWeaponData.WeaponID.BlackSteelDagger_ID 
        };

        throwWeaponID = new PublicWeaponData.WeaponID[] {
            PublicWeaponData.WeaponID.FireRocket_id,
            PublicWeaponData.WeaponID.Grenade_id,
            PublicWeaponData.WeaponID.FireBottle_id,
            PublicWeaponData.WeaponID.FireCracker_ID,
            PublicWeaponData.WeaponID.CoffeeCup_ID,
            PublicWeaponData.WeaponID.Bottle_ID,
            PublicWeaponData.WeaponID.Bowling_ID,
            PublicWeaponData.WeaponID.SecondGrenade_ID,
            PublicWeaponData.WeaponID.Flask_ID,
            PublicWeaponData.WeaponID.Egg_ID
        };

        handledWeaponID = new PublicWeaponData.WeaponID[] {
            PublicWeaponData.WeaponID.LandMine_id,
            PublicWeaponData.WeaponID.C4BombsReal_id,
            PublicWeaponData.WeaponID.TimeBomb_id,
        };

        flyWeaponID = new PublicWeaponData.WeaponID[] {
            PublicWeaponData.WeaponID.FlyCutter_ID,
            PublicWeaponData.WeaponID.FruitStick_ID,
            PublicWeaponData.WeaponID.Pin_ID,
            PublicWeaponData.WeaponID.Pencil_ID,
            PublicWeaponData.WeaponID.Prick_ID,
            PublicWeaponData.WeaponID.BombDart_ID,
            PublicWeaponData.WeaponID.SecFlyCutter_ID,//二代飞刀
            PublicWeaponData.WeaponID.RoninFork_ID
        };

        bowTypeWeaponID = new PublicWeaponData.WeaponID[] {
            PublicWeaponData.WeaponID.Bow_ID,
            PublicWeaponData.WeaponID.WaterSpear_ID,
            PublicWeaponData.WeaponID.Liannu_ID,
            PublicWeaponData.WeaponID.Slingshot_ID
        };

        otherWeaponID = new PublicWeaponData.WeaponID[] {
            PublicWeaponData.WeaponID.Null_weapon,
            PublicWeaponData.WeaponID.TrapWall_id,
            PublicWeaponData.WeaponID.NBomb_id,
            PublicWeaponData.WeaponID.AutoShootRobot_ID,
             PublicWeaponData.WeaponID.UFO_ID ,
            PublicWeaponData.WeaponID.AircraftBombed_ID,
            PublicWeaponData.WeaponID.FixedChainsaw_ID ,
            PublicWeaponData.WeaponID.Tornado_ID ,
            PublicWeaponData.WeaponID.ForceAwakening_ID ,
            PublicWeaponData.WeaponID.Thundercloud_ID,
            PublicWeaponData.WeaponID.Aerolite_ID ,
            PublicWeaponData.WeaponID.StoneShower_ID ,
            PublicWeaponData.WeaponID.TrapGround_ID,
        };

        bluntWeaponID = new PublicWeaponData.WeaponID[] {
            PublicWeaponData.WeaponID.Maul_ID,
            PublicWeaponData.WeaponID.Hammer_ID,
            PublicWeaponData.WeaponID.Spike_ID,
            PublicWeaponData.WeaponID.Stick_ID,
            PublicWeaponData.WeaponID.GolfClub_ID,
            PublicWeaponData.WeaponID.Racket_ID,
            PublicWeaponData.WeaponID.WarHammer_ID,
            PublicWeaponData.WeaponID.BattleHammer_ID,
            PublicWeaponData.WeaponID.BoxingGloves_ID,
            PublicWeaponData.WeaponID.Fence_ID,
            PublicWeaponData.WeaponID.Chopper_ID,
            PublicWeaponData.WeaponID.FifthWeaponID,
            PublicWeaponData.WeaponID.SamuraiSword_ID
        };

        operateMode = WeaponOperateMode.Commond;

        // Appended to a weapon's name to form its level key, so the unlock flag and the level live
        // under separate PlayerPrefs keys.
        weaponLevelStr = "level";

        // Indexed by id - 2001. A slot is -1 when no flag is saved, 0 once WeaponIsUnlock found
        // none, or the saved flag, which is 1 or the config id depending on the path.
        // WeaponIsUnlock and UnLockWeapon treat any value above 0 as unlocked.
        weaponUnlocked = new int[WEAPON_COUNT];

        idToWeaponID = new System.Collections.Generic.Dictionary<int, PublicWeaponData.WeaponID>();

        for (int i = 0; i < WEAPON_COUNT; i++)
        {
            int key = switchNum + i;
            string name = ReadConfigTable.WeaponInfoDict[key].name;
            // A missing key yields -1, which WeaponIsUnlock resolves later.
            weaponUnlocked[i] = PlayerPrefs.GetInt(name, -1);
        }
    }

    public static void ChangeOperateMode(WeaponOperateMode mode)
    {
        operateMode = mode;
        // The null check lets the mode change even with no subscribers, for example after
        // ClearDelegate.
        if (ModeChangeEnt != null)
        {
            ModeChangeEnt();
        }
    }

    /// <summary>
    /// 设置武器已解锁
    /// </summary>
    /// <param name="id">配置表ID</param>
    public static void SetUnlockWeapon(int id)
    {
        string name = ReadConfigTable.WeaponInfoDict[id].name;
        int key = id - switchNum;
        weaponUnlocked[key] = 1;
        // For example, id 2010 gives index 9 and logs event 1110.
        Platform.FlurryLogEvent(GlobalVar.FLURRY_BUY_WEAPON + key);
        PlayerPrefs.SetInt(name, 1);
        if (weaponUnlockEvent != null)
        {
            weaponUnlockEvent();
        }
    }

    /// <summary>
    /// Does the same bookkeeping as SetUnlockWeapon, but logs no analytics event and raises no
    /// weaponUnlockEvent, so listeners are not told.
    /// </summary>
    public static void SetLevelUnlockWeapon(int id)
    {
        string name = ReadConfigTable.WeaponInfoDict[id].name;
        int key = id - switchNum;
        weaponUnlocked[key] = 1;
        PlayerPrefs.SetInt(name, 1);
    }

    public static int GetLevelUnlockWeapon(int id)
    {
        // Returns the raw cached value rather than a bool, so callers may see -1, 0, 1 or a config
        // id; unlike WeaponIsUnlock, it never falls back to PlayerPrefs.
        int value = weaponUnlocked[id - switchNum];
        return value;
    }

    public static string GetWeaponName(int id)
    {
        return ReadConfigTable.WeaponInfoDict[id].name;
    }

    public static string GetWeaponSpriteName(int id)
    {
        return ReadConfigTable.WeaponInfoDict[id].img;
    }

    public static void SetWeaponLevel(int id, int level)
    {
        // Writes the level directly under the name-plus-suffix key, with no price or currency
        // check.
        string key = ReadConfigTable.WeaponInfoDict[id].name + weaponLevelStr;
        PlayerPrefs.SetInt(key, level);
    }

    /// <summary>
    /// 用金币升级武器等级
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool UpgradeWeaponLevel(int id)
    {
        string key = ReadConfigTable.WeaponInfoDict[id].name + weaponLevelStr;
        // A weapon with no saved level counts as level 1.
        int level = PlayerPrefs.GetInt(key, 1);
        int need = 0;
        // Going from level 1 costs priceLv2 and from level 2 costs priceLv3; with 300 coins and a
        // priceLv2 of 250, the check passes and GameVar.SetCoins receives -250.
        if (level == 1)
        {
            need = ReadConfigTable.WeaponInfoDict[id].priceLv2;
        }
        else if (level == 2)
        {
            need = ReadConfigTable.WeaponInfoDict[id].priceLv3;
        }

        // Coins are checked before anything changes, so a failed upgrade leaves both coins and
        // level untouched.
        if (GameVar.GetCoins() < need)
        {
            return false;
        }
        GameVar.SetCoins(-need);

        PlayerPrefs.SetInt(key, level + 1);
        return true;
    }

    public static int GetWeaponLevel(int id)
    {
        string key = ReadConfigTable.WeaponInfoDict[id].name + weaponLevelStr;
        return PlayerPrefs.GetInt(key, 1);
    }

    public static bool WeaponIsUnlock(int id)
    {
        int key = id - switchNum;
        // Resolves a -1 slot from PlayerPrefs with default 0 and caches the result, so later calls
        // skip storage.
        if (weaponUnlocked[key] == -1)
            weaponUnlocked[key] = PlayerPrefs.GetInt(ReadConfigTable.WeaponInfoDict[id].name, 0);

        return weaponUnlocked[key] > 0;
    }

    /// <summary>
    /// 合成解锁武器
    /// </summary>
    /// <param name="id"></param>
    public static void UnLockWeaponByCombin(int id)
    {
        int key = id - switchNum;
        // The recipe is looked up by the weapon's own config id.
        CombinInfo info = ReadConfigTable.CombinInfoDict[id];
        int p1ID = info.item1ID;
        int p2ID = info.item2ID;
        int p3ID = info.item3ID;

        int n1 = info.item1Num;
        int n2 = info.item2Num;
        int n3 = info.item3Num;

        // Each SetPropNum call subtracts the required amount from that prop and, when it succeeds,
        // raises combinUIShowEvent.
        PropVar.SetPropNum(p1ID, -n1);
        PropVar.SetPropNum(p2ID, -n2);
        PropVar.SetPropNum(p3ID, -n3);

        weaponUnlocked[key] = 1;
        // Saves the config id rather than 1; any positive value reads as unlocked. The analytics
        // id below is FLURRY_COMBIN_WEAPON plus the index.
        PlayerPrefs.SetInt(ReadConfigTable.WeaponInfoDict[id].name, id);
        weaponUnlockEvent();

        Platform.FlurryLogEvent(GlobalVar.FLURRY_COMBIN_WEAPON + key);
    }

    public static void UnlockWeaponByLottery(int id)
    {
        int key = id - switchNum;
        weaponUnlocked[key] = 1;
        // No analytics event is logged on this path, unlike purchase and combination.
        PlayerPrefs.SetInt(ReadConfigTable.WeaponInfoDict[id].name, id);

        // notifize unlock
        weaponUnlockEvent();
    }

    /// <summary>
    /// 解锁武器，检查是否已经解锁，减少商店开销
    /// 返回ID表示解锁成功
    /// -1 表示失败
    /// </summary>
    /// <param name="id">武器ID，编号从2001开始</param>
    /// <returns></returns>
    public static int UnLockWeapon(int id)
    {
        int key = id - switchNum;
        // A cached positive flag returns at once, before any price lookup or currency check.
        if (weaponUnlocked[key] > 0)
        {
            return id;
        }
        int flagUnlock;
        // A flag saved earlier but not yet cached is adopted without charging, and the saved value
        // itself is returned.
        if ((flagUnlock = PlayerPrefs.GetInt(ReadConfigTable.WeaponInfoDict[id].name, -1)) > 0)
        {
            weaponUnlocked[key] = 1;
            return flagUnlock;
        }

        int coins = ReadConfigTable.WeaponInfoDict[id].price;
        int gems = ReadConfigTable.WeaponInfoDict[id].gem;
        // The prices pick the currency: a gem price of 0 means coins, otherwise a coin price of 0
        // means gems, and a weapon with both prices nonzero yields -1 here. For example, price 500
        // with gem 0 calls CoinsBuy(index, 500).
        if (gems == 0)
        {
            return CoinsBuy(key, coins);
        }
        else if (coins == 0)
        {
            return GemsBuy(key, gems);
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// 用coins购买武器
    /// </summary>
    /// <param name="id">武器索引</param>
    /// <param name="price"></param>
    private static int CoinsBuy(int id, int price)
    {
        // The id parameter is the zero-based index passed by UnLockWeapon; it is turned back into
        // a config id below, so index 4 becomes 2005 before the name lookup and the return.
        int curCoins = GameVar.GetCoins();
        if (curCoins < price)
        {
            return -1;                                               // 金币不够
        }
        // Currency is taken and the unlock recorded only after the balance check passes.
        GameVar.SetCoins(-price);
        weaponUnlocked[id] = 1;

        id += switchNum;
        PlayerPrefs.SetInt(ReadConfigTable.WeaponInfoDict[id].name, id);


        weaponUnlockEvent();
        return id;
    }

    private static int GemsBuy(int id, int gems)
    {
        // Works like CoinsBuy against the gem balance; id is again an index, converted back to a
        // config id below.
        int curGems = GameVar.GetGems();
        if (curGems < gems)
        {
            return -1;                                               // 宝石不够
        }
        GameVar.SetGems(-gems);
        weaponUnlocked[id] = 1;

        id += switchNum;
        PlayerPrefs.SetInt(ReadConfigTable.WeaponInfoDict[id].name, id);


        weaponUnlockEvent();
        return id;
    }

    /// <summary>
    /// 清空所有委托，禁止其他界面回调
    /// 仅在返回主菜单时调用
    /// </summary>
    public static void ClearDelegate()
    {
        // Setting the events to null drops every subscriber at once; ChangeOperateMode and
        // SetUnlockWeapon check for null, so they keep working afterwards.
        ModeChangeEnt = null;
        weaponUnlockEvent = null;
    }
}
