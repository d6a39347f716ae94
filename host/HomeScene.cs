// The "Home" scene's contents (the scene file is not here): HomeManager and all that it points to. Art (models,
// textures, sprites) is a blank placeholder: renderers with blank materials, null textures and sprites.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using JALNEDOR.Ad;

public static partial class Scenes
{
    /// <summary>Home: HomeManager and all that it points to.</summary>
    static void HomeScene()
    {
        // ModelParts runs only while ModelInformation.Instance is null, so a later build of this
        // scene reuses the parts already made.
        if (ModelInformation.Instance == null) ModelParts();
        var canvas = Build.Obj("HomeCanvas");
        Build.Add<Canvas>(canvas);
        var hm = canvas.AddComponent<HomeManager>();
        var dialogs = new List<GameObject>();
        // Every dialog made through Dlg is recorded in dialogs, which ends up as HomeManager's
        // exitCancelObjectList, minus the exit dialog.
        GameObject Dlg(string name, string key, params (string name, string key, UnityAction click)[] buttons)
        {
            var d = Dialog(canvas, name, key, buttons);
            dialogs.Add(d);
            return d;
        }
        // A button tuple with a null action; Dialog turns a null action into one that hides the
        // dialog holding the button.
        var close = ("CloseButton", "215", (UnityAction)null);
        var error = Dlg("CommunicationErrorDialog", "234", close);
        // The parts that several scripts point to exist before any of them is filled in
        var pages = new[] { "Home", "Equipment", "Shop" }.Select(n => Build.Obj(n, canvas)).ToArray();
        // Pages are Home, Equipment and Shop in that order, so tab i and homeObjects[i] refer to
        // the same page.
        var em = pages[1].AddComponent<EquipmentManager>();
        pages[2].AddComponent<ShopManager>();
        // Created inactive, so the mesh templates under it are never shown themselves.
        var originals = Build.Obj("Originals", pages[1], false);
        var list = Build.Obj("PartsModelOriginalList", pages[1]).AddComponent<PartsModelOriginalList>();
        // Each field name is the part plus "Original", e.g. "body" sets bodyOriginal, so the names
        // must match PartsModelOriginalList's serialized fields.
        foreach (var part in new[] { "body", "glove", "shoes", "ball" }) Build.Set(list, part + "Original", Mesh<MeshRenderer>(originals, part, 1));
        // These scripts are filled only near the end, after everything they can point to has been
        // built.
        var shared = new MonoBehaviour[] { Build.Obj("CurrencyGetPerformance", canvas, false).AddComponent<CurrencyGetPerformance>(), list,
            Build.Obj("ModelInsSamples", pages[1]).AddComponent<ModelInsSamples>(), BoxModel(canvas),
            BoxInfo(Dlg("BoxInformationDialog", null)),
            InfoDialog<ItemInformationDialog>(Dlg("ItemInformationDialog", null, close), "activeChangeObje") };

        // Header: currencies, trophies, profile, shortcuts
        var header = Build.Obj("Header", canvas);
        // One label per currency type, named after the enum value (Coin, Diamond, Rate), each
        // driven by its own DiamondTextSet.
        foreach (var type in new[] { DiamondTextSet.ItemType.Coin, DiamondTextSet.ItemType.Diamond, DiamondTextSet.ItemType.Rate })
        {
            var label = Label(header, type.ToString(), "");
            var currency = label.gameObject.AddComponent<DiamondTextSet>();
            currency.itemType = type;
            Build.Set(currency, "uILabel", label);
        }
        Btn(header, "CoinShopButton", "16", hm.HeaderCoinShopMove);
        Btn(header, "DiamondShopButton", "15", hm.HeaderDiamondShopMove);
        Btn(header, "NameChangeButton", "246", hm.NameChangeOnly);
        var profile = Build.Obj("Profile", header);
        var pm = profile.AddComponent<ProfileManager>();
        foreach (var (field, key) in new[] { ("playerName", "235"), ("trophyNum", "236"), ("laneNum", "237"), ("totalGames", "238"), ("win", "239"),
            ("winRate", "240"), ("perfect", "241"), ("bestScore", "242"), ("average", "243") })
            Build.Set(pm, field + "Text", Value(profile, char.ToUpper(field[0]) + field.Substring(1), key));
        var headerCharacter = Character(profile, "HeaderCharacter", 0);
        // isHeader is set before the controller is handed to ProfileManager.
        headerCharacter.isHeader = true;
        Build.Set(pm, "headerCharacterModelController1", headerCharacter);

        // Tabs and their pages (home, equipment, shop)
        var tabsRoot = Build.Obj("Tabs", canvas);
        // Entry 0 is the tab button's own Image; the other three are child objects named after
        // their field.
        var images = new[] { "tabs", "tabSelectImages", "tabIcons", "tabSelectIcons" };
        // tabs[k][i]: k picks the TabParent field, i the tab, so each of the four arrays holds
        // exactly 3 images.
        var tabs = images.Select(_ => new Image[3]).ToArray();
        for (int i = 0; i < 3; i++)
        {
            // A copy per pass, so each click handler keeps its own index; capturing i itself would
            // give every tab 3.
            int tab = i;
            // Caption keys run 200, 201, 202 for tabs 0, 1, 2.
            var go = Btn(tabsRoot, "Tab" + i, (200 + i).ToString(), () => hm.HomeSelect(tab)).gameObject;
            for (int k = 0; k < images.Length; k++) tabs[k][i] = Build.Add<Image>(k == 0 ? go : Build.Obj(images[k], go));
        }
        var tp = tabsRoot.AddComponent<TabParent>();
        for (int k = 0; k < images.Length; k++) Build.Set(tp, images[k], tabs[k]);

        // Home page: stage pages, boxes, video coin, free box, character
        var home = pages[0];
        var select = Build.Obj("StageSelect", home);
        Button(select, "PrevButton", "<", () => hm.StageSelectChange(false));
        Button(select, "NextButton", ">", () => hm.StageSelectChange(true));
        var pc = Build.Add<PageController>(Build.Obj("Pages", select));
        // One StageSelectNode per StageMsts entry, named Stage1 to StageN in master order.
        var stages = MstDatas.StageMsts.Select((mst, i) =>
        {
            var page = Build.Obj("Stage" + (i + 1), pc.gameObject);
            Label(page, "LaneName", "Lane " + (i + 1));
            var node = page.AddComponent<StageSelectNode>();
            var lockImage = Build.Add<Image>(Build.Obj("Lock", page));
            Build.Set(node, "lockImage", lockImage);
            Build.Set(node, "stageOpenText", Value(lockImage.gameObject, "OpenRate", "206"));
            foreach (var (field, name, key) in new[] { ("getRateMaxText", "Trophy", "236"), ("rewardCoinText", "RewardCoin", "205"),
                ("rewardWinRateText", "WinRate", "207"), ("rewardLoseRateText", "LoseRate", "208"), ("useCoinText", "UseCoin", "204") })
                Build.Set(node, field, Value(page, name, key));
            Build.Set(node, "onLinePlayButton", Btn(page, "BattleButton", "203", hm.OnLinePlayCheck));
            // Filled only after every explicit Set on the node.
            Build.Fill(node);
            return node;
        }).ToArray();
        var sm = Build.Add<StageManager>(Build.Obj("StageManager", home), s => Build.Set(s, "stageSelectNodes", stages));
        // One sprite slot per stage node, left empty.
        Build.Set(sm, "stageSprite", new Sprite[stages.Length]);
        Btn(home, "PracticeButton", "244", hm.OnePlayGameButton);
        Build.Set(hm, "offLineButtons", new[] { Btn(home, "OfflineButton", "245", hm.OfflineGameButton).gameObject,
            Btn(home, "BotButton", "259", hm.BotGameButton).gameObject });

        var boxes = Build.Obj("Boxes", home);
        // Four box slots, indices 0 to 3.
        var slots = Enumerable.Range(0, 4).Select(i => Slot(boxes, i, hm)).ToArray();
        var bm = Boxes(boxes, slots, hm, error);

        var vc = Build.Obj("VideoCoin", home);
        var vcp = vc.AddComponent<VideoCoinParent>();
        // Set hands the value on, so the one DialogOpenClose is stored on HomeManager and reused
        // for VideoCoinParent.
        var adDialog = Set(hm, "videoCoinCheckdialog", Build.Add<DialogOpenClose>(Dlg("VideoCoinCheckDialog", "229", ("WatchButton", "258", hm.VideoCoinGet), close)));
        Build.Set(vcp, "adCoinDialog", adDialog);
        Build.Set(vcp, "adCoinNumText", Label(adDialog.gameObject, "Count", ""));
        // The button is stored as rewardCoinButton and its "Count" child as rewardCountOnText in
        // one step.
        Build.Set(vcp, "rewardCountOnText", Label(Set(vcp, "rewardCoinButton", Btn(vc, "RewardCoinButton", "229", vcp.AdCoinDialogOpen).gameObject), "Count", ""));
        var off = Set(vcp, "rewardCoinOff", Build.Obj("RewardCoinOff", vc));
        Build.Set(vcp, "rewardCountOffText", Label(off, "Count", ""));
        Build.Set(vcp, "timeCountText", Label(off, "Time", ""));
        Build.Fill(vcp);

        var fb = Build.Obj("FreeBox", home);
        var fbp = fb.AddComponent<FreeBoxParent>();
        // The free box button calls the box manager, so bm has to exist before this.
        Build.Set(fbp, "freeBoxOn", Btn(fb, "FreeBoxOn", "231", bm.FreeBox).gameObject);
        Build.Set(fbp, "timeCountText", Label(Set(fbp, "freeBoxOff", Build.Obj("FreeBoxOff", fb)), "Time", ""));
        Build.Set(hm, "characterModelController", Character(home, "Character", 0));

        EquipmentPage(pages[1], em, list);
        // ShopPage gets Dlg itself, so the shop's dialogs also land in the dialogs list.
        ShopPage(pages[2], error, Dlg);

        // Dialogs (hidden at start) and the windows opened from the header
        var reg = Dlg("RegisterNameDialog", "220", ("OkButton", "221", hm.NameRegistration), ("RandomButton", "222", hm.NameRandom), close);
        // The placeholder uses the same key as the dialog's message.
        var input = Build.Add<InputField>(Build.Obj("InputField", reg));
        input.textComponent = Label(input.gameObject, "Text", "");
        input.placeholder = Caption(input.gameObject, "Placeholder", "220");
        var maintenance = Dlg("MaintenanceDialog", "219", close);
        Build.Set(maintenance.AddComponent<MaintenanceManager>(), "serverText", Label(maintenance, "ServerText", ""));
        var exit = Dlg("ExitDialog", "216");
        var ed = exit.AddComponent<ExitDialog>();
        var url = Button(exit, "UrlButton", "", ed.UrlButtonOpen);
        Build.Set(ed, "urlButton", url.gameObject);
        Build.Set(ed, "buttonText", TextOf(url));
        // The No button only hides the exit dialog; key 218 gives it the cancel sound.
        Build.Set(ed, "leftButton", Build.Add<Image>(Btn(exit, "NoButton", "218", () => exit.SetActive(false)).gameObject));
        Build.Set(ed, "rightButton", Build.Add<Image>(Btn(exit, "YesButton", "217", ed.GameEscape).gameObject));
        // Each name must match a serialized HomeManager field; Build.Set looks it up by this
        // string.
        foreach (var (field, d) in new[] {
            ("registerNameDialog", reg), ("maintenanceDialog", maintenance), ("exitDialog", exit),
            ("updateDialog", Dlg("UpdateDialog", "227", close)), ("onlinePenaltyDialog", Dlg("OnlinePenaltyDialog", "247", close)),
            ("matchingParent", Dlg("Matching", "248", ("CancelButton", "249", hm.MatchingCancelButton))),
            ("boxSlotMaxDialog", Dlg("BoxSlotMaxDialog", "228", ("BattleButton", "203", hm.BoxSlotMaxBattke), close)),
            ("loadMoveDialog", Dlg("LoadMoveDialog", "226", ("OkButton", "221", hm.LoadMoveButton))),
            ("backGroundReturnDialog", Dlg("BackGroundReturnDialog", "226", ("OkButton", "221", hm.LoadMoveButton))),
            ("diamondFailureDialog", Dlg("DiamondFailureDialog", "224", ("ShopButton", "225", hm.DiamondShopMarkingMove), close)),
            ("coinFailureDialog", Dlg("CoinFailureDialog", "223", ("ShopButton", "225", hm.CoinShopMarkingMove), close)),
            ("dailyShopOpenDialog", Dlg("DailyShopOpenDialog", "233")), ("videoCoinGetDialog", Dlg("VideoCoinGetDialog", "230", close)) })
            Build.Set(hm, field, d);
        Build.Set(hm, "registerInputField", input);
        // OnlineScene runs after the dialogs above are set on hm.
        OnlineScene(hm);

        // Settings: the window opens from the header's button
        var window = Settings(canvas, Dlg("Window", null, close), null);
        // The settings window starts hidden and the header button opens it through
        // DialogOpenClose.
        Btn(header, "SettingButton", "209", Build.Add<DialogOpenClose>(window).Open);
        SaveDataParts(canvas, window);

        // Review prompt and incentive: the script on an always-present holder, the dialog (texts from the server) inside
        Build.Set(hm, "secondRateDialog", RateDialog(canvas, Dlg("Dialog", null)));
        var im = Build.Obj("Incentive", canvas).AddComponent<IncentiveManager>();
        // The dialog is moved under the holder, so the holder stays active while the dialog is
        // hidden.
        var id = Inner(im.gameObject, Dlg("Dialog", null));
        Build.Set(im, "incentiveDialog", id);
        Build.Set(im, "titleText", Label(id, "Title", ""));
        Build.Set(im, "messageText", Label(id, "Message", ""));
        Build.Set(im, "yesButtonText", TextOf(Button(id, "YesButton", "", im.Yes)));
        Build.Set(im, "noButtonText", TextOf(Button(id, "NoButton", "", im.No)));
        Build.Set(hm, "incentiveManager", im);

        var gift = Dlg("GiftWindow", "232", close);
        var gw = gift.AddComponent<GiftWinodw>();
        var content = Build.Obj("Content", gift);
        // The gift row template is created inactive; GiftWinodw receives it as giftIndexOriginal.
        var gi = Build.Obj("GiftIndex", content, false).AddComponent<GiftIndex>();
        gi.getButton = Btn(gi.gameObject, "GetButton", "263", gi.OnClick).gameObject;
        Build.Fill(gi);
        // The gift button shows the window directly, with no script in between.
        var giftButton = Btn(header, "GiftButton", "232", () => gift.SetActive(true)).gameObject;
        Build.Set(gw, "giftIndexOriginal", gi);
        Build.Set(gw, "content", content.transform);
        // NewMark hangs under the gift button and starts inactive.
        Build.Set(gw, "newMark", Build.Obj("NewMark", giftButton, false));
        Build.Set(hm, "giftWinodw", gw);

        var ad = Build.Obj("AdReward", canvas);
        Build.Set(ad.AddComponent<AdReward>(), "adLauncher", ad.AddComponent<AdLauncher>());
        Build.Obj("AdView", ad).AddComponent<AdfurikunMovieNativeAdView>().gameObject.AddComponent<AdfurikunMovieNativeAdViewUtility>().gameObject.AddComponent<AdfurikunMovieNativeAdViewThread>();

        // Built after bm and em exist, since the tutorial receives both.
        HomeTutorialScene(canvas, hm, bm, em);
        Build.Set(hm, "homeObjects", pages);
        // The exit dialog is left out of exitCancelObjectList; every other Dlg dialog is in it.
        Build.Set(hm, "exitCancelObjectList", dialogs.Where(d => d != exit).ToList());
        // Shared scripts are filled first, then HomeManager, and Build.Activate runs last, after
        // every Set and Fill.
        foreach (var part in shared) Build.Fill(part);
        Build.Fill(hm);
        Build.Activate();
    }

