// The Home scene's reward-box slots (the scene file is not here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using JALNEDOR.Ad;

public static partial class Scenes
{
    static BoxSlot Slot(GameObject parent, int i, HomeManager hm)
    {
        var go = Build.Obj("Slot" + i, parent);
        Build.Add<Button>(go).onClick.AddListener(() => hm.SlotInformationCheck(i));
        var slot = go.AddComponent<BoxSlot>();
        var box = Set(slot, "boxParent", Build.Obj("Box", go));
        Build.Set(slot, "boxRank", Label(box, "Rank", ""));
        Build.Set(slot, "lockTimeText", Label(Set(slot, "lockIcons", Build.Obj("LockIcons", box)), "Time", ""));
        Build.Set(slot, "unLockTimeText", Label(Set(slot, "unLockIcons", Build.Obj("UnLockIcons", box)), "Time", ""));
        Caption(Set(slot, "openIcons", Build.Obj("OpenIcons", box)), "Text", "273");
        Build.Set(slot, "emptyIcons", Build.Obj("EmptyIcons", go));
        Build.Set(slot, "boxSprites", new Sprite[4]);
        Build.Set(slot, "backFrameSprite", new Sprite[4]);
        Build.Fill(slot);
        return slot;
    }

    /// <summary>The box model: one animated model per box type.</summary>
    static BoxModel BoxModel(GameObject parent)
    {
        var model = Build.Obj("BoxModel", parent).AddComponent<BoxModel>();
        Build.Set(model, "boxModelAnimatorList", Enumerable.Range(0, 4).Select(i => Build.Add<Animator>(Build.Obj("Box" + i, model.gameObject))).ToList());
        return model;
    }
}
