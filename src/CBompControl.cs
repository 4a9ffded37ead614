/*
 * Handles a placed bomb touching the player or an object tagged collision. It plays the hit sound,
 * sends an attack message, optionally plays the shared particle effect and pushes nearby objects.
 * It then removes the bomb from the weapon list and subtracts its damage from life before
 * announcing the life change. The static instance points at the most recently awakened bomb and is
 * registered for clearing on scene switch. OnDisable counts disables, so WeaponNBombState gets its
 * ready signal only from the second disable on.
 */
using UnityEngine;
////底座炸弹状态
////底座炸弹控制
public class CBompControl : MonoBehaviour, IClearInterface
{
    private Vector3 randomForce;
    private Transform myTransform;
    public static CBompControl instance;
    private float damage;

    private PublicWeaponData weaponData;
    private PublicSenceData senceData;
    private int forceForRandom = 500;
    public Renderer render;

    //此值等于2的原因是，1是因为自身消失需要关闭自身，另一个是target的子集，当target消失时自动会执行各子集的Awake，Start函数，使子集再次开启，所以同样要被关闭
    private int shouldStopFlag = 2;

    public AudioClip clip;

    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () 
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        senceData = Camera.main.GetComponent<PublicSenceData>();
        SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
        myTransform = transform;
	}   

    ////实现IClearInterface接口
    public void ClearStaticReference()
    {
        instance = null;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("collision"))
        {
            SoundManage.Instance.PlaySingle(clip, false);

            DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0.0, null);

            if ((int)GlobalInf.CurrentQuality >= 200)
            {//只有中等画质才开启粒子
                weaponData.BombParticleInstance.transform.position = myTransform.position;
                weaponData.BombParticleInstance.Play();
            }

            // Dynamic objects get force strength 10 and the scene root 1, so loose objects are
            // thrown much harder than the main structure.
            PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.dynamicObject, myTransform.position, 10);
            PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.root, myTransform.position, 1);
            HelpStand.instance.StandHandle(1f, null);

            weaponData.RemoveWeaponList(myTransform);

            GetDamage();
            GameVar.ChangeLife(-damage);
            DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0.0, null);
        }
    }

    void GetDamage()
    {
        // Damage is read fresh on every hit from the NBomb entry, not from a value stored on this
        // bomb.
        damage = PublicWeaponData.GetWeaponDamage(PublicWeaponData.WeaponID.NBomb_id); //伤害值
    }

    void OnDisable()
    {
        shouldStopFlag--;
        if (shouldStopFlag > 0) { return; }//避免多次实例化，没什么意义

        // Resetting to 1 rather than 2 makes every later disable signal too: 2→1 returns, 1→0
        // signals and resets to 1, and the next 1→0 signals again.
        shouldStopFlag = 1;
        WeaponNBombState<Weapon>.nextIsReady = true;
    }
}
