/*
 * Sells ruby packs, credited to SaveData.Diamond, for real money through the store purchase
 * library. Initialize clones six PurchaseShop buttons and fills them from the parallel static
 * arrays. A tap calls Purchase, which shows a loading overlay, remembers the pack in
 * billingProductId and creates a ProductBuyer; the buyer later calls ProductBuyerSuccess or
 * ProductBuyerFailed, which clear the pending buyer and hide the overlay. On success GetItem
 * credits the rubies, saves and logs, and the sale is then reported to tracking services.
 * CoinShopManager also calls MarkingPrice to highlight a pack covering a diamond shortfall.
 */
using UnityEngine;
using System.Collections.Generic;
using JALNEDOR;
using UnityEngine.Purchasing;
using CF.Purchase4;
using CF.Purchase4.Android.Consumable;

public class PurchaseShopManager : MonoBehaviour
{
    /// <summary>
    /// Store product IDs; each index matches the same index in ItemName, PriceArray, GetArray,
    /// BonusArray, spriteList and BillingProductId.
    /// </summary>
    public static string[] ProductName = new string[]{
     "com.obveza.bowlingstrike.ruby_1",
     "com.obveza.bowlingstrike.ruby_2",
     "com.obveza.bowlingstrike.ruby_3",
     "com.obveza.bowlingstrike.ruby_4",
     "com.obveza.bowlingstrike.ruby_5",
     "com.obveza.bowlingstrike.ruby_6"
    };

    /// <summary> ゲーム内アイテム </summary>
    public static string[] ItemName = new string[]{
        "ルビー1",
        "ルビー2",
        "ルビー3",
        "ルビー4",
        "ルビー5",
        "ルビー6",
    };

    /// <summary> 金額 </summary>
     public  static int[] PriceArray = {240,
                                                        480,
                                                        1080,
                                                        2500,
                                                        4800,
                                                        9800};

     /// <summary> 取得量 </summary>
     public static int[] GetArray = {
            160,
            330,
            750,
            1800,
            3500,
            7500,
        };

    /// <summary> ボーナス量 </summary>
    public static int[] BonusArray = {
            0,
            10,
            30,
            133,
            300,
            967,
        };

    /// <summary>
    /// The pack being bought; written in Purchase and read by the callbacks, so only one purchase
    /// is tracked at a time.
    /// </summary>
    private BillingProductId billingProductId;

    public enum BillingProductId
    {
        ruby_1 = 0,
        ruby_2,
        ruby_3,
        ruby_4,
        ruby_5,
        ruby_6,
    }

    // 商品アイコン
    public List<Sprite> spriteList;

    [SerializeField]
    private PurchaseShop purchaseShopButtonOriginal;
    private List<PurchaseShop> purchaseShopButtonList;
    
    [SerializeField]
    private GameObject success;

    [SerializeField]
    private GameObject failure;

    [SerializeField]
    private CurrencyGetPerformance currencyGetPerformance;

    ProductBuyer _productBuyer; // デリゲート保持の都合上、フィールド化（ローカル化だと購入終了前にガベコレされる）

    public void Initialize()
    {
        if (success != null)
        {
            success.gameObject.SetActive(false);
        }
        if (failure != null)
        {
            failure.gameObject.SetActive(false);
        }

        // Clones are made once and then only relabeled on later calls.
        if (purchaseShopButtonList == null || purchaseShopButtonList.Count == 0)
        {
            purchaseShopButtonList = new List<PurchaseShop>();
            purchaseShopButtonOriginal.gameObject.SetActive(false);
            for (int i = 0; i < 6; i++)
            {
                PurchaseShop _purchaseShopButton = Instantiate(purchaseShopButtonOriginal);
                _purchaseShopButton.transform.SetParent(purchaseShopButtonOriginal.transform.parent);
                _purchaseShopButton.transform.localScale = purchaseShopButtonOriginal.transform.localScale;
                _purchaseShopButton.transform.position = purchaseShopButtonOriginal.transform.position;
                _purchaseShopButton.gameObject.SetActive(true);

                purchaseShopButtonList.Add(_purchaseShopButton);
            }
        }
        for (int i = 0; i < purchaseShopButtonList.Count; i++)
        {
            purchaseShopButtonList[i].Initialize(i, spriteList[i], PriceArray[i], GetArray[i], BonusArray[i],ItemName[i]);
        }
    }

