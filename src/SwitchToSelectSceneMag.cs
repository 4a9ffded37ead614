/*
 * Scene-wide registry that gameplay objects call so their references can be released before
 * returning to scene 0. Awake reads the config tables and creates the lists. The
 * RegisterStaticReference overloads collect clearable objects, weapon, UI and player state
 * machines, rocket pools, and single references to the player, entity manager and dispatcher.
 * LoadingScene recycles weapons in scenes below index 7 and stores the destination under
 * loadLevelNum. It then runs ClearStaticReference and a series of static clears, drops the
 * instance and loads scene 0 asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwitchToSelectSceneMag : MonoBehaviour
{
	private static SwitchToSelectSceneMag instance;
	public static SwitchToSelectSceneMag Instance { get{return instance;} }
	
	//需要清空的变量列表
	private List<IClearInterface> registerList;
	
	private List<State<Weapon>> registerWeaponStateList;
	
	private List<State<UIManage>> uiList;
	
	private List<State<Player>> playerList;
	
	private Player playerReference;
	
	private EntityManager entityReference;
	
	private DispatchMessage mesReference;
	
	private List<RocketPool> rocketPoolReference;
	
	void Awake()
	{
		// Config tables are read here each time this object wakes.
		ReadConfigTable.ReadDataTable();
				
		instance = this;
						
		registerList = new List<IClearInterface>();
		
		registerWeaponStateList = new List<State<Weapon>>();
		
		uiList = new List<State<UIManage>>();
		
		playerList = new List<State<Player>>();
		
		rocketPoolReference = new List<RocketPool>();
	}
	
	private PublicWeaponData weaponData;
	
	void Start()
	{
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		
		instance = this;
	}
	
	void Update() {}
	
	#region 在切换场景的过程中自动清空创建的对象和方法
	
	/// <summary>
	/// 注册一个需要在场景切换过程中释放引用的变量

	/// </summary>
	public void RegisterStaticReference(IClearInterface tmpReference)
	{
		registerList.Add(tmpReference);
	}
	
	/// <summary>
	/// 对所有的武器状态机进行状态变换
	/// </summary>
	public void RegisterStaticReference(State<Weapon> weaponInstance)
	{
		registerWeaponStateList.Add(weaponInstance);
	}
	
	/// <summary>
	/// 对游戏的UI进行切换
	/// </summary>
	public void RegisterStaticReference(State<UIManage> gameUIShowMag)
	{
		uiList.Add(gameUIShowMag);
	}
	
	public void RegisterStaticReference(State<Player> instance)
	{
		playerList.Add(instance);
	}
	
	/// <summary>
	/// Player, EntityManager and DispatchMessage keep only the latest registration; a second call
	/// replaces the first.
	/// </summary>
	public void RegisterStaticReference(Player instance)
	{
		playerReference = instance;
	}

    internal void RegisterStaticReference(EntityManager instance)
	{
		entityReference = instance;
	}
	
	internal void RegisterStaticReference(DispatchMessage instance)
	{
		mesReference = instance;
	}
	
	internal void RegisterStaticReference(RocketPool instance)
	{
		rocketPoolReference.Add(instance);
	}
	
	/// <summary>
	/// 清空当前场景的所有内容
	/// </summary>
	public void ClearStaticReference()
	{
		// ExecuteEnter.IsStopRun is raised before any registered object is cleared.
		ExecuteEnter.IsStopRun = true;
				
		for(int i = 0; i < registerList.Count; i++)
		{
			registerList[i].ClearStaticReference();
		}
		
		// Each list is emptied after its items are cleared, so a second call finds nothing left in
		// it.
		registerList.Clear();
			
		for(int i = 0; i < registerWeaponStateList.Count; i++)
		{
			registerWeaponStateList[i].ClearStateInstance();
		}
		
		registerWeaponStateList.Clear();
		
		for(int i = 0; i < uiList.Count; i++)
		{
			uiList[i].ClearStateInstance();
		}
		
		uiList.Clear();
		
		for(int i = 0; i < playerList.Count; i++)
		{
			playerList[i].ClearStateInstance();
		}
		
		playerList.Clear();
		
		for(int i = 0; i < rocketPoolReference.Count; i++)
		{
			rocketPoolReference[i].ClearRocketPool();
		}
		
		rocketPoolReference.Clear();
		
		// playerReference and entityReference are used without a null check, so a Player and an
		// EntityManager must have registered; the dispatcher is optional.
		playerReference.ClearStaticReference();
		
		entityReference.ClearEntityRegister();
		
		if(mesReference != null)
		{
			mesReference.ClearStaticReference();
		}
	}

	private AsyncOperation myAsync;
	
	private int loadNextScene;
	
	public void LoadingScene(int sceneNum)
	{		
		int scneneIndex = Application.loadedLevel;
		
		// Weapons are recycled only when the current scene index is below 7.
		if(scneneIndex < 7)
		{
			weaponData.RecycleWeaponList();
			
			weaponData.Recycle();
		}
		
		loadNextScene = sceneNum;
		
		PlayerPrefs.SetInt("loadLevelNum",loadNextScene);
		
		// Registered objects are cleared before the static pools and delegates below.
		ClearStaticReference();
		
		ExecuteEnter.Instance.ClearStaticReference();
		
		GameVar.ClearDelegate();
		
		WeaponVar.ClearDelegate();
		
		AKRocketPool.ClearRocketPool();
		
		BombRocketPool.ClearBombRocketPool();
		
		LaserRocketPool.ClearRocketPool();
		
		FlyBombPool.ClearRocketPool();
		
		UIPool.ClearStaticReference();
		
		UFOControl.Clear();
		
		AirplaneControl.Clear();
		
		instance = null;
		
		StartCoroutine(LoadNextScene());
	}
	
	IEnumerator LoadNextScene()
	{				
		// Scene 0 is loaded here as well; the real destination is passed only in loadLevelNum.
		myAsync = Application.LoadLevelAsync(0);
		
		yield return myAsync;
	}
	
	#endregion

}
