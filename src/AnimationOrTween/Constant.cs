using UnityEngine;

public enum Quality
{
	/// <summary>
	/// Values are spaced by 100, so comparisons like "at least Medium" work on the raw integers and
	/// new tiers can sit between existing ones.
	/// </summary>
	Worst	= 0,
	Low		= 100,
	Medium	= 200,
	High	= 300,
}

/// <summary>
/// Handlers are keyed by these members, and any stored or serialized value depends on declaration
/// order, so new messages belong at the end.
/// </summary>
public enum Message
{
    User_Input_Player,
    User_Input_Weapon,
    STAND_TO_DRAG,
    DRAG_TO_STANDUP,
    STANDUP_TO_STAND,
    RUN_FORREST_RUN,
    StartAttack,
    RUN_TO_STAND,
    RUN_TO_DRAG,
    NULL_TO_AK,
    TO_TRAP_WALL,
    TO_NULL_WEAPON,
    STAND_TO_STANDUP,
    Attack_To_StandUp,
    AttackToDrag,
    TO_SWORD,
    LIFE_IS_CHANGE,
    To_NBOMB,
    RECYCLE_ALL_WEAPON,
    To_Fire_Rocket,
    Stand_To_InAttack,
    InAttack_To_Stand,
    To_ThrowWeapon,
    Next_Weapon,
    To_Bomb_State,
    To_TimeBomb_State,
    To_LandMine_State,
    GameEndState,
    FlyCutterState,
    BowArrowState,
    AutoState,
    HandledWeapon,
    BoxingGlove,
    To_FaceHit,
    To_Smooth_Attack,
    WindState,
    ForceAwakeState,
    ThunderState,
    AeroliteState,

    /// <summary>
    /// 退出当前游戏的运行状态
    /// </summary>
    ExitGameRun,

    SmoothAttackToStand,
    /// <summary>
    /// 钝器
    /// </summary>
    BluntState,
}

/// <summary>
/// 解锁条件任务类别
/// </summary>
public enum MissionType : int
{
    /// <summary>
    /// 完成 x 週击杀目标
    /// </summary>
    ComboCount = 1 ,
    /// <summary>
    /// x Ｍission 击杀ｙBoss 必须使用ｚ武器
    /// </summary>
    UseSpeWpKillBoss,
    /// <summary>
    /// x Ｍission 赢得胜利＜y 时限
    /// </summary>
    SpeTimeFinMiss,
    /// <summary>
    /// 使用后视角（前镜头）击杀 x 恶魔数量
    /// </summary>
    ReachSpeScr,
    /// <summary>
    /// 持有 x 把武器＜y 等级
    /// </summary>
    OwnSpeNumWep,
    /// <summary>
    /// 完成 xLevel＜y 次数
    /// </summary>
    FinLevelCount,
    /// <summary>
    /// xLevel＜y ｚ星级
    /// </summary>
    ToSpeLevel,
    /// <summary>
    /// 合成 ｘ把武器＜ｙ 等級
    /// </summary>
    CombinSpeNumWep,
    /// <summary>
    /// x Ｍission 使用 x 物品击杀 y 次
    /// </summary>
    UseSpeWeapon,
    /// <summary>
    /// x Ｍission 保持血量在满时，击杀ｙBoss
    /// </summary>
    DefSpeNumBoss,
    /// <summary>
    /// x Ｍission 场景中，切换后视角（前镜头）
    /// </summary>
    ChgViewAtk,
    /// <summary>
    /// ｘ Ｍission 使用 ｙ 攻击ｚ 次
    /// </summary>
    UseSpiner,
    /// <summary>
    /// ｘ Ｍission 使用 ｙ 攻击ｚ 次
    /// </summary>
    UseBow,

    /// <summary>
    /// 撞击摩托车 N 次
    /// </summary>
    CarHitCount,
    /// <summary>
    /// 滚动圆桶 N 次
    /// </summary>
    TorRollCount,

    /// <summary>
    /// 在BOSS战中穿戴指定套装
    /// </summary>
    BossDress = 17,

}

public enum Notification
{
    DailyBonus = 1,
    HitLogin = 2,
    Energy = 3,
}


public enum TaskState
{
    UNCOMPLETED = 0,
    COMPLETED = 1,
}

/// <summary>
/// Values must match the item ids in the Item table, which is why Coin is 6 and Gem is 0 instead of
/// running in order.
/// </summary>
public enum MoneyType:int//金钱类型，必须与Item表中对应。
{
    Coin = 6,
    Gem = 0,
}

/// <summary>
/// Values follow the build order of the scenes, so adding or moving a scene in the build means
/// renumbering from that point on.
/// </summary>
public enum SCENEID//ChangeScene时快速定位场景。
{
    LoadingScene = 000,
    MainPage = 001,
    SelectLevel = 002,
    Scene01 = 003,
    Scene02 = 004,
    Scene03 = 005,
    Scene04 = 006,
    Scene05 = 007,
}


public struct PropInfo
{
    public int id;
    public string name;
    public int price;
    public string img;
}


public struct PlayerLevelInfo 
{
    public int id;
    public int exp;
    public int reward_type;
    public int reward_number;
    /// <summary>
    /// Kept as an int and not a bool; zero stands for locked, matching the default a new struct
    /// gets.
    /// </summary>
    public int unlock; //unluck==0,bool初始字段默认值为false
}



