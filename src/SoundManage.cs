/*
 * Plays game audio through AudioSources held by one persistent instance: myAudio, shortAudio,
 * longAudio for looping clips, and bgAudio for music. Callers reach it through the static
 * Instance, which the first Awake sets. Later copies destroy themselves, so scene loads keep a
 * single manager. Mute choices for music and effects are stored in PlayerPrefs and applied in
 * Start.
 */
using UnityEngine;

public class SoundManage : MonoBehaviour
{

    public AudioSource myAudio;

    public AudioSource shortAudio;

    //长音量
    public AudioSource longAudio;

    public AudioSource carAudio;

    public AudioSource bgAudio;

    public static SoundManage Instance;

    public AudioClip[] clips;

    public AudioClip rocketAtk;

    public AudioClip aeroClip;

    //低音上限
    private float lowPitch = 0.9f;
    //高音上限
    private float highPitch = 1.1f;

    private string musicStr = "musicMute";

    private string soundStr = "soundMute";

    void Awake()
    {
        // A copy arriving with a later scene destroys itself and returns before it can touch prefs
        // or survive loads.
        if (Instance == null)
        {
            Instance = this;
        }

        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // Low quality forces music off by writing the music flag before Start reads it.
        if (GlobalInf.CurrentQuality < Quality.Medium)
        {
            PlayerPrefs.SetInt(musicStr, 1);
        }

        //不删除切换场景时的游戏物件
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Any stored flag above 0 mutes. The effects flag covers myAudio, shortAudio and longAudio
        // but not bgAudio.
        if (PlayerPrefs.GetInt(musicStr, 0) > 0)
        {
            bgAudio.mute = true;
        }
        if (PlayerPrefs.GetInt(soundStr, 0) > 0)
        {
            myAudio.mute = true;
            shortAudio.mute = true;
            longAudio.mute = true;

        }

    }

    /// <summary>
    /// 关闭声效(true关闭 false打开)
    /// </summary>
    /// <param name="value"></param>
    public void SetSoundMuto(bool value)
    {
        myAudio.mute = value;
        shortAudio.mute = value;
        longAudio.mute = value;
        // Stores 1 for muted and 0 for on, the same values Start checks.
        int muted = value ? 1 : 0;
        PlayerPrefs.SetInt(soundStr, muted);
    }

    /// <summary>
    /// 关闭音乐(true关闭 false打开)
    /// </summary>
    /// <param name="value"></param>
    public void SetMusicMuto(bool value)
    {
        bgAudio.mute = value;
        int muted = value ? 1 : 0;
        PlayerPrefs.SetInt(musicStr, muted);
    }

    /// <summary>
    /// 角色声音
    /// </summary>
    /// <param name="clip"></param>
    public void PlaySingle(AudioClipEnum clipEnum)
    {
        myAudio.clip = clips[(int)clipEnum];
        // A random pitch between 0.9 and 1.1 varies repeats of the same clip.
        myAudio.pitch = Random.Range(lowPitch, highPitch);//设置声音高低
        myAudio.Play();
    }


    /// <summary>
    /// 角色声音
    /// </summary>
    /// <param name="clip"></param>
    public void PlaySingle(AudioClip clip, bool loop)
    {
        myAudio.clip = clip;
        // PlayOneShot layers the clip over whatever myAudio is already playing instead of
        // restarting it.
        myAudio.PlayOneShot(clip);
    }

    /// <summary>
    /// 点击按钮 入店 武器追加 武器切换 收集任务
    /// </summary>
    /// <param name="clip"></param>
    public void PlayOneShot(AudioClip clip)
    {
        // Always restarts shortAudio, cutting off any clip in progress.
        shortAudio.Stop();
        shortAudio.clip = clip;
        shortAudio.Play();
    }

    /// <summary>
    /// 随机声音
    /// </summary>
    /// <param name="clip"></param>
    public void PlayOneShot(AudioClip clip, bool loop)
    {
        // A clip already playing on shortAudio is left running rather than restarted.
        if (shortAudio.isPlaying && shortAudio.clip == clip)
        { return; }
        shortAudio.clip = clip;
        shortAudio.Play();
    }

    /// <summary>
    /// 玩家音效 发射子弹 玩家死亡 等等
    /// </summary>
    /// <param name="clip"></param>
    public void PlayPlayerDamage(AudioClip clip)
    {
        // Uses the first idle source among shortAudio, myAudio and longAudio, in that order. When
        // all three are busy, shortAudio is cut and reused.
        if (!shortAudio.isPlaying)
        {
            shortAudio.clip = clip;
            shortAudio.Play();
            return;
        }
        if (!myAudio.isPlaying)
        {
            myAudio.clip = clip;
            myAudio.Play();
            return;
        }
        if (!longAudio.isPlaying)
        {
            longAudio.clip = clip;
            longAudio.Play();
            return;
        }

        shortAudio.Stop();
        shortAudio.clip = clip;
        shortAudio.Play();
    }

    /// <summary>
    /// 长音效
    /// </summary>
    /// <param name="clip"></param>
    public void PlayLongClip(AudioClip clip, bool loop = true)
    {
        // With loop on, a clip already looping on longAudio keeps going and a different clip
        // replaces it. With loop off, the source is always restarted with looping disabled.
        if (loop)
        {
            if (longAudio.isPlaying)
            {
                if (longAudio.clip != clip)
                {
                    longAudio.loop = true;
                    longAudio.clip = clip;
                    longAudio.Play();
                }
            }
            else
            {
                longAudio.loop = true;
                longAudio.clip = clip;
                longAudio.Play();
            }
        }
        else
        {
            longAudio.Stop();
            longAudio.loop = false;
            longAudio.clip = clip;
            longAudio.Play();
        }

    }


    /// <summary>
    /// 停止长音
    /// </summary>
    public void StopLongClip()
    {
        longAudio.Stop();
    }
    public void PlayBgClip(AudioClip clip)
    {
        if (bgAudio.isPlaying && bgAudio.clip == clip)
        { return; }
        bgAudio.clip = clip;
        bgAudio.Play();
    }

    public void StopBgClip()
    {
        bgAudio.Stop();
    }




    public void PlaySound(AudioSource audioSour, AudioClip clip, bool loop)
    {
        // An early return on the same clip also leaves the source's loop setting as it was.
        if (audioSour.isPlaying && audioSour.clip == clip)
        { return; }
        audioSour.clip = clip;
        audioSour.loop = loop;
        audioSour.Play();
    }


    public void StopSound(AudioSource audioSour)
    {
        audioSour.Stop();
    }


    public void PlaySingle(AudioClip clip)
    {
		// Repeated calls with the clip already playing on myAudio do not restart it.
		if (myAudio.isPlaying && myAudio.clip == clip)
        { 
			return; 
		}
        myAudio.clip = clip;        
        myAudio.Play();
    }

    public void StopSingle()
    {
        myAudio.Stop();
    }
}
