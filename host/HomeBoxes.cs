// The Home scene's reward-box slots (the scene file is not here).
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds slot i under parent. A tap on the slot object passes this call's own i to
    /// hm.SlotInformationCheck, because the lambda captures the parameter. The rank, lock, unlock
    /// and open icon groups sit inside the Box child. EmptyIcons is a sibling of Box, directly
    /// under the slot.
    /// </summary>
    static BoxSlot Slot(GameObject parent, int i, HomeManager hm)
    {
        var go = Build.Obj("Slot" + i, parent);
        Build.Add<Button>(go).onClick.AddListener(() => hm.SlotInformationCheck(i));
        var slot = go.AddComponent<BoxSlot>();
        // Set's result, the new Box object, becomes the parent of every group built below except
        // EmptyIcons.
        var box = Set(slot, "boxParent", Build.Obj("Box", go));
        Build.Set(slot, "boxRank", Label(box, "Rank", ""));
        // Read it inside out: LockIcons is made under Box and set as lockIcons, then its Time
        // label is set as lockTimeText. The next line does the same for the unlock group.
        Build.Set(slot, "lockTimeText", Label(Set(slot, "lockIcons", Build.Obj("LockIcons", box)), "Time", ""));
        Build.Set(slot, "unLockTimeText", Label(Set(slot, "unLockIcons", Build.Obj("UnLockIcons", box)), "Time", ""));
        Caption(Set(slot, "openIcons", Build.Obj("OpenIcons", box)), "Text", "273");
        Build.Set(slot, "emptyIcons", Build.Obj("EmptyIcons", go));
        // Sprite is a reference type, so both arrays start as four null entries.
        Build.Set(slot, "boxSprites", new Sprite[4]);
        Build.Set(slot, "backFrameSprite", new Sprite[4]);
        // Fill comes after every named member of the slot has been assigned.
        Build.Fill(slot);
        return slot;
    }

    /// <summary>The box slots' manager and the box opener (RewardBox), whose show (BoxOpenPerformance) covers the whole canvas.</summary>
    static BoxManager Boxes(GameObject boxes, BoxSlot[] slots, HomeManager hm, GameObject error)
    {
        var reward = Build.Obj("RewardBox", boxes).AddComponent<RewardBox>();
        // The performance is parented to hm's object, not to the boxes object that holds
        // RewardBox.
        Build.Set(reward, "boxOpenPerformance", Performance(hm.gameObject));
        Build.Set(reward, "communicationErrorDialog", error);
        // The manager sits on the boxes object itself and shares the same error dialog object with
        // RewardBox.
        return Build.Add<BoxManager>(boxes, b =>
        {
            Build.Set(b, "boxSlot", slots);
            Build.Set(b, "communicationErrorDialog", error);
            Build.Set(b, "rewardBox", reward);
        });
    }

    /// <summary>The opening show, hidden at start: a tap anywhere (the filter button) opens the box and skips on.</summary>
    static BoxOpenPerformance Performance(GameObject canvas)
    {
        var go = Build.Obj("BoxOpenPerformance", canvas, false);
        var p = go.AddComponent<BoxOpenPerformance>();
        Build.Set(p, "performanceParent", Build.Add<Animator>(go));
        Build.Set(p, "filterButton", Btn(go, "Filter", null, p.ScreenTap));
        // Set hands back the Tap object's Image, whose gameObject then takes the caption.
        Caption(Set(p, "tapImage", Build.Add<Image>(Build.Obj("Tap", go))).gameObject, "Text", "273");
        Build.Set(p, "itemOutPutCount", Label(go, "Count", ""));
        Build.Set(p, "itemCount", Label(go, "Of", ""));
        var name = Set(p, "nameBackFrame", Build.Obj("Name", go));
        Build.Set(p, "itemNameText", Label(name, "Text", ""));
        Build.Set(p, "rarityIcon", Build.Add<Image>(Build.Obj("Rarity", name)));
        // Five null sprites, the same count as the rarity particles on the next line.
        Build.Set(p, "rairtyIconSprite", new Sprite[5]);
        // Range(0, 5) yields RarityParticle0 through RarityParticle4. Each sits directly under the
        // performance object and is passed false, like the other objects here that start hidden.
        Build.Set(p, "rarityParticle", Enumerable.Range(0, 5).Select(i => Build.Obj("RarityParticle" + i, go, false)).ToArray());
        var level = Set(p, "levelParent", Build.Obj("Level", go));
        Build.Set(p, "levelImage", Build.Add<Image>(Build.Obj("Image", level)));
        Build.Set(p, "levelText", Label(level, "Text", ""));
        Build.Set(p, "levelMaxImage", Build.Add<Image>(Build.Obj("Max", level)));
        var exp = Set(p, "expParent", Build.Obj("Exp", go));
        Build.Set(p, "expGaugeImage", Build.Add<Image>(Build.Obj("Gauge", exp)));
        Build.Set(p, "expCountText", Label(exp, "Text", ""));
        Build.Set(p, "countText", Label(go, "Add", ""));
        Build.Set(p, "coinModel", Build.Obj("CoinModel", go, false));
        Build.Set(p, "diamondModel", Build.Obj("DiamondModel", go, false));
        Build.Set(p, "itemToCoinDialog", Build.Obj("ItemToCoin", go, false));
        Build.Set(p, "boxParticles", new GameObject[0]);
        Build.Fill(p);
        return p;
    }

    /// <summary>The box information dialog: the box's contents and, by mode, its unlock, diamond-open or buy button.</summary>
    static BoxInformation BoxInfo(GameObject d)
    {
        var info = InfoDialog<BoxInformation>(d, "activeChengeObje");
        Btn(d, "CloseButton", "215", info.DialogClose);
        Build.Set(info, "laneName", Label(d, "Lane", ""));
        Build.Set(info, "getCoinText", Value(d, "Coin", "16"));
        Build.Set(info, "getDiamondText", Value(d, "Diamond", "15"));
        Build.Set(info, "getCardText", Label(d, "Cards", ""));
        var rarity = Build.Obj("Rarity", d);
        var check = Build.Obj("RarityCheck", rarity).AddComponent<RarityCheck>();
        Build.Set(check, "raritySprite", new Sprite[3]);
        Build.Set(check, "numText", Label(check.gameObject, "Percent", ""));
        Build.Fill(check);
        Build.Set(info, "rarityCheckBase", check);
        Build.Set(info, "nonRarityContents", Build.Obj("NonRarity", rarity));
        // Mode builds one button group. An object named from mode with its first letter
        // upper-cased ("unLockSelect" gives "UnLockSelect") is set as info's field named mode. A
        // button named name inside it runs click, and the button's Text label is set as the field
        // named text.
        GameObject Mode(string mode, string name, string text, UnityAction click)
        {
            var b = Btn(Set(info, mode, Build.Obj(char.ToUpper(mode[0]) + mode.Substring(1), d)), name, null, click).gameObject;
            Build.Set(info, text, Label(b, "Text", ""));
            // Returns the group, not the button, so callers can add more children beside the
            // button, as nowOpen does.
            return b.transform.parent.gameObject;
        }
        Mode("unLockSelect", "UnlockButton", "unLockOpenTimeText", info.UnLockStart);
        Mode("otherUnlock", "DiamondButton", "otherUnlockUseDiaText", info.UseDiaUnLock);
        // otherUnlock and nowOpen both run UseDiaUnLock through buttons with the same name; their
        // groups tell them apart.
        var now = Mode("nowOpen", "DiamondButton", "nowOpenUseDiaText", info.UseDiaUnLock);
        Build.Set(info, "nowOpenTimeText", Label(now, "Time", ""));
        Build.Set(info, "nowOpenUnlockGage", Build.Add<Image>(Build.Obj("Gauge", now)));
        // BoxShop is looked up when the button is clicked, not while this dialog is built; the
        // shop page builds it separately.
        Mode("purchase", "BuyButton", "purcahseUseDiamondText", () => Object.FindObjectOfType<BoxShop>().BoxPurchase());
        var effects = Set(info, "boxEffectParent", Build.Obj("Effects", d));
        // Four children, Effect0 to Effect3, under the Effects object.
        Build.Set(info, "boxEffects", Enumerable.Range(0, 4).Select(i => Build.Obj("Effect" + i, effects)).ToArray());
        return info;
    }

    /// <summary>The box model: one animated model per box type.</summary>
    static BoxModel BoxModel(GameObject parent)
    {
        var model = Build.Obj("BoxModel", parent).AddComponent<BoxModel>();
        // Each of the four animators sits on its own child, Box0 to Box3, of the model object, and
        // ToList turns them into the list the field takes.
        Build.Set(model, "boxModelAnimatorList", Enumerable.Range(0, 4).Select(i => Build.Add<Animator>(Build.Obj("Box" + i, model.gameObject))).ToList());
        return model;
    }
}
