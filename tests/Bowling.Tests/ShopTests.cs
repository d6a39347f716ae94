/*
 * Exercises the shop and the currencies for a player who already has a save. AtShop raises the
 * rate to lane 2's open rate and restarts so the shop opens, and Reboot restarts on the same
 * folder. The helpers read the user's record from the server's JSON file. Sale, Price, Marked and
 * Covering turn that record and the scene into the values the assertions compare. Static switches
 * set by a test are reset in finally or before a restart.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CF.Purchase4.Android.Consumable;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop tab and the currencies, from the start as a returning player.</summary>
public class ShopTests
{
    // Lane 2 opens: the daily shop opens and its popup moves to the shop
    static void AtShop()
    {
        // StartAtHome(100) leaves 100 coins, which is why the shortfall below is the price minus
        // 100.
        HomeTests.StartAtHome(100);
        SaveData.AllRate = MstDatas.StageMsts[1].openRate;
        Reboot();
    }

    static void Reboot()
    {
        Play.Boot(Play.Folder);
        // 1200 frames is the time the tests give a start to reach Home.
        Play.Run("frames 1200");
    }

    static JObject User() => (JObject)Play.ServerState()["users"][SaveData.GenerateId];

    /// <summary>
    /// A user without history gives null, and null == true is false.
    /// </summary>
    static bool Logged(string action) => User()["history"]?.Any(h => (string)h["action"] == action) == true;

    // The stored daily sale: numbers, rarities, buy counts, sold-outs
    static int[][] Sale() => ((string)User()["daily_sale"]).Split('_').Take(4).Select(p => p.Split(',').Select(int.Parse).ToArray()).ToArray();

    /// <summary>
    /// For "1,1,2_0,1,2_5,3,1_1,0,0_&lt;time&gt;", Sale gives rarities {0,1,2} and counts {5,3,1},
    /// so item 0 costs ShopPrice[0] × 5. Take(4) drops the time.
    /// </summary>
    static int Price(int[][] sale, int i) => MstDatas.ShopPrice[sale[1][i]] * sale[2][i];

    /// <summary>
    /// Returns the index, among this shop's items in scene order, of the first item whose Marker is
    /// active. It returns -1 when none is marked.
    /// </summary>
    static int Marked(string shop) => StandIn.SceneObjects.Where(g => g.name == "ItemOriginal(Clone)" && g.transform.parent.name == shop)
        .ToList().FindIndex(g => g.transform.Find("Marker").gameObject.activeSelf);

    /// <summary>
    /// Returns the first pack whose amount is at least the shortfall, or -1 when none covers it.
    /// </summary>
    static int Covering(int[] packs, int shortfall) => Array.FindIndex(packs, g => g >= shortfall);

    [Fact]
    public void DailyItemSellsForItsPriceOrMarksTheCoinPackForTheShortfall()
    {
        AtShop();
        Assert.True(HomeTests.Shown("HomeCanvas/Shop"));
        var sale = Sale();
        int price = Price(sale, 0), exp = SaveData.EquipmentExpLoad(2);
        Assert.Equal("3_2", MstDatas.DailyShopLineup[sale[1][0]][sale[0][0]]);

        Play.Run("tap Daily/Content/ItemShopNode(Clone)");
        // With 100 coins the item can't be afforded, so the failure dialog opens.
        Assert.True(HomeTests.Shown("HomeCanvas/CoinFailureDialog"));
        Play.Run("call HomeManager.CoinShopMarkingMove");
        Assert.Equal(Covering(CoinShopManager.GetArray, price - 100), Marked("CoinShop"));

        SaveData.CoinCount = 5000;
        Play.Run("tap Daily/Content/ItemShopNode(Clone)", "tap BuySelect/BuyButton", "wait 4");
        Assert.Equal(5000 - price, SaveData.CoinCount);
        // The bought count adds to equipment 2's experience, and the item is flagged sold out.
        Assert.Equal(exp + sale[2][0], SaveData.EquipmentExpLoad(2));
        Assert.Equal(1, Sale()[3][0]);
        Assert.True(Logged("InsertShopDaily"));
    }

    [Fact]
    public void NextDayRedrawSkipsLockedOrMaxedItemsAndPricesByCount()
    {
        AtShop();
        var state = Play.ServerState();
        // Dating the stored sale yesterday makes the next start draw a new lineup.
        state["users"][SaveData.GenerateId]["daily_sale"] = "1,1,2_0,1,2_5,3,1_1,0,0_" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
        File.WriteAllText(Path.Combine(Play.Folder, "server", "server.json"), state.ToString());
        SaveData.EquipmentLevelRecord(3, 10);
        Reboot();
        Assert.True(HomeTests.Shown("HomeCanvas/Home"));

        var sale = Sale();
        Assert.Equal(new[] { 3, 3, 4 }, sale[0]);
        Assert.Equal(new[] { 0, 0, 0 }, sale[3]);
        var prices = Regex.Matches(Play.Run("call HomeManager.HomeSelect 2", "texts"), @"Selling/Price: (\d+)").Select(m => int.Parse(m.Groups[1].Value));
        // The shown prices must match rarity price × count for each of the three slots.
        Assert.Equal(Enumerable.Range(0, 3).Select(i => Price(sale, i)), prices);

        var stored = (string)User()["daily_sale"];
        SaveData.DailySaleSendCheck = 1; // an update left unsent: the start reads the saved lineup
        Reboot();
        Assert.Equal(stored, (string)User()["daily_sale"]);
        Reboot();
        // Neither restart redraws; both keep the stored lineup.
        Assert.Equal(stored, (string)User()["daily_sale"]);
    }

    [Fact]
    public void CoinPackCostsDiamondsCountsUpOrMarksTheDiamondPack()
    {
        HomeTests.StartAtHome(1000);
        SaveData.Diamond = 200;
        Play.Run("call HomeManager.HeaderCoinShopMove", "tap CoinShop/ItemOriginal(Clone)", "call CoinShopManager.ConfirmButton", "frames 5");
        // The first pack costs 120 diamonds (200 down to 80) and adds 500 coins.
        Assert.Equal((1500, 80), (SaveData.CoinCount, SaveData.Diamond));
        Func<int> shown = () => int.Parse(Regex.Match(Play.Run("texts"), @"Header/Coin: (\d+)").Groups[1].Value);
        // The header counts up: it is partway right after the purchase and reaches 1500 after 120
        // more frames.
        Assert.InRange(shown(), 1001, 1499);
        Play.Run("frames 120");
        Assert.Equal(1500, shown());
        Assert.True(Logged("InsertDiamondUse"));

        Play.Run("tap CoinShop/ItemOriginal(Clone)#3", "call CoinShopManager.ConfirmButton");
        Assert.True(HomeTests.Shown("HomeCanvas/CoinFailureShopDialog") && SaveData.Diamond == 80);
        Play.Run("call CoinShopManager.PurchaseShopOpenButton");
        // The failing pack is priced by PriceArray[2]. The marked diamond pack is the first one
        // covering the shortfall from the 80 diamonds held.
        Assert.Equal(Covering(PurchaseShopManager.GetArray, CoinShopManager.PriceArray[2] - 80), Marked("DiamondShop"));
    }

    [Fact]
    public void UnpaidPurchaseChangesNothingPaidCreditsWithAnalytics()
    {
        HomeTests.StartAtHome();
        Play.Run("call HomeManager.HeaderDiamondShopMove", "tap DiamondShop/ItemOriginal(Clone)", "frames 2");
        Assert.True(HomeTests.Shown("HomeCanvas/PurchaseFailureDialog"));
        Assert.True(SaveData.Diamond == 0 && !Logged("InsertDiamondGet"));

        // The paid flag is on for this one tap only and is reset in finally.
        ProductBuyer.StandInPaid = true;
        try { Play.Run("tap DiamondShop/ItemOriginal(Clone)", "frames 2"); }
        finally { ProductBuyer.StandInPaid = false; }
        Assert.Equal(PurchaseShopManager.GetArray[0], SaveData.Diamond);
        Assert.True(Logged("InsertDiamondGet"));
        // The newest analytics call carries the product name as its third argument.
        Assert.Equal(PurchaseShopManager.ProductName[0], GoogleAnalytics.Calls.Last()[2]);
        Assert.NotEmpty(AppsFlyerManager.Calls.Concat(IGAWorksManager.Calls));
    }

    [Fact]
    public void VideoAdPaysCoinsAndTurnsTheButtonOffUntilRecovery()
    {
        HomeTests.StartAtHome(1000);
        Assert.Contains("MainManager/Loading/Text: 通信中", Play.Run("call VideoCoinParent.AdCoinDialogOpen", "call HomeManager.VideoCoinGet", "texts"));
        var screen = Play.Run("wait 3", "texts");
        Assert.DoesNotContain("通信中", screen);
        Assert.Equal(1000 + VideoCoinParent.VideoGetCoinNum, SaveData.CoinCount);
        Assert.Equal(ServerSave.VideoCoinMaxCount - 1, SaveData.VideoCoinCheckCount);
        Assert.Contains("VideoCoinGetDialog/Message:", screen);
        // the recovery wait, or the time left to the daily reset when that comes first
        var left = Math.Min(ServerSave.VideoCoinRecoverySecond, (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds);
        // The shown time may be up to 10 seconds under the expected wait and 1 over. For a
        // 3600-second recovery at 23:30, the expected wait is 1800.
        Assert.InRange(TimeSpan.Parse(Regex.Match(screen, @"RewardCoinOff/Time: (\S+)").Groups[1].Value).TotalSeconds, left - 10, left + 1);
        Assert.False(HomeTests.Shown("HomeCanvas/Home/VideoCoin/RewardCoinButton"));
        Assert.True(Logged("InsertVideo"));
    }

    [Fact]
    public void GiftIsReceivedAndTheListReloads()
    {
        HomeTests.StartAtHome(1000);
        var screen = Play.Run("tap Header/GiftButton", "tap GiftIndex(Clone)/GetButton", "frames 2", "texts");
        // Coins grow by the first seeded present's volume, and the server records present "1".
        Assert.Equal(1000 + (int)Play.Seed()["presents"][0]["element_volume"], SaveData.CoinCount);
        Assert.NotNull(User()["presents"]["1"]);
        Assert.Matches(@"GiftIndex\(Clone\)/getTimeLabel: \d{4}-", screen);
    }

    [Fact]
    public void IncentiveShowsOnceYesOpensItsUrlAndPays()
    {
        IncentiveManager.Shown = false;
        HomeTests.StartAtHome(1000);
        Assert.True(HomeTests.Shown("HomeCanvas/Incentive/Dialog"));
        Play.Run("call IncentiveManager.Yes");
        var incentive = Play.Seed()["incentive"];
        Assert.Equal((string)incentive["url"], StandIn.LastOpenedUrl);
        Assert.Equal(1000 + (int)incentive["incentiveVolume"], SaveData.CoinCount);

        IncentiveManager.Shown = false;
        Reboot();
        // Shown is cleared before the restart too, so this static flag alone does not explain the
        // dialog staying hidden.
        Assert.False(HomeTests.Shown("HomeCanvas/Incentive/Dialog"));
    }

    [Fact]
    public void AdSampleShowsItsListedAdfurikunVideoAndLogsEvents()
    {
        Play.Boot(Play.NewFolder(), serverReachable: false);
        var log = Play.Run("scene AdSample", "call AdMainSample.Load", "call AdMainSample.Show", "frames 2", "texts");
        foreach (var e in new[] { "LoadAd", "OnAdLoaded", "ShowAd", "OnAdOpening", "OnAdRewarded", "OnAdClosed" })
            Assert.Contains("AdfurikunMovieNativeAdView : " + e, log);
        // Tapping the switch button leaves no log line in the dump.
        Assert.DoesNotContain("/Log:", Play.Run("tap SwitchButton", "texts"));
    }
}
