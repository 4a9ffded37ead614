/*
 * Collects this object's children, in order, as path points in Awake. GetNextPos returns the point
 * after a given index and stores that point's index in the static current.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 过场动画，玩家跑到下一个场景的路径点位置的控制
/// </summary>
public class PlayerRunPosManage : MonoBehaviour
{
    public static int current = 0;

    private List<Transform> posList;
    private Transform myTrans;

    void Awake()
    {
        myTrans = transform;
        posList = new List<Transform>();
        //把路径坐标加入列表中
        for (int i = 0; i < myTrans.childCount; i++)
        {
            posList.Add(myTrans.GetChild(i));
        }
    }

    /// <summary>
    /// 得到下个路径点的对象
    /// </summary>
    /// <param name="currentIndex">当前的索引值</param>
    /// <returns></returns>
    public Transform GetNextPos(int currentIndex)
    {
        int next = 0;
        // The index wraps: with 3 points, 0 gives 1, 1 gives 2, and 2 or −1 gives 0. With no
        // children, posList[0] throws ArgumentOutOfRangeException.
        if (currentIndex >= posList.Count - 1 || currentIndex < 0)
        {
            currentIndex = 0;
            next = currentIndex;
        }
        else
        {
            next = currentIndex + 1;
        }
        current = next;
        return posList[next];
    }
}
