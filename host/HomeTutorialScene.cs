// The Home scene's first-visit tutorial (the scene file is not here): a guide for each step, whose button is the
// tap the guide asks for, and the open button with its arrow over the first box.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    static void HomeTutorialScene(GameObject canvas, HomeManager hm, BoxManager bm, EquipmentManager em)
    {
        var t = Build.Obj("HomeTutorial", canvas).AddComponent<HomeTutorialManager>();
        var parent = Build.Obj("TutorialParent", t.gameObject, false);
        // Twelve steps in order. Only step 2, opening the box, has no tap action, so its guide
        // gets no TapButton.
        var steps = new (string text, UnityAction tap)[] {
            ("宝箱をタップ / Tap the box", t.BoxSelect), ("アンロック / Unlock", t.UnlockStart), ("宝箱を開けよう / Open the box", null),
            ("装備へ / To equipment", t.EquipMoveButton), ("ボール一覧 / Ball list", t.BallListOpenButton), ("ボールを選ぼう / Pick a ball", t.BallItemSelectButton),
            ("アイテム情報 / Item info", t.ItemDialogActiveButton), ("強化しよう / Level up", t.ItemLevelUpButton), ("ホームへ / Home", t.HomeMoveButton),
            ("勝利の宝箱 / Win box", t.WinBoxSelectButton), ("アンロック / Unlock", t.WinUnlockStartButton), ("オンライン対戦へ / Online match", t.OnlineMatchButton) };
        // The index from Select names the guides Guide0 to Guide11; each is created with false
        // under TutorialParent.
        Build.Set(t, "tutorialGuides", steps.Select((s, i) =>
        {
            var guide = Build.Obj("Guide" + i, parent, false);
            Label(guide, "Text", s.text);
            if (s.tap != null) Button(guide, "TapButton", "タップ / Tap", s.tap);
            return guide;
        }).ToArray());
        // Guide2 is the step without a TapButton. The open button and its arrow are added to it
        // here, found by its path under t.
        var open = t.transform.Find("TutorialParent/Guide2").gameObject;
        Build.Set(t, "boxOpenButton", Button(open, "BoxOpenButton", "開ける / Open", t.BoxOpen));
        Build.Set(t, "arrowPoz", Build.Obj("Arrow", open, false));
        Build.Set(t, "tutorialParent", parent);
        // RegisterNameDialog, with its CloseButton, must already be under the canvas before this
        // runs.
        Build.Set(t, "registerCloseButton", canvas.transform.Find("RegisterNameDialog/CloseButton").GetComponent<UnityEngine.UI.Button>());
        Build.Set(t, "boxManager", bm);
        Build.Set(t, "homeManager", hm);
        Build.Set(t, "equipmentManager", em);
        Build.Set(t, "itemInformationDialog", canvas.GetComponentInChildren<ItemInformationDialog>(true));
        // PartsList/Ball is the parts button that EquipmentPage names after ItemType, so the
        // equipment page must be built first.
        Build.Set(t, "ballPartsListButton", em.transform.Find("PartsList/Ball").GetComponent<PartsListButton>());
        // hm gets a link back to the tutorial.
        Build.Set(hm, "tutorialParent", t);
    }
}
