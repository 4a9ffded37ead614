/*
 * Settings panel on the main page. Opening it syncs the sound and music toggles with the mute
 * flags in PlayerPrefs, sets the page state and plays a scale-in tween; closing it scales the
 * panel out and deactivates the object. The toggle handlers pass the inverted toggle value to
 * SoundManage as the mute setting.
 */
using UnityEngine;

public class SetttingUI : MonoBehaviour 
{
	const float scaleMul = 1.2f;
	const float bgDur = 0.01f;
	const float mainDur = 0.2f;
	const float secMainDur = 0.1f;
	const float delayTime = 0.0f;
	
	public TweenScale myTweenScale;
	public Transform bg;
	
	public MainPageSceneManage mainPageMag;
	
	public UIToggle soundTog;
	public UIToggle musicTog;
	
	public AudioClip clip;
	
	private string musicStr = "musicMute";
	private string soundStr = "soundMute";
	
	public void OpenSettingUI()
	{
		// Only a stored mute turns a toggle off; an unset or zero flag leaves the toggle as it
		// already is.
		if (PlayerPrefs.GetInt(musicStr,0) > 0)
		{
			musicTog.value = false;
		}
		
		if (PlayerPrefs.GetInt(soundStr,0) > 0)
		{
			soundTog.value = false;
		}

		mainPageMag.currentState = UIState.SettingUI;

		// Cancels a pending close so it cannot hide the panel that is being opened.
		CancelInvoke();
		
		PlayMainTweenScale();
		
		SoundManage.Instance.PlayOneShot(clip);
	}
	
	public void CloseSettingUI()
	{
		mainPageMag.currentState = UIState.MainPage;

		CancelInvoke();
		
		SetMainTweenScale(Vector3.one ,Vector3.one * scaleMul ,secMainDur, delayTime);
		myTweenScale.PlayForward();
		
		Invoke("CloseTweenScale", myTweenScale.duration);
		
		SoundManage.Instance.PlayOneShot(clip);
	}
	
	public void SoundBtn()
	{
		SoundManage.Instance.SetSoundMuto(!soundTog.value);
		
		SoundManage.Instance.PlayOneShot(clip);
	}
	
	public void MusicBtn()
	{
		SoundManage.Instance.SetMusicMuto(!musicTog.value);	
		
		SoundManage.Instance.PlayOneShot(clip);
	} 
	
	#region TweenScale
	
	void SetMainTweenScale (Vector3 from,Vector3 to,float duration = 1, float delay = 0)
	{
		myTweenScale.from = from;
		myTweenScale.to = to;
		myTweenScale.duration = duration;
		myTweenScale.delay = delay;
	}
	
	void PlayMainTweenScale()
	{
		// Grows from zero to 1.2 in 0.2 s; RevMainTweenScale then eases the scale back to 1 over
		// 0.1 s.
		SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur, 0);
		myTweenScale.PlayForward();
		Invoke("RevMainTweenScale", myTweenScale.duration);
	}
	
	void RevMainTweenScale()
	{
		SetMainTweenScale(Vector3.one ,Vector3.one * scaleMul ,secMainDur, 0);
		myTweenScale.PlayReverse();
	}
	
	void CloseTweenScale()
	{
		// Shrinks from 1.2 to half size over 0.3 s, after which CloseBg deactivates this object.
		SetMainTweenScale(Vector3.one * 0.5f, Vector3.one * scaleMul, 0.3f, 0);
		myTweenScale.PlayReverse();
		Invoke("CloseBg", myTweenScale.duration);
	}
	
	void CloseBg()
	{
		NGUITools.SetActive(transform.gameObject, false);
	}
	
	#endregion 
}
