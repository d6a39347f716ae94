// The Home scene's equipment page (the scene file is not here).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the equipment page and hands its parts to em: the model preview, seven parts list
    /// buttons with seven matching scroll parents, four hair colour buttons and the item node
    /// template. em is filled last, after every named member is set.
    /// </summary>
    static void EquipmentPage(GameObject page, EquipmentManager em, PartsModelOriginalList list)
    {
        var check = Build.Obj("ModelCheck", page);
        var mc = check.AddComponent<ModelCheck>();
        // Tapping the preview object runs em.FaceTypeChange.
        Build.Add<Button>(check).onClick.AddListener(em.FaceTypeChange);
        Build.Set(mc, "headModel", Mesh<SkinnedMeshRenderer>(check, "Head", 2));
        Build.Set(mc, "bodyModel", Mesh<SkinnedMeshRenderer>(check, "Body", 3));
        Build.Set(mc, "ballCheck", Mesh<MeshRenderer>(check, "Ball", 1));
        var partsRoot = Build.Obj("PartsList", page);
        Build.Set(em, "partsListButtons", Enumerable.Range(0, 7).Select(i =>
        {
            // The cast makes each button's name the ItemType member name for i, or the number
            // itself if no member has that value. The third argument counts up from 264: i = 0
            // gives "264", i = 6 gives "270".
            var b = Btn(partsRoot, ((ItemType)i).ToString(), (264 + i).ToString(), null);
            var plb = b.gameObject.AddComponent<PartsListButton>();
            plb.PartsType = (ItemType)i;
            Build.Set(plb, "equipmentManager", em);
            // The frame image is on the button's own object, not on a child.
            Build.Set(plb, "myFrameImage", Build.Add<Image>(b.gameObject));
            b.onClick.AddListener(plb.ItemListButton);
            return plb;
        }).ToArray());
        Build.Set(em, "itemSelectParents", Enumerable.Range(0, 7).Select(i =>
            Build.Add<ItemScrollParent>(Build.Obj("Scroll" + (ItemType)i, page), s => Build.Set(s, "scrollContent", Build.Obj("Content", s.gameObject)))).ToArray());
        Build.Set(em, "hearColorSets", Enumerable.Range(0, 4).Select(i =>
        {
            var h = Btn(page, "HairColor" + i, null, null);
            var hc = h.gameObject.AddComponent<HearColorSet>();
            Build.Set(hc, "equipmentManager", em);
            // colorNumber is the index 0 to 3 that Select passes to each call, so every button
            // keeps its own number.
            Build.Set(hc, "colorNumber", i);
            Build.Set(hc, "selectFrame", Build.Obj("SelectFrame", h.gameObject, false));
            h.onClick.AddListener(hc.ColorChange);
            return hc;
        }).ToArray());
        var node = Build.Obj("ItemNode", page, false).AddComponent<ItemSelectNode>();
        // The same three sprite fields as the shop's ItemShopNode, with three null entries each.
        foreach (var sprites in new[] { "frames", "nonExpFrame", "rarityIcons" }) Build.Set(node, sprites, new Sprite[3]);
        Build.Set(node, "itemSelectNodeCheck", true);
        Build.Set(node, "selectButton", Btn(node.gameObject, "SelectButton", null, node.ItemSelectCheck));
        Build.Set(node, "detailsButton", Btn(node.gameObject, "DetailsButton", "262", node.ItemInformationCheck));
        var levelUp = Set(node, "levelUpButton", Btn(node.gameObject, "LevelUpButton", "261", node.ItemLevelUp));
        Build.Set(node, "levelUpNeedCoin", Label(levelUp.gameObject, "Coin", ""));
        // The true argument also finds buttons on inactive objects. Skip(1) keeps the first one
        // found and deactivates the rest, such as the details and level-up buttons. The balloon's
        // SetButton is built after this line, so it is not hidden here.
        foreach (var b in node.GetComponentsInChildren<Button>(true).Skip(1)) b.gameObject.SetActive(false);
        var balloon = Build.Obj("ItemCheckBalloon", node.gameObject, false);
        Btn(balloon, "SetButton", "201", node.NodeSelectButton);
        Build.Set(node, "itemCheckBalloon", balloon);
        Build.Set(node, "levelText", Label(node.gameObject, "Level", ""));
        Build.Fill(node);
        Build.Set(em, "nodeOriginal", node);
        Build.Set(em, "partsModelOriginalList", list);
        Build.Set(em, "modelCheck", mc);
        Build.Set(em, "levelUpPerformance", LevelUpPage(page));
        // The ItemInformationDialog is searched for among the page's parent's children, inactive
        // ones included, so that dialog must already exist there before this method runs.
        InfoPage(page.transform.parent.GetComponentInChildren<ItemInformationDialog>(true));
        Build.Fill(em);
    }

    /// <summary>The item dialog's equip and level-up buttons (the filter over level-up when exp is short), the daily shop's buy button, its rarity icons.</summary>
    static void InfoPage(ItemInformationDialog info)
    {
        var d = info.gameObject;
        Build.Set(info, "raritySprite", Sprites(3));
        // EquipParent groups the set and level-up buttons with the filter button.
        var equip = Set(info, "equipParent", Build.Obj("EquipParent", d));
        Build.Set(info, "setButton", Btn(equip, "SetButton", "201", info.ItemSet));
        var levelUp = Set(info, "levelUpButton", Btn(equip, "LevelUpButton", "261", info.ItemLevelUp));
        Build.Set(info, "useCoinText", Value(levelUp.gameObject, "UseCoin", "16"));
        // This button has no caption, sits beside level-up in EquipParent, and its tap runs
        // NotEnoughExpActive.
        Build.Set(info, "levelUpButtonFilter", Btn(equip, "LevelUpButtonFilter", null, info.NotEnoughExpActive));
        var daily = Set(info, "dailyParent", Build.Obj("DailyParent", d));
        var buy = Set(info, "buySelect", Build.Obj("BuySelect", daily));
        Build.Set(info, "getExpText", Label(daily, "GetExp", ""));
        Build.Set(info, "soldOutParent", Build.Obj("SoldOut", daily));
        // Read it inside out: BuyButton under BuySelect runs BuySelect, and its Price value is set
        // as buyCountText.
        Build.Set(info, "buyCountText", Value(Btn(buy, "BuyButton", "275", info.BuySelect).gameObject, "Price", "16"));
        // Created with false; both its animator and its Text label are set on info.
        var notEnough = Build.Add<Animator>(Build.Obj("NotEnoughExp", d, false));
        Build.Set(info, "notEnoughExpDialog", notEnough);
        Build.Set(info, "notEnoughExpText", Label(notEnough.gameObject, "Text", ""));
    }

    /// <summary>The level-up performance (hidden at start): its 5-second clip shows the new level once the exp gauge has run down; a tap skips, a second closes.</summary>
    static LevelUpPerformance LevelUpPage(GameObject page)
    {
        var holder = Build.Obj("LevelUp", page);
        var perf = Build.Obj("Performance", holder, false).AddComponent<LevelUpPerformance>();
        // The holder stays active while the Performance child is created with false.
        // performanceParent is the holder's own animator, given "Performance Close".
        Build.Set(perf, "performanceParent", Anim(holder, "Performance Close"));
        var animator = Anim(perf.gameObject, "Item Levelup");
        // Speed 0.2 plays the clip at a fifth of its normal rate.
        animator.speed = 0.2f;
        // At time 0.8 of the "Item Levelup" clip, the event calls LevelUpText.
        animator.AddEvent("Item Levelup", 0.8f, "LevelUpText");
        Build.Set(perf, "animator", animator);
        Build.Set(perf, "raritySprite", Sprites(3));
        Build.Set(perf, "rarityParticles", Objs(perf.gameObject, "RarityParticle", 3, false));
        Build.Set(perf, "gaugeParticles", Objs(perf.gameObject, "GaugeParticle", 2, false));
        // The tap button runs TapAction; it is not stored on perf.
        Btn(perf.gameObject, "TapButton", "161", perf.TapAction);
        Build.Fill(perf);
        return perf;
    }
}
