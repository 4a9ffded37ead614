/*
 * Keeps a hidden water particle instance on higher quality settings and shows it at the hydrant
 * when its joint breaks.
 */
using UnityEngine;

public class FireHydran : MonoBehaviour
{
    private Transform m_tranfrom;
    private FixedJoint m_fixedJoint;

    private GameObject waterParticle;
	private GameObject waterParIns;

    void Awake()
    {
        if ((int)GlobalInf.CurrentQuality > 100)
        {
            m_tranfrom = transform;
            m_fixedJoint = m_tranfrom.GetComponent<FixedJoint>();

            string path = "EffectPrefab/penshui";
            waterParticle = (GameObject)Resources.Load(path, typeof(GameObject));
            waterParIns = Instantiate(waterParticle) as GameObject;
            NGUITools.SetActive(waterParIns,false);
        }

    }

    void OnJointBreak(float breakForce)
    {
        // The same quality test as Awake guards this, because below it the instance and transform
        // are never set. Play(true) also starts child systems.
        if ((int)GlobalInf.CurrentQuality > 100)
        {
            NGUITools.SetActive(waterParIns,true);
            waterParIns.transform.position = m_tranfrom.position;
            waterParIns.GetComponent<ParticleSystem>().Play(true);
        }
    }
}
