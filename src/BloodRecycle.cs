/*
 * Returns a finished blood particle effect for reuse: each time the object is enabled it looks up
 * the scene data on the main camera and starts a timed coroutine that hands the effect back.
 */
using UnityEngine;
using System.Collections;

public class BloodRecycle : MonoBehaviour {
    public ParticleSystem bloodEffects;
    private PublicSenceData senceData;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnEnable()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        StartCoroutine(RecycleBloodEffects());
    }
    IEnumerator RecycleBloodEffects()
    {
        // Waits one full particle duration so the effect plays through before its parent object is
        // stored.
        yield return new WaitForSeconds(bloodEffects.duration);
        senceData.gushBloodEffects.StoreBloodEffects(bloodEffects.transform.parent.gameObject);
    }
}
