/*
 * Holds fixed per-level tables for the level-select scene as parallel arrays exposed through
 * read-only properties. They cover score, time-limit, coin and experience values stored as text,
 * three goal descriptions, and a scene number. The singleton is built eagerly; after
 * ClearStaticReference, Instance stays null until something assigns it through the setter.
 */
using UnityEngine;

/// <summary>
/// 选关场景：关卡级别数据管理类。
/// </summary>
/// 包括星级，分数，限时，三种目标，高胜利，死亡数；
/// 胜利星级，失败星级，全部分数值，胜利目标数，高胜利目标；
/// 1、2、3对应描述。
public class LevelDataManage : IClearInterface {
    private static LevelDataManage instance = new LevelDataManage();
    /// <summary>
    /// Every table in this class has 18 entries, so one index reads one level's row across all of
    /// them.
    /// </summary>
    private string[] scores = { "1000", "1001", "1002",
        "1003", "1004", "1005", "10006",
        "1007", "10008", "1009" ,"1010"
        , "1011", "1012", "1013",
       "1014", "1015", "1016", "1017" };//first stage;  then is for each level;
    private string[] times = { "90", "90", "90",
                                "90", "90", "90", "90",
                                "90", "90" ,"90"
                               , "90", "90", "90",
                               "90", "90", "90", "90", "90"};//per component time;<--各部分关卡限时
    private string[] coins = { "10000", "10010", "10020",
                                "10030", "10040", "10050", "10060",
                                "10070", "10080" ,"10090"
                               , "10100", "10110", "10120",
                               "10130", "10140", "10150", "10160", "10170" };
    private string[] exps = { "1", "10", "20",
                                "30", "40", "50", "60",
                                "70", "80" ,"90"
                               , "100", "110", "120",
                               "130", "140", "150", "160", "170" };
    private string[] describesTop = { "beat him", "kick him", "hit him",
                                      "beat him", "kick him", "hit him",
                                      "beat him", "kick him", "hit him",
                                      "beat him", "kick him", "hit him"
                                      , "beat him", "kick him", "hit him",
                                       "beat him", "kick him", "hit him" };

    private string[] describesMiddle = { "beat him", "kick him", "hit him",
                                          "beat him", "kick him", "hit him",
                                          "beat him", "kick him", "hit him",
                                          "beat him", "kick him", "hit him"
                                          , "beat him", "kick him", "hit him",
                                          "beat him", "kick him", "hit him" };

    private string[] describesBottom = { "beat him", "kick him", "hit him",
                                         "beat him", "kick him", "hit him",
                                         "beat him", "kick him", "hit him",
                                         "beat him", "kick him", "hit him"
                                         , "beat him", "kick him", "hit him", "beat him", "kick him", "hit him" };
    /// <summary>
    /// Scene numbers repeat the cycle 2, 3, 4 across the 18 entries.
    /// </summary>
    private int[] senceNum = { 2, 3, 4, 2, 3, 4, 2, 3,
                               4, 2, 3, 4, 2, 3, 4, 2, 3, 4 };

    public static LevelDataManage Instance {
        get {
            return instance;
        } 
        set {
            instance = value;
        }
    }

    public void ClearStaticReference() {
        instance = null;
    }

    /// <summary>
    /// The getters return the arrays themselves, not copies, so a caller writing an element changes
    /// it for every later reader.
    /// </summary>
    public string[] Scores {
        get { return scores; }
    }

    public string[] Times {
        get { return times; }
    }

    public string[] Coins {
        get { return coins; }
    }

    public string[] Exps {
        get { return exps; }
    }

    public string[] DescribesTop {
        get { return describesTop; }
    }

    public string[] DescribesMiddle {
        get { return describesMiddle; }
    }

    public string[] DescribesBottom {
        get { return describesBottom; }
    }

    public int[] SenceNum {
        get { return senceNum; }
    }
}
