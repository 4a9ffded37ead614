/*
 * Keeps up to 8 blood effect objects in one list used as a recycling queue. GetBloodEffects
 * creates new ones until 8 exist, then takes the one at the front, which was handed out or stored
 * least recently. StoreBloodEffects hides an effect and moves it to the back. Recycle hides every
 * listed effect.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 控制弹片喷血效果的管理者
/// </summary>
public class PersonGushBloodManage : MonoBehaviour
{
    private const int MAX_EFFECTS_NUM = 8;
    public GameObject personGushBloodPrefab;

    private List<GameObject> bloodList;

    void Awake()
    {
        bloodList = new List<GameObject>(MAX_EFFECTS_NUM);
    }
    /// <summary>
    /// 根据当前缓存池内数量获取实例或新建实例
    /// </summary>
    /// <returns>The blood effects.</returns>
    public GameObject GetBloodEffects()
    {
        GameObject blood = null;
        if (bloodList.Count < MAX_EFFECTS_NUM)
            blood = Instantiate(personGushBloodPrefab) as GameObject;
        else
        {
            // Takes the front entry whether or not it is still showing.
            blood = bloodList[0];
            bloodList.RemoveAt(0);
        }

        if (blood != null)
        {
            NGUITools.SetActive(blood.gameObject, true);
            bloodList.Add(blood);
        }
        return blood;
    }
    /// <summary>
    /// 把特效存储到缓存池
    /// </summary>
    /// <param name="effects">Effects.</param>
    public void StoreBloodEffects(GameObject effects)
    {
        NGUITools.SetActive(effects.gameObject, false);
        bloodList.Remove(effects);
        // Remove followed by Add moves the effect to the back. If it was not listed, it is simply
        // appended.
        bloodList.Add(effects);
    }
    /// <summary>
    /// 回收所有能够回收的特效
    /// </summary>
    public void Recycle()
    {
        // Iterates over a copy because StoreBloodEffects reorders bloodList.
        GameObject[] effects = bloodList.ToArray();
        for (int i = 0; i < effects.Length; i++)
        {
            StoreBloodEffects(effects[i]);
        }
    }

    public ParticleSystem GetEffect(GameObject effect)
    {
        ParticleSystem ps = effect.transform.FindChild("shanguang").GetComponent<ParticleSystem>();
        return ps;
    }
}