    /// <summary>The review prompt: the script on an always-present holder, the dialog inside with its message and buttons.</summary>
    static SecondRateDialog RateDialog(GameObject parent, GameObject dialog)
    {
        var srd = Build.Obj("SecondRateDialog", parent).AddComponent<SecondRateDialog>();
        var rd = Inner(srd.gameObject, dialog);
        Build.Set(srd, "rateDialog", rd);
        Build.Set(srd, "messageText", Label(rd, "Message", ""));
        Build.Set(srd, "yesButtonText", TextOf(Button(rd, "YesButton", "", srd.Yes)));
        Build.Set(srd, "noButtonText", TextOf(Button(rd, "NoButton", "", srd.No)));
        return srd;
    }

    /// <summary>Settings: the dialog's script sits on its holder, its window holds BGM, SE, notification, language and quality.</summary>
    static GameObject Settings(GameObject canvas, GameObject window, GameController gameController)
    {
        var sd = Build.Obj("Setting", canvas).AddComponent<SettingDialog>();
        Inner(sd.gameObject, window);
        Build.Set(sd, "gameController", gameController);
        Build.Set(sd, "bgmButtonList", OnOff(window, "Bgm", "210", sd.BGMChange));
        Build.Set(sd, "seButtonList", OnOff(window, "Se", "211", sd.SEChange));
        Build.Set(sd, "notificationButtonList", OnOff(window, "Notification", "212", sd.NotificatioinChange));
        Build.Set(sd, "languageButtonText", TextOf(Button(Row(window, "Language", "213"), "Button", "", sd.LanguageChange)));
        Build.Set(sd, "qualityText", TextOf(Button(Row(window, "Quality", "214"), "Button", "", sd.QualityChange)));
        return window;
    }

