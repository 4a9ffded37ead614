/*
 * Tracks inventory counts for 33 props, mapping config keys 1001 to 1033 onto array slots 0 to 32.
 * Counts are read from PlayerPrefs on first use and cached in memory. Each successful change is
 * saved under the prop's name and announced through combinUIShowEvent.
 */
using UnityEngine;

public class PropVar
{
    // 配置表偏移值
    const int switchNum = 1001;

    // 道具总数
    const int PROP_NUM = 33;

    // 道具内存值，代替PlayerPrefs操作
    static int[] propNum;

    // 合成道具UI显示代理
    public delegate void CombinUIShowHandler();
    public static event CombinUIShowHandler combinUIShowEvent;

    static PropVar()
    {
        propNum = new int[PROP_NUM];
        for (int i = 0; i < propNum.Length; i++)
        {
            // -1 marks a slot not yet loaded; GetPropNum replaces it with the saved count, or 0 if
            // none is saved.
            propNum[i] = -1;
        }
    }

    // 获取道具名
    public static string GetPropName(int id)
    {
        string s = ReadConfigTable.PropInfoDict[id].name;
        return s;
    }

    // 获取道具图片名
    public static string GetPropSpriteName(int id)
    {
        Debug.Log("==== " + id);
        string s = ReadConfigTable.PropInfoDict[id].img;
        return s;
    }

    /// <summary>
    /// 给道具增加数量
    /// </summary>
    /// <param name="key">配置表键</param>
    /// <param name="num">数量</param>
    /// <returns>成功与否</returns>
    public static bool SetPropNum(int key, int num)
    {
        int id = key - switchNum;
        // num is a delta added to the current count; a result below zero is rejected with nothing
        // changed, so holding 2 and passing -3 returns false and the count stays 2.
        int curNum = GetPropNum(key) + num;
        if (curNum < 0)
        {
            return false;
        }
        propNum[id] = curNum;
        PlayerPrefs.SetInt(ReadConfigTable.PropInfoDict[key].name, curNum);
        if (combinUIShowEvent != null)
        {
            combinUIShowEvent();
        }
        return true;
    }

    /// <summary>
    /// 获取道具数目
    /// </summary>
    /// <returns></returns>
    public static int GetPropNum(int key)
    {
        int id = key - switchNum;
        if (propNum[id] == -1)
            propNum[id] = PlayerPrefs.GetInt(ReadConfigTable.PropInfoDict[key].name, 0);
        return propNum[id];
    }
}
