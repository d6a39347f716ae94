// The Home scene's shop page (the scene file is not here).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static void ShopPage(GameObject page, GameObject error, DialogMaker dialog)
    {
        // ShopManager must already be on the page, since it is fetched, not added. It gets its
        // fields only at the end, after the nodes and stores it points to exist.
        var sm = page.GetComponent<ShopManager>();
        var daily = Build.Obj("Daily", page);
        Caption(daily, "Title", "250");
        var dailyLock = Build.Obj("DailyShopLock", daily);
        Caption(dailyLock, "Text", "254");
        var itemNode = Build.Obj("ItemShopNode", daily, false).AddComponent<ItemShopNode>();
        foreach (var sprites in new[] { "frames", "nonExpFrame", "rarityIcons" }) Build.Set(itemNode, sprites, new Sprite[3]);
        // Set hands back the Button, so BuyItem is wired on the node's own object.
        Set(itemNode, "selectButton", Build.Add<Button>(itemNode.gameObject)).onClick.AddListener(itemNode.BuyItem);
        // the price and count are hidden when sold out
        var selling = Set(itemNode, "sellingParent", Build.Obj("Selling", itemNode.gameObject));
        Build.Set(itemNode, "shopPriceText", Label(selling, "Price", ""));
        Build.Set(itemNode, "buyCountText", Label(selling, "Count", ""));
        Build.Fill(itemNode);
        var boxShop = Build.Obj("BoxShop", page);
        Caption(boxShop, "Title", "253");
        var bs = boxShop.AddComponent<BoxShop>();
        var bsn = Build.Obj("BoxShopNode", boxShop, false).AddComponent<BoxShopNode>();
        // The box node's button is on the node itself and runs BoxSelectButton.
        Build.Add<Button>(bsn.gameObject).onClick.AddListener(bsn.BoxSelectButton);
        Build.Fill(bsn);
        Build.Set(bs, "shopBoxNodeOriginal", bsn);
        Build.Set(bs, "boxSprites", new Sprite[4]);
        Build.Fill(bs);
        // The two stores name their template field differently, so the name is passed as a string:
        // purchaseShopButtonOriginal here, coinShopButtonOriginal for the coin shop.
        var psm = Store<PurchaseShopManager, PurchaseShop>(page, "DiamondShop", "251", "purchaseShopButtonOriginal");
        Build.Set(psm, "success", dialog("PurchaseSuccessDialog", "255", ("CloseButton", "215", null)));
        Build.Set(psm, "failure", dialog("PurchaseFailureDialog", "256", ("CloseButton", "215", null)));
        Build.Fill(psm);
        var csm = Store<CoinShopManager, CoinShop>(page, "CoinShop", "252", "coinShopButtonOriginal");
        Build.Set(csm, "success", dialog("CoinSuccessDialog", "257", ("CloseButton", "215", null)));
        // The coin failure dialog gets two buttons: ShopButton runs PurchaseShopOpenButton,
        // followed by CloseButton.
        Build.Set(csm, "failure", dialog("CoinFailureShopDialog", "224", ("ShopButton", "225", csm.PurchaseShopOpenButton), ("CloseButton", "215", null)));
        var confirm = dialog("CoinConfirmDialog", "260", ("OkButton", "221", csm.ConfirmButton), ("CloseButton", "215", null));
        Build.Set(csm, "confirmDialog", confirm);
        // Each confirm label is built inside the confirm dialog and named after its own field.
        foreach (var text in new[] { "confirmNameText", "confirmGetNumText", "confirmPriceNumText" }) Build.Set(csm, text, Label(confirm, text, ""));
        Build.Fill(csm);
        Build.Set(sm, "boxShop", bs);
        Build.Set(sm, "ItemSelectNodeOriginal", itemNode);
        // dairyShopChildContent is a new Content child of the Daily section.
        Build.Set(sm, "dairyShopChildContent", Build.Obj("Content", daily));
        Build.Set(sm, "dailyShopLock", dailyLock);
        Build.Set(sm, "communicationErrorDialog", error);
        // The ScrollRect goes on the page object itself.
        Build.Set(sm, "scrollView", Build.Add<ScrollRect>(page));
        Build.Fill(sm);
    }

    /// <summary>
    /// params lets a caller list any number of (name, key, click) button tuples after the dialog's
    /// name and key; the calls above pass one or two.
    /// </summary>
    delegate GameObject DialogMaker(string name, string key, params (string name, string key, UnityAction click)[] buttons);

    /// <summary>A diamond or coin shop: its 6 products' icons and the product button template.</summary>
    static TShop Store<TShop, TItem>(GameObject page, string name, string key, string original) where TShop : MonoBehaviour where TItem : ItemShopBase
    {
        var shop = Build.Obj(name, page);
        Caption(shop, "Title", key);
        var manager = shop.AddComponent<TShop>();
        // A list built from a six-entry array already holds six null items, not just room for six.
        Build.Set(manager, "spriteList", new List<Sprite>(new Sprite[6]));
        // ShopItem is called with TItem, so the diamond store gets PurchaseShop buttons and the
        // coin store gets CoinShop buttons.
        Build.Set(manager, original, ShopItem<TItem>(shop));
        return manager;
    }

    /// <summary>A shop button template (ItemShopBase): its bonus text sits in its own frame, hidden when there is no bonus.</summary>
    static T ShopItem<T>(GameObject parent) where T : ItemShopBase
    {
        var item = Build.Obj("ItemOriginal", parent, false).AddComponent<T>();
        // The button is on the template's own object and runs BuyButton.
        Build.Add<Button>(item.gameObject).onClick.AddListener(item.BuyButton);
        Build.Set(item, "bonusNumText", Label(Build.Obj("Bonus", item.gameObject), "Num", ""));
        Build.Set(item, "nameText", Label(item.gameObject, "nameText", ""));
        // the mark on the pack that covers a shortfall (listed after its name)
        var marker = Set(item, "marker", Label(item.gameObject, "Marker", "★").gameObject);
        // Built active, then hidden here.
        marker.SetActive(false);
        Build.Fill(item);
        return item;
    }
}