public struct PayPropInfo
{
    public int id;
    public string name;
    public int price;
}

public struct TaskInfo 
{
    public int id;
    public string name;
    public int number;
    public int type;
    public int star;
    public int skipPrice;
}

public enum WeaponType { Sword = 1, Gun, Glove, Car }

public struct WeaponInfo
{
    public int id;
    public string name;
    public int type;
    public int price;
    public int gem;
    public float attackLv1;
    public float attackLv2;
    public float attackLv3;
    public float frequenceLv1;
    public float frequenceLv2;
    public float frequenceLv3;
    public float rangeLv1;
    public float rangeLv2;
    public float rangeLv3;
    public int priceLv2;
    public int priceLv3;
    public int maxNumber;
    /// <summary>
    /// Flag read as an int; pairs with firstPersonType, whose values line up with
    /// WeaponOperateMode.
    /// </summary>
    public int firstPerson;
    public int firstPersonType;
    public int combin;
    public string prefab;
    public string img;

    public float attackLv4;
    public float frequenceLv4;
    public float rangeLv4;
    /// <summary>
    /// Unlike the other upgrade prices this one is a float, so code reading it must cast before
    /// integer arithmetic.
    /// </summary>
    public float priceLv4;
    public int weaponLevel;
}

public enum WeaponOperateMode
{
	/// <summary>
	/// 指令模式
	/// </summary>
	Commond = 0,
	/// <summary>
	/// 第一人称模式
	/// </summary>
	First_Person = 1
}

public struct MultipleInfo
{
    public int id;
    public int multiLevel;
    public int needStar;
    public int reward;
}


/// <summary>
/// Any stored or serialized value depends on declaration order, so new entries belong at the end.
/// </summary>
public enum UIType
{
    Criti_Attack_Label,
    Combin_Item,//合成表中每一项
    LevelPass,
    LevelCurr,
    LevelUnlock,
    WeaponShopItem,
}

/// <summary>
/// Values are given explicitly so reordering the list keeps them; new screens should take the next
/// free number, not reuse one.
/// </summary>
public enum UIState
{
    SelectLevelUI = 0,
    CombinUI = 1,
    LotteryUI = 2,
    LevelRewardUI = 3,
    MoneyShopUI = 4,
    GameRunUI = 5,
    GameLoseUI = 6,
    GameWinUI = 7,
    GameQuitUI = 8,
    GameTipUI = 9,
    GameMissionUI = 10,
    LevelUpUI = 11,
    DailyBonus = 12,
    AchievementUI = 13,
    WeaponShopUI = 14,
    TimeShopping = 15,
    MainPage = 16,
    GemsPriceUI = 17,
    FullScreenAds = 18,
    LoadingState = 19,
    SettingUI = 20,
    WeaponInfoUI =21,
    TaskUI = 22, //Daily task
    SgameUI = 23,
    EndlessUI = 24,
    WeaponRecommend = 25,
    RateUI = 26,
    FunUnlock = 27,
    LotteryReward = 28,
    CombinReward = 29,
    TaskReward = 30,    //Achievement Daily Task Reward
    SgameAccount = 31,
    Drops = 32,
    DressUI = 33,
    RecovEnergy = 34,
}

namespace AnimationOrTween
{
    public enum Trigger
    {
        /// <summary>
        /// User clicks on the object.
        /// </summary>
        OnClick,
        /// <summary>
        /// User hovers a mouse over the object.
        /// </summary>
        OnHover,
        /// <summary>
        /// User presses on the object.
        /// </summary>
        OnPress,
        /// <summary>
        /// Mouse is hovering over this object.
        /// </summary>
        OnHoverTrue,
        /// <summary>
        /// Mouse is no longer hovering over this object.
        /// </summary>
        OnHoverFalse,
        /// <summary>
        /// The button is being pressed.
        /// </summary>
        OnPressTrue,
        /// <summary>
        /// The button is going from pressed to not pressed state.
        /// </summary>
        OnPressFalse,
        /// <summary>
        /// Triggered by changes to the EventDelegate.isEnabled, NGUITools.SetActive and NGUITools.SetActiveChildren.
        /// </summary>
        OnActivate,
        /// <summary>
        /// True and False split OnActivate by whether the object became active or inactive.
        /// </summary>
        OnActivateTrue,
        OnActivateFalse,
        /// <summary>
        /// User clicks on the object twice. Less than 500 ms between clicks
        /// </summary>
        OnDoubleClick,
        /// <summary>
        /// Generally received when the scroll view or the grid gets scrolled.
        /// </summary>
        OnSelect,
        /// <summary>
        /// True and False split OnSelect by whether the object gained or lost selection.
        /// </summary>
        OnSelectTrue,
        OnSelectFalse,
    }

    /// <summary>
    /// The sign gives the play direction; Toggle is zero so it can flip whichever direction was
    /// last used.
    /// </summary>
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    // This original version was using a bool, but bools don't serialize very well -- you end up with toggles instead of drop-down lists.
    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }
    public enum DisableCondition
    {
        /// <summary>
        /// The sign matches the Direction the tween must finish in before the object is switched
        /// off; zero never disables it.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
