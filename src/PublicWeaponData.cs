/*
 * Maps each WeaponID to a numeric config ID, hands out one cached instance per weapon and recycles
 * weapons, trap walls and other pooled objects between rounds. Start builds the shared static ID
 * map once and creates weaponPool, so GetWeapon, GetAllGun and Recycle need Start to have run.
 * Weapons in use are tracked through RegisterWeapon and deactivated in bulk by RecycleWeaponList,
 * but their instances stay in weaponPool for reuse. The static damage and frequency lookups read
 * the level-specific columns of the weapon config table.
 */
using UnityEngine;
using System.Collections.Generic ;

public class PublicWeaponData : MonoBehaviour {
	
	const int WEAPON_POOL_MAX = 8;//武器盒 [修正目前武器最大值为8件]
	const int WEAPONIDBASE = 2001 ;//武器ID基础技术
	public Transform trapWallPrefab;//梦幻护罩
	public Transform timeBombPrefab;//定时炸弹
	public Transform landMinePrefab;//地雷
	public Transform shootParticlePrefab;
	/// <summary>
	/// Created in Awake only at quality 200 or above; otherwise ShootParticleInstance returns null.
	/// </summary>
	private Transform shootParticleInstance;
	public Transform ShootParticleInstance{
		get{return shootParticleInstance;}
	}	
	
	private ObjectPool<ObjectPoolTrapWallItem> trapWallPool;
	public ObjectPool<ObjectPoolTrapWallItem> TrapWallPool{
		get{return trapWallPool;}
		set{trapWallPool = value;}//<1> changeTime:2012/08/21
	}
	/// <summary>
	/// Trap walls currently placed; Recycle returns each one to trapWallPool and empties this list.
	/// </summary>
	List<Transform> transferList;
	public List<Transform> TransferList{
		get{return transferList;}
		set{transferList = value;}//<1> changeTime:2012/08/21
	}
	
	public Transform stabPrefab;
	
	/// <summary>
	/// Enum order is not the numeric ID; the order of WeaponVar.weaponIDArr decides the mapping in
	/// Start.
	/// </summary>
	public enum WeaponID{//2012-05-24各武器id
		Null_weapon,
		AK_id,
		TrapWall_id,
		Sword_id,
		NBomb_id,
		FireRocket_id,
		BlackGun_id,
		GreenBlackGun_id,
		GreenGun_id,
		HandGun_id,
		Bulldog_id,
		FireGun_id,
		FireRocketGun_id,
		Rocket_Bomb_id,
		LaserGun_id,
		Sniper_id,
		FireBottle_id,
		Grenade_id,
		TimeBomb_id,
		LandMine_id,
		C4BombsReal_id,
		FlyCutter_ID  ,//满天星1号武器 飞镖
		Spike_ID      ,//满天星2号武器 钉子棒
		Maul_ID       ,//满天星3号武器 大棒槌
		Hammer_ID     ,//满天星3号武器 棒锤
		Axe_ID        ,//满天星4号武器 斧头
		FifthWeaponID ,//满天星5号武器 无叫声
		Stick_ID   	  ,//满天星6号武器 棍子
		KitchenCutter_ID ,//满天星7号武器 冰&厨房
		Board_ID      ,//满天星8号武器 木板
		RoninFork_ID  ,//满天星9号武器 浪人之叉
		Extinguisher_ID , //满天星10号武器 灭火器
		NailGun_ID      , //满天星11号武器 钉枪
		GolfClub_ID     ,//大卖场1 高尔夫球杆
		Racket_ID       ,//大卖场2 球拍
		Fence_ID        ,//大卖场3 球网
		GreatSword_ID   ,//大卖场4 大剑
		BattleAxe_ID    ,//大卖场5 战斧
		WarHammer_ID    ,//大卖场6 战锤
		BattleHammer_ID ,//大卖场7 战棍
		FireCracker_ID  ,//大卖场8 炮竹
		CoffeeCup_ID    ,//大卖场9 咖啡杯
		Bottle_ID       ,//大卖场10 酒瓶
		Bowling_ID      ,//大卖场11 手榴弹
		SecondGrenade_ID,//大卖场12 烟雾弹
		YellowCandle_ID ,//大卖场13 黄蜡烛
		Flask_ID        ,//大卖场14 烧瓶
		Egg_ID          ,//大卖场15 鸡蛋
		FruitStick_ID   ,//大卖场16 棍子
		Pin_ID          ,//大卖场17 图钉
		Pencil_ID       ,//大卖场18 铅笔
		Prick_ID        ,//大卖场19 刺针
		BombDart_ID     ,//大卖场20 炸弹飞镖
		SecFlyCutter_ID ,//大卖场21 二号飞刀
		Arrow_ID 		,
		Bow_ID,
		WaterSpear_ID,
		Liannu_ID,
		Slingshot_ID,
		SamuraiSword_ID,
		Chopper_ID ,
		BoxingGloves_ID ,
		Chainsaw_ID ,   //电锯
		Sauce_ID,       //醉酒模式
		Haystack_ID,    //草堆
		Torch_ID,       //火炬
		StunGun_ID,     //电击枪
		Cactus_ID,
		AK74U_ID,
		UFO_ID,         //ufo
		AircraftBombed_ID,//机炸
		ForceAwakening_ID, //原力觉醒
		AuroraSword_ID,    //极光之剑
		AutoShootRobot_ID, //两个自动射击的Robot
		FixedChainsaw_ID,  //固定电锯
		NeedleBox_ID,      //针头盒
		
