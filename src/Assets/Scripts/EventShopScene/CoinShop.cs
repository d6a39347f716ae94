/*
 * Acts as one coin-pack button: it maps its slot index to a coin product, sets label text for the
 * current language, and forwards taps to the coin shop manager's confirm dialog.
 */
using UnityEngine;

public class CoinShop : ItemShopBase {

    [SerializeField]
    private CoinShopManager purchaseShopManager;

    [SerializeField]
    private CoinShopManager.CoinProductId billingProductId;



    public override void Initialize(int index, Sprite sprite, int priceNum, int getNum, int bonusNum, string nameString)
    {
        billingProductId = (CoinShopManager.CoinProductId)index;
        // Both strings must be set before base.Initialize builds the labels; an empty priceString
        // shows coin prices with no currency sign.
        if (Language.NowLanguage == Language.Japanese)
        {
            priceString = "";
            bonusString = " 個お得!";
        }
        else
        {
            priceString = "";
            bonusString = " Bonus!";
        }

        base.Initialize(index,sprite,priceNum,getNum, bonusNum, nameString);
    }

    public override void BuyButton()
    {
        purchaseShopManager.Buy(billingProductId);
    }
}