    /// <summary>
    /// Clears all markers, then marks the first pack whose GetArray amount is at least price,
    /// falling back to the last pack. Example: 350 marks the 750 pack; 9000 marks the 7500 pack;
    /// zero only clears.
    /// </summary>
    public void MarkingPrice(int price)
    {
        for (int i = 0; i < GetArray.Length; i++)
        {
            purchaseShopButtonList[i].MarkerSet(false);
        }

        if (price == 0)
        {
            return;
        }

        for (int i = 0; i < GetArray.Length; i++)
        {
            if (GetArray.Length == i + 1)
            {
                purchaseShopButtonList[i].MarkerSet(true);
            }
            else if (GetArray[i] >= price)
            {
                purchaseShopButtonList[i].MarkerSet(true);
                break;
            }
        }
    }

    private void GetItem()
    {
        int getItemNum = 0;
        BillingProductId temp = billingProductId;
        getItemNum = GetArray[(int)temp];

        SaveData.Diamond += getItemNum;

        currencyGetPerformance.CurrencyGetPerformanceStart(false);
        PlayerPrefs.Save();

        // Clears any shortfall highlight once rubies have been granted.
        MarkingPrice(0);

        GameHistory.InsertDiamondGet("課金", 0, getItemNum, SaveData.Diamond, 0, string.Empty);
    }

    public void Purchase(BillingProductId bpID)
    {
        // A null field means no purchase is in flight; a second tap while one is pending goes
        // straight to the failure path.
        if (_productBuyer == null)
        {
            MainManager.Loading(true, 30f);
            billingProductId = bpID;
            // SaveData.GenerateId and the store product ID for the chosen pack are passed along
            // with both callbacks.
            _productBuyer = new ProductBuyer(SaveData.GenerateId, ProductName[(int)billingProductId], ProductBuyerSuccess, ProductBuyerFailed);
        }
        else
        {
            ProductBuyerFailed(null);
        }
    }

    public void ProductBuyerSuccess(IPurchase purchase)
    {
        _productBuyer = null;
        ProductBuyer buyer = purchase as ProductBuyer;
        // The product is looked up again by ID to read its currency code, transaction ID and
        // localized price for reporting.
        Product product = buyer.GetProduct(ProductName[(int)billingProductId]);

        string isoCurrencyCode = product.metadata.isoCurrencyCode;
        string transactionID = product.transactionID;


        MainManager.Loading(false, 30f);
        if (success != null)
        {
            success.gameObject.SetActive(true);
        }

        // Rubies are granted before the tracking calls, and the catch below keeps any tracking
        // exception from reaching the caller after the grant.
        GetItem();
        Debug.Log("課金成功");

        try
        {
            GoogleAnalytics.LogPurchase((int)billingProductId, ProductName[(int)billingProductId], ProductName[(int)billingProductId], ProductName[(int)billingProductId], product.metadata.localizedPrice.ToString(),
            "1", transactionID, isoCurrencyCode);

            AppsFlyerManager.Purchase(product.metadata.isoCurrencyCode, product.metadata.localizedPrice.ToString());
            IGAWorksManager.Purchase(transactionID, ProductName[(int)billingProductId], billingProductId.ToString(), PriceArray[(int)billingProductId],
                1, IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.JP_JPY, "coin");
        }
        catch
        {
            Debug.LogWarning("トラッキングエラー");
        }
    }

    public void ProductBuyerFailed(IPurchase purchase)
    {
        // Clearing the buyer lets the next Purchase call start a new one.
        _productBuyer = null;
        MainManager.Loading(false, 30f);
        if (failure != null)
        {
            failure.gameObject.SetActive(true);
        }
        Debug.Log("課金失敗");
    }
}
