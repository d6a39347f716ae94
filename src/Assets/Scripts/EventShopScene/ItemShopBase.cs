/*
 * Base for a shop button: Initialize fills the image and label texts from the supplied pack
 * values, BuyButton is left to each subclass, and MarkerSet toggles the highlight that shop
 * managers use to point at a recommended pack.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;


public abstract class ItemShopBase : MonoBehaviour {

    [SerializeField]
    protected Image image;
    [SerializeField]
    protected Text priceNumText;

    [SerializeField]
    protected Text getNumText;
    [SerializeField]
    protected Text bonusNumText;
    [SerializeField]
    protected Text nameText;

    protected string nameString = string.Empty;
    [SerializeField]
    protected GameObject marker;

    /// <summary>
    /// Defaults; subclasses overwrite both before calling Initialize.
    /// </summary>
    protected string priceString = "￥";
    protected string bonusString = "個お得!";

    protected int priceNum;
    protected int getNum;
    protected int bonusNum;

    public virtual void Initialize(int index, Sprite sprite, int priceNum, int getNum, int bonusNum, string nameString)
    {


        image.sprite = sprite;
        this.priceNum = priceNum;
        this.getNum = getNum;
        this.bonusNum = bonusNum;
        this.nameString = nameString;
        // Example: prefix "￥" and 240 give "￥240"; bonus 10 with " Bonus!" gives "10 Bonus!".
        priceNumText.text = priceString + this.priceNum.ToString();
        getNumText.text = "×" + this.getNum.ToString() + string.Empty;
        bonusNumText.text = string.Empty + this.bonusNum.ToString() + bonusString;

        // The bonus label's parent is hidden for a zero bonus, so the first pack in each table
        // shows no bonus row.
        if (bonusNum == 0)
        {
            bonusNumText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            bonusNumText.transform.parent.gameObject.SetActive(true);
        }

        nameText.text = nameString;

    }

    public abstract void BuyButton();
    
    public void MarkerSet(bool active)
    {

        marker.gameObject.SetActive(active);
    }
}
