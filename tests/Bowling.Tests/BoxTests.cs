/*
 * Checks the Home screen's box slots end to end: how slots are shown, the unlock countdown,
 * opening with its tap-by-tap reveal, diamond unlock prices, the free, shop and match boxes, the
 * draw table and failed replies. Each test starts a returning player with HomeTests.StartAtHome,
 * drives the game through Play.Run commands, then reads client state (SaveData, BoxManager
 * statics, shown objects) and the server's JSON state. The helpers read the current user's row by
 * the save's generated id: its box slot string and the reward string of its latest box open, which
 * Drawn splits into (kind, id, count) entries. Dispose puts two of BoxManager's statics back to
 * their start values.
 */
using System;
using System.IO;
using System.Linq;
using JALNEDOR;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test and calls Dispose after it, so the reset runs once per
/// test, even when the test fails.
/// </summary>
public class BoxTests : IDisposable
{
    /// <summary>A new game process starts with these cleared.</summary>
    public void Dispose() => (BoxManager.OpenCountDown, BoxManager.boxOpenTypes) = (false, new int[4]);

    /// <summary>
    /// A property missing from the row reads as null through JObject's indexer, which the error
    /// test uses to check that nothing was opened.
    /// </summary>
    static JToken User() => Play.ServerState()["users"][SaveData.GenerateId];

    static string Slots() => (string)User()["box_reward_slot"];

    static bool Shown(string path) => HomeTests.Shown("HomeCanvas/" + path);

    /// <summary>
    /// Rows are split on '_' and columns on ','. Row 0 gives the kinds, and rows 1 and 2 give the
    /// ids and counts at the same index. Example: "0,1_0,0_7,3" gives (0,0,7) and (1,0,3). Only the
    /// last box_opens entry is read, and this throws if there are fewer than three rows or if row 1
    /// or 2 is shorter than row 0.
    /// </summary>
    static (int kind, int id, int count)[] Drawn()
    {
        var rows = ((string)User()["box_opens"].Last["reward"]).Split('_').Select(r => r.Split(',').Select(int.Parse).ToArray()).ToArray();
        return rows[0].Select((kind, i) => (kind, rows[1][i], rows[2][i])).ToArray();
    }

    /// <summary>
    /// Tests compare kind 0 totals against coins and kind 1 totals against diamonds.
    /// </summary>
    static int Sum(int kind) => Drawn().Where(d => d.kind == kind).Sum(d => d.count);

    const string Unlock = "call BoxInformation.UnLockStart";

    /// <summary>
    /// Brings up a slot's information dialog; on a slot whose unlock has run out, the same call
    /// opens the box, as OpenCreditsDrawShownTapByTap relies on.
    /// </summary>
    static string Check(int slot) => "call HomeManager.SlotInformationCheck " + slot;

    [Fact]
    public void SlotsShowBoxAndInformationMode()
    {
        HomeTests.StartAtHome();

        // The fresh save has a locked box with a 5 s unlock time in slot 0 and nothing in slot 1.
        Assert.Contains("Home/Boxes/Slot0/Box/LockIcons/Time: 5s", Play.Run("texts"));
        Assert.True(Shown("Home/Boxes/Slot1/EmptyIcons") && !Shown("Home/Boxes/Slot1/Box"));
        Play.Run(Check(0), "frames 30");
        Assert.True(Shown("BoxInformationDialog/UnLockSelect") && !Shown("BoxInformationDialog/NowOpen"));
    }

    [Fact]
    public void UnlockCountsDownToOpenable()
    {
        HomeTests.StartAtHome();
        // Cleared here so the unlock sound found at the end can only come from this test's
        // countdown.
        AudioSource.Played.Clear();

        Play.Run(Check(0), Unlock, "frames 90");

        Assert.StartsWith("13,0,0,0_1,0,0,0_", Slots());
        Assert.Contains("Slot0/Box/UnLockIcons/Time: 00:00:04", Play.Run("texts"));
        // Four more seconds bring the countdown to zero, which swaps the slot to its open icons
        // and plays the unlock sound.
        Play.Run("wait 4");
        Assert.True(Shown("Home/Boxes/Slot0/Box/OpenIcons"));
        Assert.Contains("SE_boxunlock", AudioSource.Played);
    }

