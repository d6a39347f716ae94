/*
 * Adds a level badge and a level-up or details button to the base item node for the equipment
 * change menu. ItemNodeSet hides the selection balloon and hands off to the base class, which then
 * calls the overridden CharactorNodeSet or NonCharactorNodeSet depending on the item type. The
 * button handlers pass the node's partsCheck, itemId, partsNumber, level and nodeNumber to the
 * EquipmentManager. A node therefore has to be set before any of its buttons is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemSelectNode : ItemNodeBase
{
    //全体の管理クラス
    [SerializeField]
    private EquipmentManager equipmentManager;

    //通常ボールのアイテムセレクト用
    [SerializeField]
    private GameObject itemCheckBalloon;

    //レベル表示用の枠の画像
    [SerializeField]
    private Image levelImage;

    //レベル表示のテキスト
    [SerializeField]
    private Text levelText;

    //マックスレベル時の'-'画像
    [SerializeField]
    private Image levelMaxImage;

    //レベルアップ中の背景と数値の非表示＆レベルアップボタンのオブジェアイコン
    [SerializeField]
    private Image levelUpIcon;

    //詳細のボタン
    [SerializeField]
    private Button detailsButton;

    //レベルアップボタン
    [SerializeField]
    private Button levelUpButton;

    //レベルアップに必要なコイン量
    [SerializeField]
    private Text levelUpNeedCoin;

    //レベルアップに必要なexp量
    private int needMoreCount;

    /// <summary>
    /// アイテムノードのセットですよ
    /// </summary>
    public override void ItemNodeSet(ItemType partsCheck, int itemId, int nodeNumber)
    {
        //装備の選択時に表示されるシルエット（シングル弾しかない為こっちで非表示）
        if (itemCheckBalloon != null)
        {
            itemCheckBalloon.SetActive(false);
        }
        // The balloon is hidden before the base setup runs, so every fresh set starts with it
        // closed.
        base.ItemNodeSet(partsCheck, itemId, nodeNumber);
    }

    /// <summary>
    /// 装備以外のアイテムはこれを使用
    /// </summary>
    protected override void CharactorNodeSet()
    {
        base.CharactorNodeSet();
        // Items without exp never offer a level-up, so the level-up icon is always off on this
        // path.
        levelUpIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// 装備はこれ使いますよ
    /// </summary>
    protected override void NonCharactorNodeSet()
    {
        // The base call fills level, exp, levelUpExp and partsNumber, and everything below reads
        // those fields.
        base.NonCharactorNodeSet();

        bool levelMax = false;
        if (level >= MstDatas.MaxLevel)
        {
            levelMax = true;
        }
        //βバージョンでは青10（入れ物3つ）までなんで、レベルキャップ10までで表示の調整です
        LevelTextCheck(level, levelMax);

        int needLevelUpCoin = 100;
        string mstLevelUpCoin = string.Empty;

        //暫定でパーツの装備IDを基にして
        if (partsCheck == ItemType.Ball)
        {
            // Master tables start at index 0 while item IDs start at 1, so itemId 3 reads
            // BallMsts[2].
            BallMst mst = MstDatas.BallMsts[itemId - 1];
            mstLevelUpCoin = mst.nextLevelCoin;
        }
        else
        {
            EquipmentsMst mst = MstDatas.EquipmentsMsts[itemId - 1];
            mstLevelUpCoin = mst.nextLevelCoin;
        }

        // nextLevelCoin is a comma-separated list with one coin cost per level; if the entry is
        // empty or not read, the default of 100 coins stays.
        string[] mstLevelUp = mstLevelUpCoin.Split(',');

        // Costs are read only for levels up to 9. Levels 0 and 1 both read index 0, and level 5
        // reads index 4.
        if (level <= 9)
        {
            int levelUpMstSelect = level - 1;
            if (levelUpMstSelect < 0)
            {
                levelUpMstSelect = 0;
            }

            if (!(string.IsNullOrEmpty(mstLevelUp[levelUpMstSelect])))
            {
                needLevelUpCoin = int.Parse(mstLevelUp[levelUpMstSelect]);
            }
        }
        //経験値が足りていて、レベルが10未満
        if (exp >= levelUpExp && !levelMax)
        {
            // Level-up is offered only when the stored exp reaches levelUpExp and the item is
            // below MaxLevel. While it is offered, the details button is hidden and the coin cost
            // is shown.
            levelUpButton.gameObject.SetActive(true);
            levelUpIcon.gameObject.SetActive(true);
            detailsButton.gameObject.SetActive(false);
            levelUpNeedCoin.text = needLevelUpCoin.ToString();
            // levelUpCheck and needMoreCount are later passed to the manager's information dialog.
            levelUpCheck = true;
        }
        else
        {
            levelUpButton.gameObject.SetActive(false);
            levelUpIcon.gameObject.SetActive(false);
            detailsButton.gameObject.SetActive(true);
            levelUpCheck = false;
            // Exp still missing for the next level: for example, levelUpExp 100 and exp 70 give
            // 30.
            needMoreCount = levelUpExp - exp;
        }
    }

    /// <summary>
    /// レベルの表示切替です
    /// </summary>
    /// <param name="level"></param>
    /// <param name="levelMax"></param>
    private void LevelTextCheck(int level, bool levelMax)
    {
        // At max level the frame and the number are swapped for the max image; the number text is
        // written in both cases.
        levelImage.gameObject.SetActive(!levelMax);
        levelText.gameObject.SetActive(!levelMax);
        levelMaxImage.gameObject.SetActive(levelMax);
        levelText.text = level.ToString();
    }

    /// <summary>
    /// セレクトボタンを押されたときのノードの挙動
    /// </summary>
    public void ItemSelectCheck()
    {
        //装備の情報を変更してから
        equipmentManager.StatusDialogCheck(partsCheck, itemId);
        //装備ならば掴んでいるボールの変更
        ItemBallonActive();
    }

    /// <summary>
    /// 球のセレクトボタンを押されたときのノードの挙動
    /// </summary>
    public void ItemBallonActive()
    {
        //装備ではないときは普通にパーツを装備
        if (partsNumber == 0)
        {
            // partsNumber 0 comes from CharactorNodeSet. Such items go straight to PartsSet with
            // this node's position, while exp items (1 or 2) hand their balloon to the manager
            // instead.
            NodeSelectButton();
        }
        //装備の時
        else
        {
            equipmentManager.ItemBalloonCheckButton(itemCheckBalloon);
        }
    }

    /// <summary>
    /// ノードの選択時に発動する動き
    /// </summary>
    public void NodeSelectButton()
    {
        equipmentManager.PartsSet(nodeNumber);
    }

    /// <summary>
    /// アイテムをレベルアップさせるボタン
    /// </summary>
    public void ItemLevelUp()
    {
        // The manager gets partsNumber (1 for equipment, 2 for balls) and the ID; this node does
        // not change its own display here.
        equipmentManager.ItemLevelUp(partsNumber, itemId);
    }

    /// <summary>
    /// 左下の詳細ボタンを押したときの挙動
    /// </summary>
    public void ItemInformationCheck()
    {
        // Balls (partsNumber 2) and no-exp items (0) report ItemType.Ball; only equipment (1)
        // looks up its real type in the master table.
        ItemType type = ItemType.Ball;
        if (partsNumber == 1)
        {
            type = MstDatas.EquipmentsMsts[itemId - 1].itemType;
        }
        equipmentManager.ItemInformationCheck(itemId, partsNumber, type, level, levelUpCheck, nodeNumber, needMoreCount);

    }
}
