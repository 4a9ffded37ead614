/*
 * Flies a sword onto the scene's spine target. Move starts one flight and parents the sword to the
 * target's parent, Update smooth-damps toward the target each frame, and the first trigger with a
 * "collision" or "root" collider plays the hit sound, an optional particle effect and a camera
 * shake.
 */
using UnityEngine;

public class ShotSwordControl : MonoBehaviour
{
    private Transform myTransform;
    private bool move = false;
    private PublicSenceData senceData;

    /// <summary>
    /// Serialized, but Start always replaces it with senceData.spine.
    /// </summary>
    [SerializeField]
    private Transform des;

    public AudioClip shotClip;
    public AudioClip atkClip;

    Vector3 velocity = Vector3.zero;
    bool first = true;//首次发射的判定

    float smoothTime = 0.1f;

    /// <summary>
    /// Never reset here, so each instance plays its hit effects once.
    /// </summary>
    bool isFirst = true;//首次击中判定

    void Start()
    {
        myTransform = transform;

        senceData = Camera.main.GetComponent<PublicSenceData>();
        des = senceData.spine;
    }

    void Update()
    {
        if (move)
        {
            //锁定目标点的z轴坐标 使其暂时改变落点
            Vector3 pos = des.position;
            // This writes to the shared spine transform itself, not to a copy.
            pos.z = senceData.root.position.z;
            des.position = pos;

            // The velocity field carries smoothing state between frames; the sword reaches the
            // target in roughly smoothTime (0.1 s).
            myTransform.position = Vector3.SmoothDamp(myTransform.position, des.position, ref velocity, smoothTime);

            // Vector3 == allows a small tolerance, so movement ends once the sword is close enough
            // to the target.
            if (myTransform.position == des.position)
            {
                move = false;
            }
        }
    }

    public void Move()
    {
        if (!first)
        {
            return;
        }

        first = false;

        move = true;

        // Reset so smoothing from an earlier use does not carry over.
        velocity = Vector3.zero;

        this.myTransform.parent = des.parent;

        SoundManage.Instance.PlaySingle(shotClip);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("collision") ||
            other.CompareTag("root"))
        {
            if (isFirst)
            {
                SoundManage.Instance.PlaySingle(atkClip);

                if (GlobalInf.CurrentQuality >= Quality.Medium)
                {
                    GameObject jamEff = senceData.GetJamEff();

                    jamEff.transform.parent = other.transform;
                    jamEff.transform.localPosition = Vector3.zero;
                    jamEff.GetComponent<ParticleSystem>().Play(true);
                }

                isFirst = false;

                senceData.cameraAnimation.Play("GunShake");

            }
        }
    }
}
