using UnityEngine;
using Xunit;

// The start, scene 0 -> scene 1, as host/ does it.
public class StartTests : GameTest
{
    [Fact]
    public void ConfigTablesHoldTheIdsTheGameLooksUp()
    {
        Assert.Equal(75, ReadConfigTable.WeaponInfoDict.Count);
        Assert.True(ReadConfigTable.GameLevelInfoDict.ContainsKey(8100));
    }

    // A first launch: the loading scene sends the process to the menu, whose Start saves the first-login
    // flag and the 48-hour shop's start; the player has the default coins and gems and the boss button is locked.
    [Fact]
    public void FirstLaunchGoesFromTheLoadingSceneToTheMainMenu()
    {
        MainPageSceneManage menu = MainMenuTests.StartMenu();
        Assert.Equal(1, Application.loadedLevel);
        Assert.Empty(Object.FindObjectsOfType(typeof(LoadingSceneMag)));
        Assert.Equal(1, PlayerPrefs.GetInt("firstLogin"));
        Assert.False(menu.smallRed.gameObject.activeSelf);
        Assert.Equal(GameVar.DEFAULT_PLAYER_COINS, GameVar.GetCoins());
        Assert.Equal(GameVar.DEFAULT_PLAYER_GEM, GameVar.GetGems());
        Assert.True(PlayerPrefs.HasKey("firstTimeShopping"));
        Assert.Equal("48:00:00", menu.timeLabel.text);
        Assert.Equal(Color.black, menu.bossBtn.defaultColor);
        Assert.Equal(UIState.MainPage, menu.currentState);
        Assert.True(SoundManage.Instance.bgAudio.isPlaying);
        Assert.NotNull(Platform.Instance());
        Assert.Empty(Engine.Errors);
    }
}
