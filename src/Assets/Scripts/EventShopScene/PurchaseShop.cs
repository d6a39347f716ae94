/*
 * Acts as one ruby-pack button: it maps its slot index to a BillingProductId, sets yen-prefixed
 * labels for the current language, and starts a store purchase through PurchaseShopManager when
 * tapped.
 */
using UnityEngine;

public class PurchaseShop : ItemShopBase {

    [SerializeField]
    private PurchaseShopManager purchaseShopManager;

    [SerializeField]
    private PurchaseShopManager.BillingProductId billingProductId;


    public override void Initialize(int index,Sprite sprite,int priceNum, int getNum, int bonusNum, string nameString)
    {

        // The cast relies on index staying within the six enum values 0 to 5.
        billingProductId = (PurchaseShopManager.BillingProductId)index;
        if (Language.NowLanguage == Language.Japanese)
        {
            priceString = "￥";
            bonusString = " 個お得!";
        }
        else
        {
            priceString = "￥";
            bonusString = " Bonus!";
        }
        
        base.Initialize(index,sprite,priceNum,getNum,bonusNum, nameString);

    }

    public override void BuyButton()
    {
        purchaseShopManager.Purchase(billingProductId);
    }
}
