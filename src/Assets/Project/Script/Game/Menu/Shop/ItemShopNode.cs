/*
 * Extends the base item node for the shop. ShopNodeSet stores a bundle count and then runs the
 * base setup, and the overrides add price, count and sold-out display based on the item's rarity.
 * The price is the rarity's entry in MstDatas.ShopPrice multiplied by the count. BuyItem passes
 * that price and the node's data to ShopManager unless the node is sold out. EmptyItem turns the
 * node into an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemShopNode : ItemNodeBase
{
    //ショップのアイテム購入
    [SerializeField, Header("ショップで使用")]
    private ShopManager shopManager;

    //値段表示テキスト
    [SerializeField]
    private Text shopPriceText;

    //購入個数表示用テキスト
    [SerializeField]
    private Text buyCountText;

    //売り切れ時非表示にするオブジェ
    [SerializeField]
    private GameObject sellingParent;

    //売り切れ時に表示するオブジェ
    [SerializeField]
    private GameObject soldOutParent;

    //空の場合表示する背景
    [SerializeField]
    private Sprite emptySprite;

    //空の場合表示する文字オブジェ
    [SerializeField]
    private Text emptyText;

    //空の場合表示しないオブジェ
    [SerializeField]
    private GameObject shopUis;

    //アイテムが売り切れているかの状態
    private bool shopSoldOut;
    //値段を記録しておく
    private int price;
    //複数個セットされている場合のセット数
    private int buyCount = 1;

    //売り切れ状態の取得と設定
    public bool ShopSoldOut
    {
        get { return shopSoldOut; }
        set { shopSoldOut = value; }
    }

    /// <summary>
    /// アイテムノードのセットですよ
    /// </summary>
    public void ShopNodeSet(ItemType partsCheck, int itemId, int nodeNumber, int buyCount = 1)
    {
        // buyCount is stored before ItemNodeSet because the override path reads it when it
        // computes the price.
        this.buyCount = buyCount;
        ItemNodeSet(partsCheck, itemId, nodeNumber);
    }
    /// <summary>
    /// アイテムノードのセットですよ
    /// </summary>
    public override void ItemNodeSet(ItemType partsCheck, int itemId, int nodeNumber)
    {
        base.ItemNodeSet(partsCheck, itemId, nodeNumber);
    }

    /// <summary>
    /// 装備以外のアイテムはこれを使用
    /// </summary>
    protected override void CharactorNodeSet()
    {
        base.CharactorNodeSet();

        // The character rarity is read again here for the price, after the base call has used it
        // for the frame.
        int rarity = MstDatas.CharacterMsts[itemId - 1].rarity;

        ShopNodeCheck(rarity);
    }

    /// <summary>
    /// 装備はこれ使いますよ
    /// </summary>
    protected override void NonCharactorNodeSet()
    {
        base.NonCharactorNodeSet();

        int rarity = 0;

        //暫定でパーツの装備IDを基にして
        if (partsCheck == ItemType.Ball)
        {
            // IDs start at 1, so itemId 2 reads index 1 of the matching master table.
            BallMst mst = MstDatas.BallMsts[itemId - 1];
            rarity = mst.rarity;
        }
        else
        {
            EquipmentsMst mst = MstDatas.EquipmentsMsts[itemId - 1];
            rarity = mst.rarity;
        }

        ShopNodeCheck(rarity);
    }

    /// <summary>
    /// ショップノードの表示
    /// </summary>
    private void ShopNodeCheck(int rarity)
    {
        // For example, a ShopPrice entry of 500 with buyCount 3 gives 1500, shown with "×3".
        price = MstDatas.ShopPrice[rarity] * buyCount;
        shopPriceText.text = price.ToString();
        buyCountText.text = "×" + buyCount.ToString();

        // ShopSoldOut has to be set before the node is set or refreshed. When true, it hides the
        // gauge and price, shows the sold-out object and disables the button.
        gaugeParent.SetActive(!ShopSoldOut);
        sellingParent.SetActive(!ShopSoldOut);
        soldOutParent.SetActive(ShopSoldOut);
        selectButton.enabled = !ShopSoldOut;
    }

    /// <summary>
    /// ショップのアイテム選択
    /// </summary>
    public void BuyItem()
    {
        if (ShopSoldOut)
        {
            // A sold-out node ignores the press even if the button is reached.
            return;
        }
        // level is the base field, which for exp items holds the saved level as read, before any
        // clamping.
        shopManager.ItemBuy(partsCheck, itemId, price, buyCount, nodeNumber, level);
    }

    /// <summary>
    /// アイテムが空の場合
    /// </summary>
    public void EmptyItem()
    {
        // Changes only the visuals; shopSoldOut, price and the button state are left as they were.
        frameImage.sprite = emptySprite;
        rarityIconImage.gameObject.SetActive(false);
        setFrame.gameObject.SetActive(false);
        objeParent.SetActive(false);
        gaugeParent.SetActive(false);
        shopUis.SetActive(false);
        //最初から空の場合内容物をfreeって表示に変更
        emptyText.gameObject.SetActive(true);
    }
}
