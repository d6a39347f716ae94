/*
 * Holds one shop entry. BoxNodeSet stores the box data and fills the image, lane label and price;
 * rank 0 reads "Lane 1". BoxSelectButton passes the stored id and price back to the owning
 * BoxShop.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxShopNode : MonoBehaviour
{
    private BoxShop shopBox;
    private int boxId;
    private int boxType;
    private int boxRank;
    private int useDiamond;

    [SerializeField] private Image boxImage;
    [SerializeField] private Text laneText;
    [SerializeField] private Text useDiamondText;

    public void BoxNodeSet(BoxShop shopBox, int boxId, int boxType, int boxRank, int useDiamond, Sprite sprite)
    {
        this.shopBox = shopBox;
        this.boxId = boxId;
        this.boxType = boxType;
        this.boxRank = boxRank;
        this.useDiamond = useDiamond;

        boxImage.sprite = sprite;

        laneText.text = "Lane " + (boxRank + 1).ToString();
        useDiamondText.text = useDiamond.ToString();
    }

    public void BoxSelectButton()
    {
        shopBox.BoxPurchaseDialogCheck(boxId, useDiamond);
    }



}
