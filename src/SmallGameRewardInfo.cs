/*
 * Holds one reward record as plain fields: an id, a type, a start and end level, and a reward
 * count.
 */
using UnityEngine;

public struct SmallGameRewardInfo
{
    public int id;
    public int type;
    public int rewardStartLevel;
    public int rewardEndLevel;
    public int rewardNum;
}
