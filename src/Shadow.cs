/*
 * Keeps a shadow object under the scene root by raycasting straight down from the root each frame
 * and moving to the hit point, then fades the shadow's material alpha as the root rises. Start
 * hides it below Medium quality and reads the root from the main camera's PublicSenceData, so
 * Update relies on Start having run first.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{

    private Transform myTrans;

    private Transform rootTrans;

    private PublicSenceData senceData;

    void Awake()
    {
        myTrans = transform;
    }

    // Use this for initialization
    void Start()
    {
        if (GlobalInf.CurrentQuality < Quality.Medium)
        {
            myTrans.gameObject.SetActiveRecursively(false);
        }

        senceData = Camera.main.GetComponent<PublicSenceData>();
        rootTrans = senceData.root;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateShadowPos();
    }

    private void UpdateShadowPos()
    {
        RaycastHit hit;
        if (Application.loadedLevel == 5)
        {
            // In scene 5, once the root is past z = 5.5, only layer 20 is tested and a hit returns
            // early; otherwise control falls through to the layer 11 test below.
            if (rootTrans.position.z > 5.5f && Physics.Raycast(rootTrans.position, Vector3.down, out hit, 100.0f, 1 << 20))
            {
                myTrans.position = hit.point;
                //设置透明度
                float playerPosY = senceData.root.position.y;
                // Alpha falls linearly with height: y = 1 gives 0.9 and y = 4 gives 0, and results
                // outside 0 to 1 are passed on as they are.
                float filter = -0.3f * playerPosY + 1.2f;
                renderer.material.color = new Color(1, 1, 1, filter);
                return;
            }

        }
        // With no layer 11 hit within 100 units, the shadow keeps its last position and color.
        if (Physics.Raycast(rootTrans.position, Vector3.down, out hit, 100.0f, 1 << 11))
        {
            myTrans.position = hit.point;
            //设置透明度
            float playerPosY = senceData.root.position.y;
            float filter = -0.3f*playerPosY + 1.2f;
            renderer.material.color = new Color(1, 1, 1, filter);
        }
    }
   
}
