/*
 * Schedules meteor strikes from a static timer. Past seven seconds it shows the warning circle
 * once at a random spot near the player root, and past ten it activates the meteorite once.
 * MeteoriteControl clears the timer and both flags when the meteor ends, which starts the next
 * cycle. While the player is in the wind, the timer is held at zero.
 */
using UnityEngine;

public class MeteoriteManage : MonoBehaviour
{

    [SerializeField]
    private GameObject meteorite;
    [SerializeField]
    private GameObject circle;
    private PublicSenceData sceneData;
    public static float timer;
	
	private float posx;
	private float posz;
	private float resx;
	private float resz;

	private float gapTime = 10f;
	private float left = -1f;
	private float right = 1f;
	private float forward = 1.5f;
	private float back = -5f;
	private float maxx =18f;
	private float minx = -18f;
	private float maxz =11.5f;
	private float minz = -4f;

    public static bool circleFirst = true;
    public static bool meteorFirst = true;
	private float resy = 0.07f;
	void Start () 
    {
        sceneData = Camera.main.GetComponent<PublicSenceData>();
	}
	
	
	void Update () 
    {
		timer += Time.deltaTime;
		if(timer > gapTime-3f)//timer大于7时显示一次圆圈
		{
			if(GameVar.playerInWind)
			{
				timer=0;
				return ;
			}
            if (circleFirst)
            {
                circleFirst = false;
                InitialMeterite();
                circle.transform.position = new Vector3(resx, resy, resz);
				circle.SetActive(true);
            }
		}
		if (timer > gapTime)//timer大于10时显示陨石
		{
			if(GameVar.playerInWind)
			{
				timer=0;
				return ;
			}
            if (meteorFirst)
            {
                meteorFirst = false;
                meteorite.SetActive(true);
            }
		}
    }
    private void InitialMeterite()
    {
		float lrnum = UnityEngine.Random.Range(left,right);
		float fbnum = UnityEngine.Random.Range(back,forward);

		// Offsets are -1 to 1 on x and -5 to 1.5 on z, then clamped to the arena; for example,
		// root x 17.5 plus 0.8 gives 18.3, which is clamped to 18.
		resx = sceneData.root.position.x+lrnum;
		resx = resx < maxx ? resx : maxx;
		resx = resx < minx ? minx : resx;
		resz = sceneData.root.position.z+fbnum;
		resz = resz < maxz ? resz : maxz;
		resz = resz < minz ? minz : resz;
    }
}
