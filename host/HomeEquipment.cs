// The Home scene's equipment page (the scene file is not here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using JALNEDOR.Ad;

public static partial class Scenes
{
    static void EquipmentPage(GameObject page, EquipmentManager em, PartsModelOriginalList list)
    {
        var check = Build.Obj("ModelCheck", page);
        var mc = check.AddComponent<ModelCheck>();
        Build.Set(mc, "headModel", Mesh<SkinnedMeshRenderer>(check, "Head", 2));
        Build.Set(mc, "bodyModel", Mesh<SkinnedMeshRenderer>(check, "Body", 3));
        Build.Set(mc, "ballCheck", Mesh<MeshRenderer>(check, "Ball", 1));
        var partsRoot = Build.Obj("PartsList", page);
        Build.Set(em, "partsListButtons", Enumerable.Range(0, 7).Select(i =>
        {
            var b = Btn(partsRoot, ((ItemType)i).ToString(), (264 + i).ToString(), null);
            var plb = b.gameObject.AddComponent<PartsListButton>();
            plb.PartsType = (ItemType)i;
            Build.Set(plb, "equipmentManager", em);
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
            Build.Set(hc, "colorNumber", i);
            Build.Set(hc, "selectFrame", Build.Obj("SelectFrame", h.gameObject));
            h.onClick.AddListener(hc.ColorChange);
            return hc;
        }).ToArray());
        var node = Build.Obj("ItemNode", page, false).AddComponent<ItemSelectNode>();
        foreach (var sprites in new[] { "frames", "nonExpFrame", "rarityIcons" }) Build.Set(node, sprites, new Sprite[3]);
        Build.Set(node, "itemSelectNodeCheck", true);
        Build.Set(node, "selectButton", Btn(node.gameObject, "SelectButton", null, node.ItemSelectCheck));
        Build.Set(node, "detailsButton", Btn(node.gameObject, "DetailsButton", "262", node.ItemInformationCheck));
        Build.Set(node, "levelUpButton", Btn(node.gameObject, "LevelUpButton", "261", node.ItemLevelUp));
        foreach (var b in node.GetComponentsInChildren<Button>(true).Skip(1)) b.gameObject.SetActive(false);
        Build.Set(node, "levelText", Label(node.gameObject, "Level", ""));
        Build.Fill(node);
        Build.Set(em, "nodeOriginal", node);
        Build.Set(em, "partsModelOriginalList", list);
        Build.Set(em, "modelCheck", mc);
        Build.Fill(em);
    }
}
