/*
 * Starts the game as a returning player and checks the Home screen: music and coins at boot,
 * button sounds, tabs, lane unlocking and selection, the bot game bet, naming, settings and the
 * exit path. StartAtHome is the shared entry for these tests and for the box and equipment tests.
 * It boots a new save folder, writes SaveData, then boots the same folder again. Shown and Path
 * let a test ask whether an object at a full scene path is active, by matching each scene object's
 * path built from its root down.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Home screen, reached from the start as a returning player (a save whose tutorial is done).</summary>
public class HomeTests
{
    /// <summary>
    /// The first boot runs 1200 frames on a new folder. Marking the tutorial done and setting coins
    /// before the second boot makes that boot load a returning player, which must end in the Home
    /// scene.
    /// </summary>
    internal static void StartAtHome(int coins = 1000)
    {
        var folder = Play.NewFolder();
        Play.Boot(folder);
        Play.Run("frames 1200");
        SaveData.TutorialEnd = 1;
        SaveData.CoinCount = coins;
        Play.Boot(folder);
        Assert.Equal("Home\n", Play.Run("frames 1200", "scene"));
    }

    /// <summary>
    /// Any active object with that exact path counts, so a duplicated path is shown if one of its
    /// copies is active.
    /// </summary>
    internal static bool Shown(string path) => StandIn.SceneObjects.Any(g => g.activeInHierarchy && Path(g.transform) == path);

    /// <summary>
    /// Builds the path from the root down: Slot0 under Boxes under Home gives "Home/Boxes/Slot0".
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    [Fact]
    public void BootLoadsHomeInfoAndPlaysHomeMusic()
    {
        // Cleared before the boot, so the music found must have started at this boot.
        AudioSource.Played.Clear();
        StartAtHome();

        Assert.Contains("BGM_home", AudioSource.Played);
        Assert.Contains("HomeCanvas/Header/Coin: 1000", Play.Run("texts"));
    }

    [Fact]
    public void ButtonTapPlaysItsSound()
    {
        StartAtHome();
        // Cleared after the boot, so the single sound left is the tap's.
        AudioSource.Played.Clear();

        Play.Run("tap Tabs/Tab1");

        Assert.Equal(new[] { "SE_bt" }, AudioSource.Played);
    }

    [Fact]
    public void CallReachesNoHiddenDebugButton()
    {
        StartAtHome();
        // A call only reaches a method wired to an active control. The debug diamond button is not
        // active here, so the call reports an error and no diamonds are added.
        Assert.StartsWith("error: no active control calls HomeManager.DiamondAdd", Play.Run("call HomeManager.DiamondAdd"));
        Assert.Equal(0, SaveData.Diamond);
    }

    [Fact]
    public void TabsShowHomeEquipmentOrShop()
    {
        StartAtHome();

        Play.Run("call HomeManager.HomeSelect 1", "frames 30");
        Assert.True(Shown("HomeCanvas/Equipment") && !Shown("HomeCanvas/Home"));
        Play.Run("call HomeManager.HomeSelect 2", "frames 30");
        Assert.True(Shown("HomeCanvas/Shop") && !Shown("HomeCanvas/Equipment"));
    }

    [Fact]
    public void NextLaneOpensAtItsRateAndSelectionWraps()
    {
        StartAtHome();
        var stages = MstDatas.StageMsts;

        // A rate one below lane 1's openRate keeps the highest lane at 0, and a rate equal to it
        // opens lane 1; Initialize is called directly so the rate is read again.
        SaveData.AllRate = stages[1].openRate - 1;
        var stageManager = Object.FindObjectOfType<StageManager>();
        stageManager.Initialize();
        Assert.Equal(0, SaveData.StageMax);
        SaveData.AllRate = stages[1].openRate;
        stageManager.Initialize();
        Assert.Equal(1, SaveData.StageMax);

        // Selection wraps both ways: back from lane 0 goes to the last lane, and forward from the
        // last lane returns to 0.
        Play.Run("call HomeManager.StageSelectChange false");
        Assert.Equal(stages.Length - 1, SaveData.StageSelect);
        Play.Run("call HomeManager.StageSelectChange true");
        Assert.Equal(0, SaveData.StageSelect);
    }

    [Fact]
    public void BotGameBetsTheLaneCoinsAndTooFewCoinsOpensShortage()
    {
        // With 0 coins, the online play check opens the shortage dialog instead of starting a
        // match.
        StartAtHome(coins: 0);
        Play.Run("call HomeManager.OnLinePlayCheck");
        Assert.True(Shown("HomeCanvas/CoinFailureDialog"));

        SaveData.CoinCount = 1000;
        Object.FindObjectOfType<HomeManager>().BotGameButton(); // shown only in debug mode
        // The bot game reaches the Game scene within 3 s and bets the selected lane's betCoin.
        Assert.Equal("Game\n", Play.Run("wait 3", "scene"));
        Assert.True(GameController.BotStartFlg);
        Assert.Equal(MstDatas.StageMsts[SaveData.StageSelect].betCoin, BattleReward.BetCoin);
    }

    [Fact]
    public void NameIsStoredRandomOrTypedButNotEmpty()
    {
        StartAtHome();
        // A blank name is refused: the dialog stays open and no name is saved.
        Play.Run("call HomeManager.NameChangeOnly", "type RegisterNameDialog/InputField ", "call HomeManager.NameRegistration");
        Assert.True(Shown("HomeCanvas/RegisterNameDialog"));
        Assert.Equal("", SaveData.UserName ?? "");

        Play.Run("call HomeManager.NameRandom", "call HomeManager.NameRegistration");
        // A random name comes from the default names for the current language.
        Assert.Contains(SaveData.UserName, MstDatas.RandomDefaultName[(int)Language.NowLanguage]);

        Play.Run("call HomeManager.NameChangeOnly", "type RegisterNameDialog/InputField Strike Taro", "call HomeManager.NameRegistration");
        Assert.Equal("Strike Taro", SaveData.UserName);
        Assert.False(Shown("HomeCanvas/RegisterNameDialog"));
    }

    [Fact]
    public void SettingsMuteAndSwitchLanguageOfEveryText()
    {
        StartAtHome();
        var before = Play.Run("texts");

        Play.Run("tap Header/SettingButton", "call SettingDialog.BGMChange", "call SettingDialog.LanguageChange", "frames 10");

        // Mute is stored as 1 under the BGM mute key. The first tab's label shows text key "200"
        // value 0 before the language switch and value 1 after it.
        Assert.Equal(1, PlayerPrefs.GetInt("SoundManager.Mute.BgmKey"));
        Assert.Equal(Language.Type.English, Language.NowLanguage);
        var tab = Localization.Data.First(d => d.key == "200").values;
        Assert.Contains("HomeCanvas/Tabs/Tab0/Text: " + tab[0], before);
        Assert.Contains("HomeCanvas/Tabs/Tab0/Text: " + tab[1], Play.Run("texts"));
    }

    [Fact]
    public void EscapeOpensExitAndGameEscapeSendsTheUserRowThenQuits()
    {
        StartAtHome();
        // After answering No to the incentive dialog, Escape at Home opens the exit dialog.
        Play.Run("call IncentiveManager.No", "key Escape", "frames 2");
        Assert.True(Shown("HomeCanvas/ExitDialog"));

        // Quitting records status "end" in this user's server row and requests that the app quit.
        Play.Run("call ExitDialog.GameEscape", "frames 2");

        Assert.True(StandIn.QuitRequested);
        Assert.Equal("end", (string)Play.ServerState()["users"][SaveData.GenerateId]["status"]);
    }
}