		Thundercloud_ID,     //雷云
		Aerolite_ID,           //陨石
		Fireworks_ID,     //烟花
		Tornado_ID,          //龙卷
		StoneShower_ID,          //陨石雨
		
		BlackSteelDagger_ID,//玄铁短剑
		VintageGuns_ID,     //三大古武器之 枪炮世界
		
		MeteorHammer_ID,   //流星锤
		
		TrapGround_ID, //地刺
		CrossArrow_ID, //强弩
		
		SlingshotRocket, //弹弓火箭
	}
		
	//*******************当前武器 局部变量
	public WeaponID selectWeapon;
	
	private GameObject bombParticlePrefab;
	private ParticleSystem bombParticleInstance;
	public ParticleSystem BombParticleInstance{
		get{
		    // Created on first read. Unity's null check also treats a destroyed instance as
		    // missing, so a new one is made, and setting null forces a fresh instance on the next
		    // read.
		    if(bombParticleInstance==null){
				bombParticlePrefab = Resources.Load("WFX_ExplosiveSmokeGround" ,typeof(GameObject)) as GameObject;		 			
				GameObject tempObj = Instantiate(bombParticlePrefab) as GameObject;
				bombParticleInstance = tempObj.GetComponent<ParticleSystem>();
			}
			return bombParticleInstance;
		}
		set{bombParticleInstance = value;}
	}
	
	List<Transform> weaponList;	
	
	PublicSenceData senceData;	
	int initialNum = 4;//初始化对象池中对象数
	
	public Transform arrowPrefab;
	
	public GameObject shotEffectPre;
	
	public GameObject thunderPre;
    public GameObject aerolitePre;
	
	GameObject gasPre; //烟雾
	GameObject gasIns; //烟雾特效ins

	/// <summary>
	/// One instance per numeric weapon ID, created on first request and kept for the component's
	/// lifetime.
	/// </summary>
	Dictionary<int,GameObject>	weaponPool;

	//************局部变量需要考虑
	int weaponCount;

	//武器ID
	public static Dictionary<PublicWeaponData.WeaponID,int> weaponIDToID;
	
	public TrapPool trapPool;//2012/06/13 recycle
	
	//数组配置：指定枪械数组
	PublicWeaponData.WeaponID	[] allGunArr = new PublicWeaponData.WeaponID[]{
		PublicWeaponData.WeaponID.AK_id,
		PublicWeaponData.WeaponID.BlackGun_id,
		PublicWeaponData.WeaponID.GreenBlackGun_id,
		PublicWeaponData.WeaponID.GreenGun_id,
		PublicWeaponData.WeaponID.HandGun_id,
		PublicWeaponData.WeaponID.Bulldog_id,
		PublicWeaponData.WeaponID.VintageGuns_ID,
		PublicWeaponData.WeaponID.LaserGun_id,
		PublicWeaponData.WeaponID.Sniper_id
	};
	
