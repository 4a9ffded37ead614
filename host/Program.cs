// Does the engine's part of starting the game: its own save folder, scene 0 loaded first, then frames, building each scene the game loads.
using System;
using System.IO;
using UnityEngine;

// The folder sits next to the program, so every run of this build shares one set of saves.
string save = Path.Combine(AppContext.BaseDirectory, "save");
// Both variables name the same folder. They are set before the loader is installed and before
// scene 0 is requested.
Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", save);
Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", save);
Application.SceneLoader = index =>
{
    Console.WriteLine("Scene " + index + " loaded");
    if (!Scenes.Build(index)) Console.WriteLine("  this host builds only scenes 0 and 1; scene " + index + " stays empty");
};
Application.LoadLevel(0);
// Runs at most 300 frames and stops early once the game asks to quit.
for (int frame = 0; frame < 300 && !Application.QuitRequested; frame++) Engine.Step();

// Null when scene 1 was never built. The report is then skipped and only the exit code remains.
MainPageSceneManage menu = (MainPageSceneManage)UnityEngine.Object.FindObjectOfType(typeof(MainPageSceneManage));
if (menu != null)
{
    Console.WriteLine("Main menu after " + Time.time.ToString("0.0") + " s (saves in " + save + "), config tables read: "
        + ReadConfigTable.WeaponInfoDict.Count + " weapons, " + ReadConfigTable.GameLevelInfoDict.Count + " levels");
    Console.WriteLine("  coins " + GameVar.GetCoins() + ", gems " + GameVar.GetGems() + " (first login flag " + PlayerPrefs.GetInt("firstLogin") + ")");
    Console.WriteLine("  menu state " + menu.currentState + "; more-games red dot " + (menu.smallRed.gameObject.activeSelf ? "shown" : "hidden"));
    Console.WriteLine("  48-hour shop " + (menu.timeShopping.activeSelf ? "shown, " + menu.timeLabel.text + " left" : "hidden"));
    Console.WriteLine("  fitting-room button " + (menu.bossBtn.defaultColor.Equals(Color.black) ? "locked (black)" : "open") + "; music " + (SoundManage.Instance.bgAudio.isPlaying ? "playing" : "stopped"));
}
Application.Quit();
// Exit code 1 if the engine recorded any error during the run, else 0.
return Engine.Errors.Count == 0 ? 0 : 1;
