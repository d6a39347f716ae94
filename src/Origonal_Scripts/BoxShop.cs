/*
 * Builds the diamond shop's list of boxes from the shop master and sends a purchase through a
 * confirmation dialog to RewardBox. Initialize clones one BoxShopNode for each shop column whose
 * box type exists at the player's current StageMax rank. A node's button calls
 * BoxPurchaseDialogCheck, which stores the box id and price that BoxPurchase reads afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoxShop : MonoBehaviour
{

    [SerializeField] private HomeManager homeManager;
    [SerializeField] private RewardBox rewardBox;

    [SerializeField] private BoxShopNode shopBoxNodeOriginal;
    [SerializeField] private Sprite[] boxSprites;

    /// <summary>
    /// Kept between BoxPurchaseDialogCheck and BoxPurchase, so BoxPurchase uses whatever the last
    /// opened dialog stored.
    /// </summary>
    private int purchaseId;
    private int useDiamond;

    private List<JALNEDOR.BoxMstDto> boxDtos = new List<JALNEDOR.BoxMstDto>();
    [SerializeField] private List<BoxShopNode> shopBoxNodes = new List<BoxShopNode>();


    public void Initialize()
    {
        //----- ボックスセット -----

        //初期化

        if (shopBoxNodes.Count > 0)
        {
            for (int i = 0; i < shopBoxNodes.Count; i++)
            {
                var sb = shopBoxNodes[i];
                Destroy(sb.gameObject);
            }
            shopBoxNodes.Clear();
        }

        //mstデータ取得

        boxDtos = MstDatas.BoxMstList;
        // Row 0 of BoxShopMst holds a box type per column, and row 1 holds that column's diamond
        // price.
        int[][] shopMst = MstDatas.BoxShopMst;

        int stageMax = SaveData.StageMax;

        // The template is active only while cloning, so the clones come out active; it is hidden
        // again after the loop.
        shopBoxNodeOriginal.gameObject.SetActive(true);

        for (int i = 0; i < shopMst[0].Length; i++)
        {
            //セールボックス取得

            int boxId = SetBoxId(stageMax, shopMst[0][i]);

            //既に開放済みの場合は表記しない
            if (boxId == 0)
            {
                continue;
            }

            // Box ids are 1-based, and boxDtos is indexed by id - 1.
            int boxSelectId = boxId - 1;

            BoxShopNode boxShopNode = Instantiate(shopBoxNodeOriginal);
            CloneInsSet(boxShopNode.transform, shopBoxNodeOriginal.transform);

            //ボックスセット
            boxShopNode.BoxNodeSet(this,boxId, boxDtos[boxSelectId].bt, boxDtos[boxSelectId].r, shopMst[1][i], boxSprites[boxDtos[boxSelectId].bt]);

            shopBoxNodes.Add(boxShopNode);
        }

        shopBoxNodeOriginal.gameObject.SetActive(false);
    }



    private void CloneInsSet(Transform clone, Transform original)
    {
        clone.SetParent(original.parent);
        clone.localPosition = Vector3.zero;
        clone.localScale = Vector3.one;
    }


    /// <summary>
    /// Returns the id of the first box whose rank equals boxRank and whose type equals boxType, or
    /// 0 when none matches.
    /// </summary>
    private int SetBoxId(int boxRank, int boxType)
    {
        int id = 0;

        for (int i = 0; i < boxDtos.Count; i++)
        {
            if (boxDtos[i].r == boxRank && boxDtos[i].bt == boxType)
            {
                id = boxDtos[i].i;
                break;
            }
        }
        return id;
    }

    [SerializeField] private BoxInformation boxInformationDialog;

    //ボックス購入確認画面
    public void BoxPurchaseDialogCheck(int boxid, int useDiamond)
    {
        //箱開封中は購入不可
        if (rewardBox.BoxOpenNow)
        {
            return;
        }

        boxInformationDialog.ActiveChenge(true);
        boxInformationDialog.PurchaseCheck(boxDtos[boxid - 1], useDiamond);

        // Stored only after the dialog is shown; a call refused while a box is opening leaves the
        // previous values.
        this.purchaseId = boxid;
        this.useDiamond = useDiamond;
    }



    public void BoxPurchase()
    {
        boxInformationDialog.ActiveSoonFalse();

        //ダイヤ不足処理
        if (SaveData.Diamond < useDiamond)
        {
            homeManager.DiamondFailure(useDiamond);
            return;
        }

        //ガチャ箱
        rewardBox.OpenBox(purchaseId, () => 
        {
            // Diamonds are deducted, saved and logged only inside the callback given to OpenBox,
            // not before opening starts.
            SaveData.Diamond -= useDiamond;
            //セーブ
            PlayerPrefs.Save(); //最後に入れる
            rewardBox.GachaResult(RewardBox.BoxOpenType.PurchaseBox, useDiamond, 0);

            JALNEDOR.GameHistory.InsertDiamondUse("箱購入", 1, useDiamond, SaveData.Diamond);
        });
    }

}