	void Awake(){
		
		//故事模式装载
		if((int)GlobalInf.CurrentQuality >= 200)
		{
			shootParticleInstance = Instantiate(shootParticlePrefab) as Transform;
			NGUITools.SetActive(shootParticleInstance.gameObject,false);
		}
		weaponList = new List<Transform>();		
		trapWallPool = new ObjectPool<ObjectPoolTrapWallItem>(initialNum);//<1> changeTime:2012/08/20 //墙体加载
		transferList = new List<Transform>(initialNum);//<2> changeTime:2012/08/21
		
		selectWeapon = WeaponID.Null_weapon;
	}
	
	void Start () {
		if(weaponIDToID == null)
		{
			weaponIDToID = new Dictionary<PublicWeaponData.WeaponID, int>();
			// Each weapon's numeric ID is 2001 plus its index in WeaponVar.weaponIDArr, so index 0
			// maps to 2001 and index 5 to 2006. A repeated entry makes Add throw.
			for(int idindex = 0; idindex < WeaponVar.weaponIDArr.Length ; idindex++)
			{
				weaponIDToID.Add(WeaponVar.weaponIDArr[idindex],idindex + WEAPONIDBASE );
			}
		}
		
		weaponPool = new Dictionary<int ,GameObject>();		

		// Recycle uses this reference for its blood effects, so it must be set first.
		senceData = (Camera.main.GetComponent(typeof(PublicSenceData)) as PublicSenceData);
		
		trapPool = new TrapPool();
		//<1> changeTime:2012/10/09 //预先加载
		thunderPre = Resources.Load("WeaponPrefab/Thunder",typeof(GameObject)) as GameObject;
        aerolitePre = Resources.Load("WeaponPrefab/T_yunshi", typeof(GameObject)) as GameObject;
	}
	
	public Transform GetWeapon(){
		// A WeaponID absent from WeaponVar.weaponIDArr throws KeyNotFoundException here.
		int id = weaponIDToID[selectWeapon];
		return GetWeapon(id);
	}
	
	Transform GetWeapon(int id)
	{
		GameObject weapon = null;
		// A cached instance is switched off here and back on at the end, so its enabling effects
		// play again. Every caller asking for the same ID gets that same object.
		if(weaponPool.ContainsKey(id)){
			weapon = weaponPool[id];
			NGUITools.SetActive(weapon,false);
		}else{
			GameObject weaponPre = LoadWeaponPrefab(id);
			weapon = Instantiate(weaponPre) as GameObject;
			NGUITools.SetActive(weapon,false);//当无缓冲池时,保障效果可见性《主要针对于主武器》
			weaponPool.Add(id,weapon);
		}
		NGUITools.SetActive(weapon,true);//开启装备动效
		return weapon.transform;
	}
	//※按枪支顺序代入序列!!!
	public List<Transform> GetAllGun()
	{
		// Capacity 11 is only an initial size; the list holds one entry per allGunArr element.
		List<Transform> allGun_List = new List<Transform>(11);
		for(int num = 0; num < allGunArr.Length;num++)
		{
			int id = weaponIDToID[allGunArr[num]];
			allGun_List.Add(GetWeapon(id));
		}
		return allGun_List;
	}   
	
	public void RecycleWeapon(Transform weapon){
		// Only deactivates; the object stays in weaponPool, and the next GetWeapon for its ID
		// reuses it.
		weapon.gameObject.SetActiveRecursively(false);
	}
    public void RegisterWeapon(Transform weapon)
    {
        weaponList.Add(weapon);

    }
	/// <summary>
	/// Deactivates every registered weapon, then forgets them all; a weapon registered twice is
	/// simply deactivated twice.
	/// </summary>
	public void RecycleWeaponList(){
		for(int i=0;i<weaponList.Count;i++){
			RecycleWeapon(weaponList[i]);
		}
		weaponList.Clear();
	}
    public void RemoveWeaponList(Transform myWeapon)
    {
        // A weapon that was never registered is left untouched.
        if (weaponList.Contains(myWeapon))
        {
        	RecycleWeapon(myWeapon);
            weaponList.Remove(myWeapon);
        }
	}
	