    /// <summary>An information dialog: the script on the dialog (hidden at start) that opens and closes itself.</summary>
    static T InfoDialog<T>(GameObject dialog, string field) where T : MonoBehaviour
    {
        var info = dialog.AddComponent<T>();
        Build.Set(info, field, Build.Add<DialogOpenClose>(dialog));
        return info;
    }

    /// <summary>Sets a serialized field (Build.Set) and hands the value on.</summary>
    static T Set<T>(object target, string field, T value)
    {
        Build.Set(target, field, value);
        return value;
    }

    /// <summary>
    /// includeInactive true finds the label even while the button's object is inactive.
    /// </summary>
    static Text TextOf(Button b) => b.GetComponentInChildren<Text>(true);

    static GameObject Inner(GameObject holder, GameObject dialog)
    {
        // worldPositionStays false keeps the dialog's local layout under its new holder.
        dialog.transform.SetParent(holder.transform, false);
        return dialog;
    }

    /// <summary>A Text localized by its key (LocalizationUGUI), as the scene's static labels are.</summary>
    static Text Caption(GameObject parent, string name, string key)
    {
        var t = Label(parent, name, "");
        // The Text starts empty; LocalizationUGUI gets both the Text and the key.
        var loc = t.gameObject.AddComponent<LocalizationUGUI>();
        loc.text = t;
        loc.key = key;
        return t;
    }