    [Fact]
    public void UnsentCountdownWithoutSavedTimeRestartsAtLoad()
    {
        HomeTests.StartAtHome();
        Play.Run(Check(0), Unlock, "frames 10");
        (SaveData.BoxOpenTime, SaveData.BoxDateSendCheck) = (string.Empty, 1);
        Play.Boot(Play.Folder);
        Assert.Contains("Slot0/Box/UnLockIcons/Time: 00:00:0", Play.Run("frames 240", "texts"));
    }

    [Fact]
    public void OpenCreditsDrawShownTapByTap()
    {
        // Starting with 0 coins makes the coin check below show that the coins came from the draw.
        HomeTests.StartAtHome(coins: 0);
        // Waits 6 s so the 5 s unlock has run out; the second check then opens the box.
        Play.Run(Check(0), Unlock, "wait 6", Check(0), "wait 2");

        // The reveal's counter reads "/N", with N the number of entries the server drew.
        Assert.Contains("BoxOpenPerformance/Of: /" + Drawn().Length, Play.Run("texts"));
        Assert.True(SaveData.CoinCount >= Sum(0));
        // At most 20 taps, so a reveal that never ends fails the next assertion instead of looping
        // forever.
        for (int i = 0; i < 20 && Shown("BoxOpenPerformance"); i++) Play.Run("call BoxOpenPerformance.ScreenTap", "wait 1");
        Assert.False(Shown("BoxOpenPerformance"));
        // After the last reveal, slot 0 is empty again.
        Assert.StartsWith("0,0,0,0_0,0,0,0_", Slots());
    }

    [Fact]
    public void DiamondPerTenMinutesRoundedUpTooFewRefused()
    {
        HomeTests.StartAtHome();
        (BoxManager.BoxIDs[1], BoxManager.BoxIDs[2]) = (1, 2);
        Play.Run(Check(0), Unlock, "frames 10");

        // Labels price the remaining time at one diamond per started ten minutes. Slot 0 has about
        // 5 s left, and 5 / 600 rounded up is 1.
        Assert.Contains("OtherUnlock/DiamondButton/Text: ×2", Play.Run(Check(1), "texts"));
        Assert.Contains("OtherUnlock/DiamondButton/Text: ×18", Play.Run(Check(2), "texts"));
        Assert.Contains("NowOpen/DiamondButton/Text: ×1", Play.Run(Check(0), "texts"));

        // One diamond against a price of 2 is refused: the failure dialog opens, and both the slot
        // and the balance stay as they were.
        SaveData.Diamond = 1;
        Play.Run(Check(1), "call BoxInformation.UseDiaUnLock", "frames 10");
        Assert.True(Shown("DiamondFailureDialog"));
        Assert.Equal((1, 1), (BoxManager.BoxIDs[1], SaveData.Diamond));

        SaveData.Diamond = 2;
        // With exactly 2 diamonds the box opens at once. The slot is cleared, and the balance is 2
        // - 2 plus the diamonds the draw gave.
        Play.Run(Check(1), "call BoxInformation.UseDiaUnLock", "frames 10");
        Assert.Equal((0, Sum(1)), (BoxManager.BoxIDs[1], SaveData.Diamond));
    }

    [Fact]
    public void FreeBoxOpensLaneBoxThenCountsDown()
    {
        HomeTests.StartAtHome();
        Assert.True(Shown("Home/FreeBox/FreeBoxOn"));

        Play.Run("call BoxManager.FreeBox", "wait 2");

        // The free box is the first id in the comma list of boxIDs for the highest lane reached,
        // and it is opened on the server right away.
        Assert.Equal(MstDatas.StageMsts[SaveData.StageMax].boxIDs.Split(',')[0], (string)User()["box_opens"][0]["boxid"]);
        // The 3 s margin covers the 2 s waited plus the countdown's rounding.
        Assert.True(Shown("Home/FreeBox/FreeBoxOff") && FreeBoxParent.CountDownTime > ServerSave.FreeBoxRecoverySecond - 3);
    }

    [Fact]
    public void ShopBoxBoughtWithDiamondsIsOpened()
    {
        HomeTests.StartAtHome();
        SaveData.Diamond = 100;

        // Tab 2 is the shop; the purchase goes through the first shop node.
        Play.Run("call HomeManager.HomeSelect 2", "frames 30", "tap BoxShop/BoxShopNode(Clone)", "call BoxShop.BoxPurchase", "wait 2");

        // The expected box is the one for the highest lane whose type is the shop's first entry;
        // BoxShopMst row 1 holds the matching diamond price.
        var box = MstDatas.BoxMstList.First(b => b.r == SaveData.StageMax && b.bt == MstDatas.BoxShopMst[0][0]);
        Assert.Equal(box.i, (int)User()["box_opens"][0]["boxid"]);
        Assert.Equal(100 - MstDatas.BoxShopMst[1][0] + Sum(1), SaveData.Diamond);
    }

