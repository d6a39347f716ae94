/*
 * Plays the first-run tutorial and the Home guide chain by mixing Play.Run input (mouse down, move
 * and up at screen points) with direct calls into TutorialManager, GameController and
 * HomeTutorialManager. Progress is read from the step counter text, from which Guide element is
 * listed and from the tutorial fields in SaveData. ToDirectionStep is the setup that both
 * game-tutorial tests continue from.
 */
using Xunit;

/// <summary>The first-run game tutorial and the first Home visit's guide chain.</summary>
public class TutorialTests
{
    /// <summary>
    /// Takes the text after TextBase/Count: up to the end of its line, for example 2/5.
    /// </summary>
    static string Step() => Play.Run("texts").Split("TextBase/Count: ")[1].Split('\n')[0];

    /// <summary>A fresh save: start-up lands in the tutorial; taps past the intro; the ball moved onto the mark.</summary>
    static void ToDirectionStep()
    {
        Play.Boot(Play.NewFolder());
        Play.Run("wait 20", "call TutorialManager.TutorialStartCheck", "call TutorialManager.TutorialStartCheck", "call GameController.RightMoveStart", "frames 20");
        Assert.Equal("1/5", Step());
        // Pressing at 540 and dragging 40 pixels right completes the first step, so the counter
        // reads 2/5.
        Play.Run("frames 20", "call GameController.RightMoveEnd", "mouse down 540 576", "call GameController.FlickThrowDown", "frames 2", "mouse move 580 576", "frames 5");
        Assert.Equal("2/5", Step());
    }

    [Fact]
    public void StepsPassOnlyOnTheirMarksAMissedTimingRetriesAndTheNamedPlayerGoesToPractice()
    {
        ToDirectionStep();
        Play.Run("mouse move 608 576", "frames 5", "mouse move 607 432", "frames 5");
        Assert.Equal(("4/5", 4), (Step(), SaveData.TutorialPlayNumber));
        // Releasing after a one-second hold misses the timing, so the retry panel appears instead
        // of the throw counting.
        Play.Run("mouse move 463 432", "frames 5", "wait 1", "call GameController.FlickThrowUp", "mouse up 463 432", "frames 5");
        Assert.True(HomeTests.Shown("Canvas/TutorialManager/TutorialParent/TimingMissRetry"));

        // The retry repeats the drag with only seven frames before release, which completes the
        // throw and sets the play number to 5.
        Play.Run("call TutorialManager.TimingMissRetryButton", "mouse down 607 576", "call GameController.FlickThrowDown", "frames 2",
            "mouse move 607 432", "frames 5", "mouse move 463 432", "frames 7", "call GameController.FlickThrowUp", "mouse up 463 432", "wait 10");
        Assert.Equal(5, SaveData.TutorialPlayNumber);
        Play.Run("call TutorialManager.NameRegistertionActive", "call TutorialManager.NameRegistration");
        Assert.True(HomeTests.Shown("Canvas/TutorialManager/RegisterNameDialog"));

        Play.Run("type Canvas/TutorialManager/RegisterNameDialog/NameInput Ken", "call TutorialManager.NameRegistration", "wait 5");
        // Naming the player leaves the tutorial for a one-person Game scene with isTutorial off.
        Assert.Equal(("Game\n", "Ken", true, false), (Play.Run("scene"), SaveData.UserName, GameController.isOnePersonPlay, GameController.isTutorial));
    }

    [Fact]
    public void SkipGoesHomeWithTheTutorialDone()
    {
        ToDirectionStep();
        // Skipping mid-tutorial leaves the same state as finishing: TutorialEnd 1 and play number
        // 19.
        Assert.Equal("Home\n", Play.Run("call TutorialManager.TutorialSkip", "wait 5", "scene"));
        Assert.Equal((1, 19), (SaveData.TutorialEnd, SaveData.TutorialPlayNumber));
    }

    /// <summary>
    /// Takes the characters after TutorialParent/Guide up to the next slash, naming the guide that
    /// is listed.
    /// </summary>
    static string Guide() => Play.Run("texts").Split("TutorialParent/Guide")[1].Split('/')[0];

    [Fact]
    public void HomeGuideChainEndsAtTheOnlineMatchAndResumesAtItsSavedStep()
    {
        HomeTests.StartAtHome();
        (SaveData.TutorialEnd, SaveData.TutorialPlayNumber) = (0, 12);
        Play.Boot(Play.Folder);
        Play.Run("frames 1200");
        Assert.Equal("3", Guide());

        SaveData.TutorialPlayNumber = 7;
        Play.Run("scene Home", "frames 60");
        Assert.Equal("0", Guide());
        // Each call plus a six-second wait must produce empty output followed by the listed guide;
        // level-up leads straight to guide 11.
        foreach (var (tap, guide) in new[] { ("BoxSelect", "1"), ("UnlockStart", "2"), ("BoxOpen", "3"), ("EquipMoveButton", "4"), ("BallListOpenButton", "5"),
            ("BallItemSelectButton", "6"), ("ItemDialogActiveButton", "7"), ("ItemLevelUpButton", "8"), ("HomeMoveButton", "11") })
            Assert.Equal(guide, Play.Run("call HomeTutorialManager." + tap, "wait 6") + Guide());
        // The online match button ends the chain and opens the name dialog without a close button,
        // so a name is required.
        Play.Run("call HomeTutorialManager.OnlineMatchButton", "frames 5");
        Assert.Equal((1, 19), (SaveData.TutorialEnd, SaveData.TutorialPlayNumber));
        Assert.True(HomeTests.Shown("HomeCanvas/RegisterNameDialog") && !HomeTests.Shown("HomeCanvas/RegisterNameDialog/CloseButton"));
    }
}
