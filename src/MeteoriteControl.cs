/*
 * Drives one falling meteorite. Each frame it flies toward the warning circle that MeteoriteManage
 * placed. When it reaches the ground or touches the player, it plays the shared bomb particle,
 * hides itself and the circle, and clears MeteoriteManage's static timer and flags so the next
 * cycle can start. Unity runs OnEnable before Start, so on the first enable OnEnable fetches the
 * scene data itself.
 */
using UnityEngine;

public class MeteoriteControl : MonoBehaviour
{
    [SerializeField]
    private GameObject circle;
    private Vector3 target;
    private Transform myTransform;
    private PublicSenceData senceData;
    private PublicWeaponData weaponData;
    private Vector3 dir;
	private Transform myCamera;
	/// <summary>
	/// Start height and z used by OnEnable; x follows the player root.
	/// </summary>
	private float high = 23.32592f;
	private float back=-11.33f;
	private float randomx = 0;
	private int count = 0;

	void Start () 
    {
		if( senceData == null)
		{
			senceData=Camera.main.GetComponent<PublicSenceData>();
		}
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
	    target = senceData.root.position;
	    myTransform = this.transform;
		myCamera = Camera.main.transform;
	}
	
	
	void Update () 
    {
        if (GameVar.UniqueSkillMode)
        {
            return;
        }
        // The direction is recomputed every frame, so the meteor at 20 units per second homes on
        // the circle even if the circle moves.
        dir = circle.transform.position-myTransform.transform.position;
	    dir.Normalize();
        myTransform.position += dir*Time.deltaTime*20;
        if (myTransform.position.y <= 0.1f)
        {
           weaponData.BombParticleInstance.transform.position = myTransform.position;
           weaponData.BombParticleInstance.Play();
			// The meteor keeps moving after landing, so count grows by one on each frame spent at
			// or below 0.1; the fifth such frame ends the fall.
			count++;
			if(count>=5) //计数5次后重置
			{
				Camera.main.transform.parent = null;

				NGUITools.SetActive(circle,false);
				MeteoriteManage.circleFirst = true;
				MeteoriteManage.timer = 0;
				MeteoriteManage.meteorFirst = true;
				NGUITools.SetActive(myTransform.gameObject, false);
			}
			else
			{
				// Until then the camera is parented to the animated rig, so the played animation
				// moves the view.
				Camera.main.transform.parent = senceData.cameraAnimation.transform;
				senceData.cameraAnimation.Play();
			}
        }
	}

    void OnEnable()
    {
        if (myTransform == null)
        {
            myTransform = transform;
        }
        dir = circle.transform.position-myTransform.transform.position;
        dir.Normalize();
        if (senceData == null)
        {
            senceData = Camera.main.GetComponent<PublicSenceData>();
        }
        count = 0;
        // The integer overload excludes the upper bound, so randomx is -1 or 0.
        randomx = UnityEngine.Random.Range(-1, 1);
        myTransform.position = new Vector3(randomx + senceData.root.position.x, high, back);
    }
	void OnTriggerEnter(Collider other)
	{
		string tag=other.transform.tag;
        if (tag.Equals("Player") || tag.Equals("collision")||tag.Equals("PlayerExtra"))
        {
			NewCameraShake.shakeCamera();
            DispatchMessage.Instance().MessageDispatch(1,0,Message.Stand_To_InAttack,0,null);
            PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.root, myTransform.position, 0.2f);
            HelpStand.instance.StandHandle(1f, null, 0);
            weaponData.BombParticleInstance.transform.position = myTransform.position;
            weaponData.BombParticleInstance.Play();
            NGUITools.SetActive(circle,false);
            MeteoriteManage.circleFirst = true;
            MeteoriteManage.timer = 0;
            MeteoriteManage.meteorFirst = true;
            NGUITools.SetActive(myTransform.gameObject, false);
        }
		// Counted for every trigger contact, not only the tagged ones.
		GameVar.UpdateMeteoriteCount(1);
    }
}
