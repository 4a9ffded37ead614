// Does the engine's part of starting the game: builds the objects that Unity would load from scenes 0 and 1.
using UnityEngine;

public static class Scenes
{
    // Builds scene `index` (set as Application.SceneLoader); false for a scene this host does not build.
    public static bool Build(int index)
    {
        if (index == 0) { new GameObject("LoadingSceneMag").AddComponent<LoadingSceneMag>(); return true; }
        if (index != 1) return false;
        // As Unity loads a scene: every object with its inspector fields first, then Awake as the roots become active.
        GameObject sound = Root("SoundManage"), platform = Root("Platform"), ui = Root("UI Root");
        SoundManage s = sound.AddComponent<SoundManage>();
        s.myAudio = sound.AddComponent<AudioSource>();
        s.shortAudio = sound.AddComponent<AudioSource>();
        s.longAudio = sound.AddComponent<AudioSource>();
        s.carAudio = sound.AddComponent<AudioSource>();
        s.bgAudio = sound.AddComponent<AudioSource>();
        s.clips = new[] { new AudioClip { name = "Btn" } };
        platform.AddComponent<Platform>();
        MainPageSceneManage menu = ui.AddComponent<MainPageSceneManage>();
        menu.sprites = new UISprite[0];
        menu.clip = new AudioClip { name = "MainPageBg" };
        menu.smallRed = Child(ui, "SmallRed").AddComponent<UISprite>();
        menu.timeShopping = Child(ui, "TimeShopping");
        menu.timeLabel = Child(menu.timeShopping, "TimeLabel").AddComponent<UILabel>();
        GameObject boss = Child(ui, "BossBtn");
        boss.AddComponent<UISprite>();
        menu.bossBtn = boss.AddComponent<UIButton>();
        foreach (GameObject go in new[] { sound, platform, ui }) go.SetActive(true);
        return true;
    }

    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // A child at `path` under `parent` (each part made as needed).
    public static GameObject Child(GameObject parent, string path)
    {
        Transform t = parent.transform;
        foreach (string part in path.Split('/'))
        {
            Transform c = t.FindChild(part);
            if (c == null) { c = new GameObject(part).transform; c.parent = t; }
            t = c;
        }
        return t.gameObject;
    }
}