    [Fact]
    public void MatchBoxTakesFirstFreeSlot()
    {
        HomeTests.StartAtHome();
        UnityEngine.Object.FindObjectOfType<HomeManager>().BotGameButton(); // shown only in debug mode
        Play.Run("wait 3");

        // The win reward's box goes to the first free slot. Slot 0 still holds the starting box,
        // so it lands in slot 1, whose id is the second value of the slot string's first group.
        UnityEngine.Object.FindObjectOfType<BattleReward>().GetWinBattleReward(out var id);
        UnityEngine.Object.FindObjectOfType<GameController>().TitleButton();
        Play.Run("wait 5");

        Assert.StartsWith("13," + id + ",0,0_", Slots());
        Assert.True(Shown("Home/Boxes/Slot1/Box/LockIcons"));
    }

    [Fact]
    public void DrawFollowsTableMaxedItemsTurnToCoins()
    {
        HomeTests.StartAtHome();
        var seed = Play.Seed();
        // Fixes the bt -1 box row to exactly 7 coins, 3 diamonds and 5 cards, with rare1 0 and
        // rare2 100, which the assertion below expects to give only rarity 2 cards. It then
        // reboots with that seed so the tables are reloaded.
        var table = seed["boxMstList"].First(b => (int)b["bt"] == -1);
        foreach (var (field, value) in new[] { ("cmin", 7), ("cmax", 7), ("dmin", 3), ("dmax", 3), ("card", 5), ("rare1", 0), ("rare2", 100) }) table[field] = value;
        Play.Boot(Play.Folder, seed: seed);
        Play.Run("frames 1200");
        // Records every item at the level this test treats as maxed, so each drawn card is turned
        // into coins instead of an item.
        foreach (var m in MstDatas.EquipmentsMsts) SaveData.EquipmentLevelRecord(m.id, 10);
        foreach (var m in MstDatas.BallMsts) SaveData.BallLevelRecord(m.id, 10);
        foreach (var m in MstDatas.CharacterMsts) SaveData.CharacterLevelRecord(m.id, 1);
        var (coins, diamonds) = (SaveData.CoinCount, SaveData.Diamond);

        BoxManager.boxOpenTypes[0] = 2;
        Play.Run(Check(0), "frames 10");

        var cards = Drawn().Where(d => d.kind >= 2).ToArray();
        Assert.Equal((7, 3, 5), (Sum(0), Sum(1), cards.Sum(d => d.count)));
        Assert.All(cards, d => Assert.Equal(2, d.kind == 2 ? MstDatas.CharacterMsts[d.id - 1].rarity : d.kind == 3 ? MstDatas.EquipmentsMsts[d.id - 1].rarity : MstDatas.BallMsts[d.id - 1].rarity));
        // Each maxed card pays BoxShopMst[1][2] / 2 coins with integer division; if that entry
        // were 31, the five cards would add 5 × 15 = 75.
        Assert.Equal((diamonds + 3, coins + 7 + 5 * (MstDatas.BoxShopMst[1][2] / 2)), (SaveData.Diamond, SaveData.CoinCount));
    }

    [Fact]
    public void ErrorReplyAbortsFailureShowsErrorDialog()
    {
        HomeTests.StartAtHome();
        // Adds a box whose id is one past the last in the client's table.
        var unknown = new BoxMstDto { i = MstDatas.BoxMstList.Count + 1 };
        MstDatas.BoxMstList.Add(unknown);
        (BoxManager.BoxIDs[1], BoxManager.boxOpenTypes[1]) = (unknown.i, 2);
        var coins = SaveData.CoinCount;

        // The failed open leaves coins and the slot untouched, shows neither the reveal nor an
        // error dialog, and records no open on the server.
        Play.Run(Check(1), "frames 10");
        Assert.Equal((coins, unknown.i), (SaveData.CoinCount, BoxManager.BoxIDs[1]));
        Assert.False(Shown("BoxOpenPerformance") || Shown("CommunicationErrorDialog") || User()["box_opens"] != null);

        // With the server off, even a plain unlock shows the communication error dialog, unlike
        // the error reply above.
        Play.Server(false);
        Play.Run(Check(0), Unlock, "frames 10");
        Assert.True(Shown("CommunicationErrorDialog"));
    }
}
