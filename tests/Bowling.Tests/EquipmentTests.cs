/*
 * Drives the Home scene's equipment tab through Play.Run taps and calls, and checks the results in
 * SaveData, PlayerParameter, PlayerPrefs, the shown texts and the renderers' materials. Most tests
 * start from GloveList, whose two owned gloves carry known exp and level data, so list order, item
 * information, costs and level-up can be traced against fixed numbers. Level-up is also checked on
 * the server through the current user's last history record. At finds a component by its path
 * under HomeCanvas.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Home scene's equipment tab: item lists, equip, item info, level-up, hair colour.</summary>
public class EquipmentTests
{
    /// <summary>At Home with glove 1 (exp 2: enough for level 2) and glove 4 at level 3, on the glove list.</summary>
    static void GloveList(int coins = 1000)
    {
        HomeTests.StartAtHome(coins);
        SaveData.EquipmentExpRecord(1, 2);
        SaveData.EquipmentLevelRecord(4, 3);
        Play.Run("call IncentiveManager.No", "call HomeManager.HomeSelect 1", "frames 30", "tap PartsList/Glove", "frames 30");
    }

    static T At<T>(string path) => GameObject.Find("HomeCanvas/" + path).GetComponent<T>();

    [Fact]
    public void ItemListShowsOwnedItemsFirstWithTheirLevel()
    {
        GloveList();

        var content = GameObject.Find("HomeCanvas/Equipment/ScrollGlove/Content").transform;
        // Only the two owned gloves get nodes, with glove 1 ahead of glove 4.
        Assert.Equal(new[] { 1, 4 }, Object.FindObjectsOfType<ItemSelectNode>().Select(n => n.GetItemId));
        // They are also the first two children of the list's content.
        Assert.Equal(new[] { 1, 4 }, new[] { 0, 1 }.Select(i => content.GetChild(i).GetComponent<ItemSelectNode>().GetItemId));
        // Glove 4's node shows its recorded level 3.
        Assert.Contains("ScrollGlove/Content/ItemNode(Clone)/Level: 3", Play.Run("texts"));
    }

    [Fact]
    public void EquipSavesTheItemAppliesItsLevelStatsRebuildsTheModelAndGauges()
    {
        GloveList();
        Play.Run("call HomeManager.HomeSelect 0", "frames 30");
        var body = At<Renderer>("Home/Character/Model/master/body");
        // Kept to compare by reference after equipping, since a rebuilt model gives a different
        // texture object.
        var glove = body.materials[1].GetTexture("_BaseMap");
        // "#2" picks the second node, glove 4, which is then set through the confirmation balloon.
        Play.Run("call HomeManager.HomeSelect 1", "frames 30", "tap PartsList/Glove", "tap ItemNode(Clone)/SelectButton#2", "tap ItemCheckBalloon/SetButton", "frames 30");

        Assert.Equal(4, SaveData.GloveID);
        Assert.Equal(4, PlayerParameter.MyCharacterID[3]);
        // Glove 4 at level 3 gives power 5, curve 1.3 and control 1.3.
        Assert.Equal(new[] { 5f, 1.3f, 1.3f }, new[] { PlayerParameter.GlovePower, PlayerParameter.GloveCurve, PlayerParameter.GloveControl });
        Assert.NotSame(glove, body.materials[1].GetTexture("_BaseMap"));
        // The power gauge is filled to the player's power over 15, compared to 4 decimal places.
        Assert.Equal(PlayerParameter.MyParameterCheck[0] / 15, At<Image>("Equipment/playerStatusCheck/powerAddGauge").fillAmount, 4);
    }

    [Fact]
    public void ItemInfoShowsNameByLanguageLevelExpStatsAndCost()
    {
        GloveList();

        // Glove 4 has 0 of the 8 exp needed for its next level, which costs 150 coins; its power
        // gauge is filled to 5/12.
        var screen = Play.Run("tap ItemNode(Clone)/DetailsButton", "frames 10", "texts");
        Assert.Contains("ItemInformationDialog/itemNameText: グローブ4", screen);
        Assert.Contains("ItemInformationDialog/levelText: 3", screen);
        Assert.Contains("ItemInformationDialog/expCheckText: 0 / 8", screen);
        Assert.Contains("ItemInformationDialog/EquipParent/LevelUpButton/UseCoin: 150", screen);
        Assert.Equal(5f / 12, At<Image>("ItemInformationDialog/powerGaugeImage").fillAmount, 4);

        // After switching language from the settings, the same dialog shows the English name.
        Assert.Contains("ItemInformationDialog/itemNameText: Glove 4",
            Play.Run("tap Header/SettingButton", "call SettingDialog.LanguageChange", "tap ItemNode(Clone)/DetailsButton", "texts"));
    }

    [Fact]
    public void LevelUpTakesExpAndCoinsTellsTheServerAndPerformanceCloses()
    {
        GloveList();

        // Glove 1's 2 exp are enough for level 2 at 5 coins: 1000 - 5 = 995, and its exp goes back
        // to 0.
        Play.Run("tap ItemNode(Clone)/LevelUpButton", "wait 1");

        Assert.Equal((2, 0, 995), (SaveData.EquipmentLevelLoad(1), SaveData.EquipmentExpLoad(1), SaveData.CoinCount));
        // The server's latest history entry for this user records the level-up with the item, the
        // new level, the coins used and the coins left.
        var record = Play.ServerState()["users"][SaveData.GenerateId]["history"].Last;
        Assert.Equal("InsertLevelUp 1 2 5 995", string.Join(" ", new[] { "action", "item_id", "item_level", "use_coin", "rest_coin" }.Select(k => (string)record[k])));
        Assert.True(HomeTests.Shown("HomeCanvas/Equipment/LevelUp/Performance"));
        // Two taps step the performance to its end and close it.
        Play.Run("call LevelUpPerformance.TapAction", "call LevelUpPerformance.TapAction", "wait 1");
        Assert.False(HomeTests.Shown("HomeCanvas/Equipment/LevelUp/Performance"));
    }

    [Fact]
    public void LevelUpCostsTheListedCoinsAndStopsAtTen()
    {
        // Four coins are one short of the 5 the level-up costs, so the shortage dialog opens and
        // the level and coins stay as they were.
        GloveList(coins: 4);
        Play.Run("tap ItemNode(Clone)/LevelUpButton", "frames 10");
        Assert.True(HomeTests.Shown("HomeCanvas/CoinFailureDialog"));
        Assert.Equal((1, 4), (SaveData.EquipmentLevelLoad(1), SaveData.CoinCount));

        // Starting from level 9 with 800 exp, the two taps end at level 10 with exp 0, and coins
        // fall from 10000 to 2000.
        SaveData.CoinCount = 10000;
        SaveData.EquipmentLevelRecord(1, 9);
        SaveData.EquipmentExpRecord(1, 800);
        Play.Run("tap ItemNode(Clone)/LevelUpButton", "wait 1", "tap ItemNode(Clone)/LevelUpButton", "wait 1");
        Assert.Equal((10, 0, 2000), (SaveData.EquipmentLevelLoad(1), SaveData.EquipmentExpLoad(1), SaveData.CoinCount));
    }

    [Fact]
    public void EquipWritesEachTypesSaveKey()
    {
        HomeTests.StartAtHome();
        // Owned characters 6, 2 and 10, equipment 2, 10 and 18, and ball 2 are what PartsSet(1)
        // picks on the lists, as asserted below.
        foreach (var id in new[] { 6, 2, 10 }) SaveData.CharacterLevelRecord(id, 1);
        foreach (var id in new[] { 2, 10, 18 }) SaveData.EquipmentLevelRecord(id, 5);
        SaveData.BallLevelRecord(2, 5);
        Play.Run("call IncentiveManager.No", "call HomeManager.HomeSelect 1");

        var em = Object.FindObjectOfType<EquipmentManager>();
        foreach (var parts in new[] { "Head", "Face", "Body", "Glove", "Accessory", "Shoes", "Ball" })
        {
            Play.Run("tap PartsList/" + parts);
            em.PartsSet(1);
        }

        var keys = new[] { "CharacterHead", "CharacterFace", "CharacterBody", "Glove", "Accessory", "Shoes", "Ball" };
        // Each part is saved under its own key ending in IDSave.
        Assert.Equal(new[] { 6, 2, 10, 2, 10, 18, 2 }, keys.Select(k => PlayerPrefs.GetInt(k + "IDSave")));
        // The player's power after the set is the sum the test expects from the chosen parts: 3.6
        // + 1.8 + 1.8 + 5.2 = 12.4.
        Assert.Equal(3.6f + 1.8f + 1.8f + 5.2f, PlayerParameter.MyParameterCheck[0], 4);
    }

    [Fact]
    public void SavedItemsWithoutALevelAreSetAtLevelOne()
    {
        HomeTests.StartAtHome();
        (SaveData.GloveID, SaveData.BallID) = (4, 2);
        Play.Boot(Play.Folder);
        Play.Run("frames 240");
        Assert.Equal((4f, 4f), (PlayerParameter.GlovePower, PlayerParameter.BallPower));
    }

    [Fact]
    public void TappingThePreviewTurnsTheFacesButNotToTheClosedOne()
    {
        HomeTests.StartAtHome();
        var character = At<CharacterModelController>("Home/Character");
        Play.Run("call IncentiveManager.No", "call HomeManager.HomeSelect 1", "frames 30");

        // Each tap on the preview moves to the next face; three taps give Smile, Sad and Normal.
        var faces = Enumerable.Range(0, 3).Select(_ => { Play.Run("tap Equipment/ModelCheck"); return character.NowFaceType; }).ToArray();

        Assert.Equal(new[] { ModelInformation.FaceType.Smile, ModelInformation.FaceType.Sad, ModelInformation.FaceType.Normal }, faces);
    }

    [Fact]
    public void HairColourIsSavedAndColoursTheModels()
    {
        HomeTests.StartAtHome();
        Play.Run("call IncentiveManager.No", "call HomeManager.HomeSelect 1", "frames 30");

        // HairColor3 stores colour number 3 both in the save and in the player parameters.
        At<HearColorSet>("Equipment/HairColor3").ColorChange();

        Assert.Equal((3, 3), (SaveData.HearColorNumber, PlayerParameter.MyHearColor));
        // The head's second material gets a red channel of 3/7; the same colour reaches the Home
        // model's head after switching tabs.
        Assert.Equal(new Color(3 / 7f, 0, 0), At<Renderer>("Equipment/ModelCheck/Head").materials[1].GetColor("_BaseColor"));
        Play.Run("call HomeManager.HomeSelect 0", "frames 30");
        Assert.Equal(new Color(3 / 7f, 0, 0), At<Renderer>("Home/Character/Model/master/head").materials[1].GetColor("_BaseColor"));
    }
}