	public void Recycle()
	{
        // Each placed wall is reset through its TrapWallControl, hidden and wrapped back into
        // trapWallPool. The list is cleared only after the loop, so the indices stay valid while
        // it runs.
        for (int i = 0; i < transferList.Count;i++ )
        {
            transferList[i].GetComponent<TrapWallControl>().Recycle();
            NGUITools.SetActive(transferList[i].gameObject,false);
            trapWallPool.Store(new ObjectPoolTrapWallItem(transferList[i]));
        }
        transferList.Clear();
		
        // Time bombs, land mines, thrown weapons and blood effects are then recycled through their
        // own managers.
        WeaponTimeBombState<Weapon>.Instance().Recycle();
        WeaponLandMineState<Weapon>.Instance().Recycle();

        ThrowWeaponCreateState<Weapon>.Instance().MyThrowWeaponPool.Recycle();
		
		//[动态血痕效果
		senceData.gushBloodEffects.Recycle();
	}
	
	public static GameObject LoadWeaponPrefab(int id)
	{
		GameObject 	weaponPre = null;
		
		// The prefab name comes from the config table, and an ID missing there throws. A missing
		// resource path returns null, which GetWeapon then passes to Instantiate.
		string filePath = ReadConfigTable.WeaponInfoDict[id].prefab;	
		
		string loadPath = "WeaponPrefab/" + filePath;
		weaponPre = Resources.Load(loadPath,typeof(GameObject)) as GameObject;//加载预制体
		
		return weaponPre;
	}
	
	//[获取武器当前等级对应的伤害值]
	public static float GetWeaponDamage(WeaponID enumID)
	{
		float returnDamage = 0f;
		int curID = weaponIDToID[enumID] ;
		int level = WeaponVar.GetWeaponLevel(curID);
		
		// The level picks the column: level 3 returns attackLv3, and any level outside 1 to 4
		// returns 0.
		switch (level)  {//伤害
			case 1:
				returnDamage = ReadConfigTable.WeaponInfoDict[curID].attackLv1;
				break;
			case 2:
				returnDamage = ReadConfigTable.WeaponInfoDict[curID].attackLv2;
				break;
			case 3:
				returnDamage = ReadConfigTable.WeaponInfoDict[curID].attackLv3;
				break;
			case 4:
				returnDamage = ReadConfigTable.WeaponInfoDict[curID].attackLv4;
				break;
		}
		return returnDamage;	
	}
	
	//[获取武器当前等级对应的发生频率值
	public static float GetWeaponFre(WeaponID enumID)
	{
		float returnFre = 0f;
		int curID = weaponIDToID[enumID] ;
		int level = WeaponVar.GetWeaponLevel(curID);
		
		// Same scheme for frequency: level 2 returns frequenceLv2, and a level outside 1 to 4
		// gives 0.
		switch (level) {//频率
			case 1:
				returnFre = ReadConfigTable.WeaponInfoDict[curID].frequenceLv1;
				break;
			case 2:
				returnFre = ReadConfigTable.WeaponInfoDict[curID].frequenceLv2;
				break;
			case 3:
				returnFre = ReadConfigTable.WeaponInfoDict[curID].frequenceLv3;
				break;
			case 4:
				returnFre = ReadConfigTable.WeaponInfoDict[curID].frequenceLv4;
				break;
		}
		return returnFre;		
	}
	
	public GameObject GetGas(){
		// The smoke effect is made on the first call and the same instance is returned afterwards.
		if(gasIns == null){
			gasPre = Resources.Load("yan_lv" ,typeof(GameObject)) as GameObject;		 			
			gasIns = Instantiate(gasPre) as GameObject;

		}
		return gasIns;
	}
}
