/*
 * Singleton that leaves the level-select scene. Both exits store the destination in PlayerPrefs
 * under loadLevelNum, clear every registered IClearInterface plus the static delegates and pools,
 * drop the instance and load scene 0 asynchronously. LoadNextSence first spends one energy and
 * stops if that fails, while NoEnergySence skips the cost. SceneNum must be set, directly or by
 * GetSwitchSceneNum, before either exit is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectLevelSenceManage : MonoBehaviour,IClearInterface 
{
	private static SelectLevelSenceManage instance;
	
	public static SelectLevelSenceManage Instance { get{return instance;} set{instance = value;}}
	
	public Transform _moneyShopUI;
	
	private List<IClearInterface> registerList;
	
	private int sceneNum = 2;
	
	public int SceneNum{get{return sceneNum;} set{sceneNum = value;}}
	
	void Awake()
	{
		instance = this;
		
		registerList = new List<IClearInterface>();
		
		// Start writes this value, so loadLevelNum reads 2 while this scene runs.
		loadLevelNum = 2;
	}

	void Start () 
	{		
		PlayerPrefs.SetInt("loadLevelNum",loadLevelNum);
	}
	
	public void ClearStaticReference()
	{
		instance = null;
	}
	
	void Update() 
	{
		
	}
	
	//根据当前关卡的配置表获取切换到新场景需要跳到得场景
	public void GetSwitchSceneNum()
	{
		// Level-info keys are offset by 8000, so level 3 reads entry 8003; a missing entry throws.
		int index = GameVar.CurrentLevelNum + 8000;
		sceneNum = ReadConfigTable.GameLevelInfoDict[index].scene;
	}
	
	#region 在切换场景的过程中自动清空对象和方法
	
	/// <summary>
	/// 注册一个需要在场景切换过程中释放引用的变量
	/// </summary>
	public void RegisterStaticReference(IClearInterface tmpReference)
	{
		registerList.Add(tmpReference);
	}
	
	/// <summary>
	/// 无体力切换场景
	/// </summary>
	public void NoEnergySence()
	{
		SoundManage.Instance.longAudio.loop = false;
		SoundManage.Instance.longAudio.Stop();

		PlayerPrefs.SetInt("loadLevelNum",sceneNum);
		
		for(int i = 0; i < registerList.Count; i++)
		{
			registerList[i].ClearStaticReference();
		}
		
		registerList.Clear();
	
		instance = null;
				
		GameVar.ClearDelegate();
		
		WeaponVar.ClearDelegate();
		
		UIPool.ClearStaticReference();
			
		StartCoroutine(LoadNextScene());
	}
	
	/// <summary>
	/// 有体质切换场景
	/// </summary>
	public void LoadNextSence()
	{
		SoundManage.Instance.longAudio.loop = false;
		SoundManage.Instance.longAudio.Stop();

		// Energy is checked before anything is cleared, so a failed spend leaves the scene intact
		// but with the background music already stopped.
		if(!GameVar.ChangeEnergy(-1))
		{
			return ;
		}
		
		PlayerPrefs.SetInt("loadLevelNum",sceneNum);
		
		for(int i = 0; i < registerList.Count; i++)
		{
			registerList[i].ClearStaticReference();
		}
		
		registerList.Clear();
		
		instance = null;
		
		GameVar.ClearDelegate();
		
		WeaponVar.ClearDelegate();
		
		UIPool.ClearStaticReference();
		
		StartCoroutine(LoadNextScene());
	}	
	
	private AsyncOperation myOperation;
	
	int loadLevelNum;
	
	IEnumerator LoadNextScene()
	{				
		// Scene 0 is loaded whatever sceneNum holds; the destination is passed only through the
		// loadLevelNum preference.
		myOperation = Application.LoadLevelAsync(0);
		
		yield return myOperation;
	}
	
	#endregion
}
