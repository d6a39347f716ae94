/*
 * Plays bowling matches through Play.Run commands. StartMatch or Practice reach the Game scene
 * from Home, and Ball scripts one flick throw and then tilts the named pins. The tests read
 * results back from the "texts" dump (lines of the form "path: text"), the played sounds, the
 * saved data and the server's history. GameController's tutorial and one-person flags are static,
 * so each start clears them first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Bowling matches in the Game scene, started from Home as a player does.</summary>
public class MatchTests
{
    /// <summary>
    /// Reaches Home, then invokes the HomeManager method named by button through reflection on the
    /// scene's HomeManager. The scene must be Game after 8 seconds.
    /// </summary>
    static void StartMatch(string button)
    {
        HomeTests.StartAtHome();
        GameController.isTutorial = GameController.isOnePersonPlay = false;
        // the bot and offline buttons show only in debug mode: started in C#
        typeof(HomeManager).GetMethod(button).Invoke(Object.FindObjectOfType<HomeManager>(), null);
        Assert.Equal("Game\n", Play.Run("wait 8", "scene"));
    }

    /// <summary>
    /// One throw: press at 540,576, start the flick after 2 frames, drag 326 pixels up to y 250,
    /// hold for the given frames and release. Then the listed pins are tilted and 10 seconds pass.
    /// The hold length changes the grade, as the timing test shows with 1 and 5 frames.
    /// </summary>
    static string Ball(string pins, int hold = 1) => Play.Run("mouse down 540 576", "call GameController.FlickThrowDown", "frames 2", "mouse move 540 250",
        "frames " + hold, "call GameController.FlickThrowUp", "mouse up 540 250", "tilt " + pins, "wait 10");

    const string All = "Pin1 Pin2 Pin3 Pin4 Pin5 Pin6 Pin7 Pin8 Pin9 Pin10";

    /// <summary>
    /// Keeps the lines under Player{player}Score/{part}(Clone), takes the text after ": " and joins
    /// the pieces with spaces in dump order. For example, 3 pins followed by the other seven gives
    /// "3 &lt;".
    /// </summary>
    static string Sheet(int player, string part = "Throw") => string.Join(" ", Play.Run("texts").Split('\n')
        .Where(l => l.StartsWith($"Canvas/GameUI/Player{player}Score/{part}(Clone): ")).Select(l => l.Split(": ")[1]));

    static Transform Obj(string name) => StandIn.SceneObjects.First(g => g.name == name && g.activeInHierarchy).transform;

    static string Profile(string name) => Play.Run("texts").Split("Header/Profile/" + name + ": ")[1].Split('\n')[0];

    /// <summary>From Home: one practice game of these balls, its result, then Home again.</summary>
    static void Practice(params string[] balls)
    {
        GameController.isTutorial = GameController.isOnePersonPlay = false;
        Assert.Equal("Game\n", Play.Run("call HomeManager.OnePlayGameButton", "wait 8", "scene"));
        // The balls must finish the game, since the result panel is asserted next. Five strikes
        // fill three frames (one each in the first two, three in the last) and score 90.
        foreach (var pins in balls) Ball(pins);
        Assert.Contains("ResultPlayer1/Total: ", Play.Run("texts"));
        Assert.Equal("Home\n", Play.Run("wait 20", "tap ResultPanel/Buttons/TitleButton", "wait 5", "scene"));
    }

    /// <summary>
    /// The bot row expects the bot master's four stats as player 2, and the other rows expect the
    /// fixed 15, 10, 2, 15. With a null opponent the name label must be absent.
    /// </summary>
    [Theory]
    [InlineData("BotGameButton", "ボウラー見習い")]
    [InlineData("OfflineGameButton", "Player2")]
    [InlineData("OnePlayGameButton", null)]
    public void EachModeStartsWithLaneOilStatsSheetAndHeader(string button, string opponent)
    {
        StartMatch(button);
        var bot = MstDatas.GetBotMst(SaveData.StageSelect + 1);

        Assert.Equal(MstDatas.StageMsts[SaveData.StageSelect].oilArea, OilArea.OilAreas);
        Assert.Equal(opponent == bot.GetUserName ? new[] { bot.power, bot.curve, bot.control, bot.imagination } : new float[] { 15, 10, 2, 15 }, PlayerParameter.Player2Parameter);
        Assert.Equal(opponent != null, Play.Run("texts").Contains("Header/Player2Name: " + opponent));
    }

    [Fact]
    public void DraggingTheBallOrTheMoveButtonMovesItAcrossTheLane()
    {
        StartMatch("OfflineGameButton");
        var ball = Obj("Ball");
        var p = Camera.main.WorldToScreenPoint(ball.position);

        Play.Run($"mouse down {p.x} {p.y}", "frames 2", $"mouse move {p.x + 200} {p.y}", "frames 30", $"mouse up {p.x + 200} {p.y}", "frames 2");
        var dragged = ball.position.x;
        Play.Run("call GameController.LeftMoveStart", "frames 30", "call GameController.LeftMoveEnd");

        Assert.True(dragged > 0.1f && ball.position.x < dragged - 0.1f);
    }

    [Fact]
    public void FlickGradesTheTimingAndAShortPullThrowsNothing()
    {
        StartMatch("OfflineGameButton");
        Play.Run("mouse down 540 576", "call GameController.FlickThrowDown", "frames 2", "mouse move 540 560", "frames 1", "call GameController.FlickThrowUp", "mouse up 540 560", "wait 10");
        Assert.Equal("", Sheet(1));

        AudioSource.Played.Clear();
        Ball("", 1);
        Ball("", 5);
        // "SE_stopgauge" has 12 characters, so the length filter drops the bare gauge sound. It
        // keeps only the suffixed grade sounds, one per ball in throw order.
        Assert.Equal(new[] { "SE_stopgaugeEx", "SE_stopgaugeGo" }, AudioSource.Played.Where(s => s.StartsWith("SE_stopgauge") && s.Length > 12));
    }

    [Fact]
    public void TiltedPinsCountAsDownAndTheSecondBallFacesTheRest()
    {
        StartMatch("OfflineGameButton");
        Ball("Pin1 Pin2 Pin3");
        Assert.DoesNotContain(StandIn.SceneObjects, g => g.name == "Pin1" && g.activeInHierarchy);
        Ball("Pin4 Pin5 Pin6 Pin7 Pin8 Pin9 Pin10");
        // Three pins then the remaining seven read "3 <", and the turn mark moves to player 2.
        Assert.Equal("3 <", Sheet(1));
        Assert.True(HomeTests.Shown("Canvas/GameUI/Player2Score/TurnMark"));
    }

    [Fact]
    public void SheetCountsBonusesMarksAndTheWinnerTurnByTurn()
    {
        StartMatch("OfflineGameButton");
        var score = Object.FindObjectOfType<ScoreManager>();
        // Feeds each "frame ball pins" string to ScoreCheck for the given player. It returns
        // WinPlayerCheck's result plus a newline, so it compares like a dump.
        string Turn(bool p1, params string[] balls)
        {
            foreach (var b in balls.Select(b => b.Split(' ').Select(int.Parse).ToArray())) score.ScoreCheck(p1, b[0], b[1], b[2]);
            return score.WinPlayerCheck() + "\n";
        }

        Turn(true, "0 0 10");
        Assert.Equal("2\n", Turn(false, "0 0 -1", "0 1 10"));
        // After a strike and a spare whose bonus balls are still to come, neither player shows a
        // frame total yet.
        Assert.Equal("", Sheet(1, "Frame") + Sheet(2, "Frame"));
        Turn(true, "1 0 7", "1 1 3");
        Assert.Equal("1\n", Turn(false, "1 0 6", "1 1 -1"));
        Turn(true, "2 0 5", "2 1 5");
        // Player 1: strike plus 7 and 3 gives 20, then the 7-3 spare plus the next 5 gives 35. The
        // 5-5 spare still waits for its bonus ball.
        Assert.Equal("20 35", Sheet(1, "Frame"));
        Assert.Equal("0\n", Turn(true, "2 2 7"));
        Assert.Equal("2\n", Turn(false, "2 0 10", "2 1 10", "2 2 10"));
        // Player 2's -1 balls show as ":" on a first ball and "=" on a second, strikes show ";"
        // and spares "<".
        Assert.Equal("; 7 < 5 < 7|: < 6 = ; ; ;", Sheet(1) + "|" + Sheet(2));
        // Player 1 finishes at 35 + 5 + 5 + 7 = 52. Player 2 gets 0 + 10 plus the next ball 6 =
        // 16, then 6 with a -1 ball gives 22, then three strikes give 52.
        Assert.Equal("20 35 52|16 22 52", Sheet(1, "Frame") + "|" + Sheet(2, "Frame"));
    }

    [Fact]
    public void TurnTimerForcesAGutterAndTheBotThrowsOnItsTurn()
    {
        StartMatch("BotGameButton");
        Play.Run("wait 35");
        Assert.Equal(":", Sheet(1));

        Ball("Pin1");
        Play.Run("wait 25");
        Assert.Equal(": =", Sheet(2));
    }

    [Fact]
    public void WonBotMatchPaysOutRecordsTheResultAndGoesHome()
    {
        StartMatch("BotGameButton");
        var stage = MstDatas.StageMsts[SaveData.StageSelect];
        // The bet is already taken when the match starts, so the coins stand at 1000 less the bet.
        Assert.Equal(1000 - stage.betCoin, SaveData.CoinCount);

        // Each pass throws a strike and then waits for the bot's turn. The waits are 25 seconds
        // after the first two frames, none between player 1's three last-frame balls, and 45 for
        // the bot's last frame.
        foreach (var botTurn in new[] { 25, 25, 0, 0, 45 }) Play.Run(Ball(All), "wait " + botTurn);

        Assert.Contains("ResultPlayer1/Total: 90", Play.Run("texts"));
        // A win returns twice the bet (1000 − bet + 2 × bet), adds the stage rate and records 90
        // as the high score.
        Assert.Equal((1000 + stage.betCoin, stage.getRate, 90), (SaveData.CoinCount, SaveData.AllRate, SaveData.HighScore));
        var history = Play.ServerState()["users"][SaveData.GenerateId]["history"].Last;
        Assert.Equal("InsertBattleResult 0 90", $"{history["action"]} {history["result"]} {history["score"]}");
        Assert.Equal("Home\n", Play.Run("tap ResultPanel/Buttons/TitleButton", "wait 5", "scene"));
    }

    [Fact]
    public void PracticeReachesItsResultAndHomeWithoutCountingAsAnOnlineGame()
    {
        HomeTests.StartAtHome();
        Practice(All, All, All, All, All);
        Assert.Equal(("0", "0"), (Profile("TotalGames"), Profile("Win")));
    }

    [Fact]
    public void ProfileAverageIsOfThePlayedGamesOnly()
    {
        HomeTests.StartAtHome();
        Assert.Equal("0", Profile("Average"));
        Practice(All, All, All, All, All);
        Assert.Equal("90", Profile("Average"));
    }

    [Fact]
    public void TwoGamesFillTwoAverageSlots()
    {
        HomeTests.StartAtHome();
        Practice(All, All, All, All, All);
        Practice(All, All, "", "");
        // The second game scores 30: 20 for the first strike with one strike bonus, 10 for the
        // second, then two gutters end it. The average is (90 + 30) / 2 = 60.
        Assert.Equal("60", Profile("Average"));
    }

    [Fact]
    public void PinsToCatchUpCountAPendingSparesTenOnce()
    {
        StartMatch("OfflineGameButton");
        // Turns alternate: player 1 strikes, player 2 gets 4 then 3, player 1 strikes, and player
        // 2 spares with 5 and 5. Player 1 then throws two gutters in the last frame before the
        // catch-up count is read.
        foreach (var pins in new[] { All, "Pin1 Pin2 Pin3 Pin4", "Pin5 Pin6 Pin7", All, "Pin1 Pin2 Pin3 Pin4 Pin5", "Pin6 Pin7 Pin8 Pin9 Pin10", "", "" }) Ball(pins);
        Assert.Contains("Canvas/GameUI/ScoreCheck: -7\n", Play.Run("texts"));
    }

    [Fact]
    public void ResigningMidFrameAgainstTheBotRecordsTheLoss()
    {
        StartMatch("BotGameButton");
        Play.Run(Ball("Pin1 Pin2 Pin3"), Ball("Pin4"), "wait 25");
        Play.Run(Ball("Pin1 Pin2"), "tap PauseButton", "tap PauseDialog/ResignButton");
        var last = Play.ServerState()["users"][SaveData.GenerateId]["history"]?.Last;
        // History may be null, so the null-conditional reads turn a missing entry into a failed
        // string match instead of an exception. Result 1 marks this loss.
        Assert.Equal("InsertBattleResult 1 4_0,2_0", $"{last?["action"]} {last?["result"]} {last?["score_detail"]}");
        Assert.Equal("Home\n", Play.Run("wait 20", "tap ResultPanel/Buttons/TitleButton", "wait 5", "scene"));
        Assert.Equal(("1", "0"), (Profile("TotalGames"), Profile("Win")));
    }

    [Fact]
    public void GreetingsAgainstTheBotShowInThePlayersBalloon()
    {
        StartMatch("BotGameButton");
        var screen = Play.Run("tap GameUI/Greeting/Greeting2", "texts");
        Assert.Contains("Canvas/UserGreeting/Balloon/Text: テスト2\n", screen);
        Assert.DoesNotContain("GameUI/Greeting/", screen);
    }

    [Fact]
    public void RewardsPayTheBetAndClampTheRate()
    {
        StartMatch("BotGameButton");
        var stage = MstDatas.StageMsts[SaveData.StageSelect];
        var reward = Obj("BattleReward").GetComponent<BattleReward>();
        var coins = SaveData.CoinCount;
        SaveData.StageGetRateRecord(stage.id, stage.getRateMax - 1);

        reward.GetWinBattleReward(out var box);
        // A win pays twice the bet, and the rate stops at getRateMax instead of going past it.
        Assert.Equal((coins + 2 * stage.betCoin, stage.getRateMax), (SaveData.CoinCount, SaveData.AllRate));
        reward.DrawBattleReward();
        Assert.Equal((coins + 3 * stage.betCoin, stage.getRateMax), (SaveData.CoinCount, SaveData.AllRate));
        SaveData.StageGetRateRecord(stage.id, 1);
        reward.LoseBattleReward();
        Assert.Equal((coins + 3 * stage.betCoin, 0), (SaveData.CoinCount, SaveData.AllRate));
        BoxManager.BoxIDs = new[] { 13, 1, 1, 1 };
        reward.GetWinBattleReward(out box);
        Assert.Equal(0, box);
    }

    [Fact]
    public void BallChangeOilOverlayAndQualityInAMatch()
    {
        StartMatch("OfflineGameButton");
        SaveData.BallLevelRecord(2, 1);
        Play.Run("call GameController.BallChangeDialogButton", "frames 30", "tap List/BallNode(Clone)#2", "tap BallChangeDialog/SetButton");
        Assert.Equal((2, 2), (SaveData.BallID, PlayerParameter.Player1BallID));

        var oil = HomeTests.Shown("Lane/OilOverlay");
        Play.Run("call MeshCheck.OilActiveChangeButton");
        Assert.NotEqual(oil, HomeTests.Shown("Lane/OilOverlay"));

        Play.Run("tap PauseButton", "tap PauseDialog/SettingButton", "call SettingDialog.QualityChange", "call SettingDialog.QualityChange", "frames 30");
        // Two quality changes must land on Low with the lane's planar reflection off; the assert
        // fails if either condition is not met.
        Assert.False(QualityManager.NowQuality != Quality.Low || Obj("LaneModel").GetComponent<PIDI_PlanarReflection>().enabled);
    }

    [Fact]
    public void ThrowTestSceneThrowsWithTheTypedPowerAndReloadsOnA()
    {
        Play.Boot(Play.NewFolder());
        Play.Run("scene ThrowTest", "type throwInput 35", "type yTorqueInput 2", "type throwInput x", "key space", "frames 60");
        Assert.InRange(Obj("Ball").position.z, 4.5f, 5.5f);
        Assert.True(Obj("PositionCalculation").GetChild(29).position.x < -1);

        // Key A reloads the scene: the power field still reads 35 and the ball is back at z = 0.
        Assert.Contains("Canvas/throwInput/Text: 35", Play.Run("key A", "frames 3", "texts"));
        Assert.Equal(0, Obj("Ball").position.z);
    }
}
