/*
 * Loads a scene asynchronously. Before loading, it hides ad views, frees unused assets, stops the
 * background music and resets time scale. The first load in a run uses scene 1, and each later
 * load uses the "loadLevelNum" saved value, which is 0 if unset.
 */
using UnityEngine;
using System.Collections;

public class LoadingSceneMag : MonoBehaviour {
	private AsyncOperation myAsync;
	private int loadLevelNum;
    public UITexture texture;
	/// <summary>
	/// Static, so it stays false for the rest of the process after the first load.
	/// </summary>
	static bool firstLoad = true;
	
	void Awake() {
		Platform.HideFeatureView();
		Platform.HideFullScreenSmall();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        if (SoundManage.Instance != null) {
            SoundManage.Instance.StopBgClip();
        }

		Platform.HideFeatureView();
		Platform.HideFullScreenSmall();

		if (firstLoad) {
			loadLevelNum = 1;
			firstLoad = false;
		}
		else {
			loadLevelNum = PlayerPrefs.GetInt("loadLevelNum");
		}
		GameVar.UniqueSkillMode = false;
		Time.timeScale = 1;
        StartCoroutine(LoadNextScene());
    }

	IEnumerator LoadNextScene() {

		ExecuteEnter.IsStopRun = false;
		myAsync = Application.LoadLevelAsync(loadLevelNum);
		yield return myAsync;
		
	}

}
