/*
 * Keeps the weapon holder within 4.5 units of the player root along z while operate mode is 0.
 */
using UnityEngine;

public class WeaponPosManage : MonoBehaviour {
    public Transform playerRoot;
    private PublicSenceData senceData;
    [SerializeField]
    private Transform myTransform;
    private Vector3 pos;
    private float maxDis = 4.5f;
	// Use this for initialization
	void Start () {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        playerRoot = senceData.root;

	}
	
	// Update is called once per frame
	void Update () {
        if(WeaponVar.operateMode ==0)
        {
            float deltaZ = playerRoot.position.z-myTransform.position.z;
            deltaZ = deltaZ>0?deltaZ:-deltaZ;
            // Only z follows the root; x and y stay at the position saved in OnEnable, so z 0 with
            // the root at 5 jumps to 5.
            if(deltaZ>maxDis)
            {
                pos.z = playerRoot.position.z;
                myTransform.position = pos;
            }
        }
	}

    void OnEnable()
    {
        pos = myTransform.position;
    }

}