    /// <summary>A Text the code writes a value into, with its localized caption.</summary>
    static Text Value(GameObject parent, string name, string key)
    {
        var t = Label(parent, name, "");
        Caption(t.gameObject, "Caption", key);
        return t;
    }

    /// <summary>A button with its localized label and tap sound (TapSeCall).</summary>
    static Button Btn(GameObject parent, string name, string key, UnityAction click)
    {
        var b = Build.Add<Button>(Build.Obj(name, parent));
        // A null key gives a button with no caption child.
        if (key != null) Caption(b.gameObject, "Text", key);
        if (click != null) b.onClick.AddListener(click);
        // Only keys 215, 218 and 249 get SE_btcancel; every other button plays SE_bt.
        var cancel = key == "215" || key == "218" || key == "249";
        Build.Set(b.gameObject.AddComponent<TapSeCall>(), "_se", cancel ? SoundName.Se.SE_btcancel : SoundName.Se.SE_bt);
        return b;
    }

    static GameObject Row(GameObject parent, string name, string key) => Value(parent, name, key).gameObject;

    /// <summary>A setting's two buttons: [0] shown when the setting is 0 (off), [1] when 1 (on); both toggle it.</summary>
    static List<GameObject> OnOff(GameObject parent, string name, string key, UnityAction toggle)
    {
        var row = Row(parent, name, key);
        // Order matters: [0] is Off, [1] is On, and both call the same toggle.
        return new List<GameObject> { Btn(row, "Off", "272", toggle).gameObject, Btn(row, "On", "271", toggle).gameObject };
    }

    /// <summary>A dialog, hidden at start, that sounds when it opens: its message and buttons (a button without action closes it).</summary>
    static GameObject Dialog(GameObject parent, string name, string key, params (string name, string key, UnityAction click)[] buttons)
    {
        // Built inactive, so every dialog starts hidden.
        var d = Build.Obj(name, parent, false);
        var sound = d.AddComponent<PlaySound>();
        // The decision sound is set to play on enable, so it sounds each time the dialog is shown.
        Build.Set(sound, "_onEnable", true);
        Build.Set(sound, "_se", SoundName.Se.SE_decision);
        if (key != null) Caption(d, "Message", key);
        // The null-action fallback captures d, so it hides the dialog that owns the button.
        foreach (var (n, k, click) in buttons) Btn(d, n, k, click ?? (() => d.SetActive(false)));
        return d;
    }
}
