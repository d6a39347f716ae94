/*
 * Sells coin packs for in-game diamonds. Initialize clones six CoinShop buttons from a template
 * and fills them from the parallel static arrays. A button tap calls Buy, which remembers the pack
 * and opens a confirm dialog; ConfirmButton then spends diamonds and grants coins, or shows the
 * failure panel. From the failure panel, PurchaseShopOpenButton passes the diamond shortfall to
 * PurchaseShopManager so it highlights a ruby pack, then moves to the diamond shop. The stored
 * productId links these steps, so Buy must run before ConfirmButton or PurchaseShopOpenButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JALNEDOR;
using UnityEngine.Purchasing;
using CF.Purchase4;
using CF.Purchase4.Android.Consumable;

public class CoinShopManager : MonoBehaviour
{
    /// <summary>
    /// Index i in ProductName, ItemName, PriceArray, GetArray, BonusArray, spriteList and
    /// CoinProductId all describe the same pack, so these must keep the same length and order.
    /// </summary>
    public static string[] ProductName = new string[]{
     "coin_1",
     "coin_2",
     "coin_3",
     "coin_4",
     "coin_5",
     "coin_6"
    };

    /// <summary> ゲーム内アイテム </summary>
    public static string[] ItemName = new string[]{
        "一握りのコイン",
        "コインの袋",
        "コインの箱",
        "コインの樽",
        "コインの荷車",
        "コインの山",
    };

    /// <summary> 金額 </summary>
     public static  int[] PriceArray = {120,
                                                        220,
                                                        550,
                                                        1200,
                                                        2100,
                                                        4200};

     /// <summary> 取得量 </summary>
     public static int[] GetArray = {
            500,
            1000,
            2600,
            6500,
            12000,
            25000,
        };

    /// <summary> ボーナス量 </summary>
    public static int[] BonusArray = {
            0,
            83,
            308,
            1500,
            3250,
            7500,
        };

    /// <summary>
    /// Set by Buy and read by ConfirmButton, PurchaseShopOpenButton and GetItem.
    /// </summary>
    private CoinShopManager.CoinProductId productId;

    public enum CoinProductId
    {
        coin_1 = 0,
        coin_2,
        coin_3,
        coin_4,
        coin_5,
        coin_6,
    }

    // 商品アイコン
    public List<Sprite> spriteList;

    [SerializeField]
    private CoinShop coinShopButtonOriginal;
    private List<CoinShop> coinShopButtonList;

    [SerializeField]
    private PurchaseShopManager purchaseShopManager;
    [SerializeField]
    private HomeManager homeManager;

    [SerializeField]
    private GameObject success;

    [SerializeField]
    private GameObject failure;

    [SerializeField]
    private GameObject confirmDialog;
    [SerializeField]
    private Text confirmNameText;
    [SerializeField]
    private Text confirmGetNumText;
    [SerializeField]
    private Text confirmPriceNumText;
    [SerializeField]
    private Image confirmItemImage;

    [SerializeField]
    private CurrencyGetPerformance currencyGetPerformance;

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

        // Buttons are cloned only once; later calls reuse them and only refresh their labels, so a
        // language change takes effect. Clones keep the template's serialized references,
        // including the manager they call.
        if (coinShopButtonList == null || coinShopButtonList.Count == 0)
        {
            coinShopButtonList = new List<CoinShop>();
            coinShopButtonOriginal.gameObject.SetActive(false);
            for (int i = 0; i < 6; i++)
            {
                CoinShop _coinShopButton = Instantiate(coinShopButtonOriginal);
                _coinShopButton.transform.SetParent(coinShopButtonOriginal.transform.parent);
                _coinShopButton.transform.localScale = coinShopButtonOriginal.transform.localScale;
                _coinShopButton.transform.position = coinShopButtonOriginal.transform.position;
                _coinShopButton.gameObject.SetActive(true);

                coinShopButtonList.Add(_coinShopButton);
            }
        }
        for (int i = 0; i < coinShopButtonList.Count; i++)
        {
            coinShopButtonList[i].Initialize(i, spriteList[i], PriceArray[i], GetArray[i], BonusArray[i],ItemName[i]);
        }
    }

    /// <summary>
    /// Clears every marker, then marks the first pack whose GetArray amount covers price, or the
    /// last pack when none does. Example: price 700 skips 500 and marks the 1000-coin pack; price
    /// 30000 marks the 25000 pack. Zero only clears.
    /// </summary>
    public void MarkingPrice(int price)
    {
        for (int i = 0; i < GetArray.Length; i++)
        {
            coinShopButtonList[i].MarkerSet(false);
        }

        if(price == 0)
        {
            return;
        }

        for (int i = 0; i < GetArray.Length; i++)
        {
            if (GetArray.Length == i + 1)
            {
                coinShopButtonList[i].MarkerSet(true);
            }
            else if (GetArray[i] >= price)
            {
                coinShopButtonList[i].MarkerSet(true);
                break;
            }
        }
    }
    public void Buy(CoinProductId cpId)
    {
        productId = cpId;
        confirmNameText.text = ItemName[(int)productId].ToString();
        confirmGetNumText.text = "×" + GetArray[(int)productId].ToString();
        confirmPriceNumText.text = PriceArray[(int)productId].ToString();
        confirmItemImage.sprite = spriteList[(int)productId];

        confirmDialog.gameObject.SetActive(true);
    }

    public void ConfirmButton()
    {
        // Diamonds are deducted before GetItem, so the history entry below records the balance
        // after payment.
        if (SaveData.Diamond >= PriceArray[(int)productId])
        {
            SaveData.Diamond -= PriceArray[(int)productId];
            GetItem();
            confirmDialog.gameObject.SetActive(false);
            success.gameObject.SetActive(true);

            GameHistory.InsertDiamondUse("コイン購入", 0, PriceArray[(int)productId], SaveData.Diamond, 0, string.Empty);
        }
        else
        {
            confirmDialog.gameObject.SetActive(false);
            failure.gameObject.SetActive(true);
        }
    }

    public void PurchaseShopOpenButton()
    {
        failure.gameObject.SetActive(false);
        // Shortfall example: a 550-diamond pack with 200 diamonds gives 350; the ruby shop skips
        // its 160 and 330 packs and marks the 750 one.
        purchaseShopManager.MarkingPrice(PriceArray[(int)productId] - SaveData.Diamond);
        homeManager.DiamondShopMoveAction();
    }

    private void GetItem()
    {
        int getItemNum = 0;
        CoinProductId temp = productId;
        getItemNum = GetArray[(int)temp];
        
        SaveData.CoinCount += getItemNum;

        currencyGetPerformance.CurrencyGetPerformanceStart(true);
        PlayerPrefs.Save();

        // Zero clears any shortfall highlight once the coins are granted.
        MarkingPrice(0);
    }
}
