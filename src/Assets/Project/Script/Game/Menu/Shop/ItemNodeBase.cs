/*
 * Shared base for item list nodes. ItemNodeSet stores the type, ID and node position, then picks a
 * layout by type. Character, face and body items get the shorter no-exp frame and go through
 * CharactorNodeSet, which shows them only when allowed. Every other type goes through
 * NonCharactorNodeSet, which loads level and exp from SaveData, looks up the next-level
 * requirement in the master table and fills the exp gauge. Both paths set partsNumber (0 for
 * no-exp items, 1 for equipment, 2 for balls) and openCheck, which NodeInformationRefresh and the
 * subclasses read later. Subclasses override the two set methods, call the base first and then add
 * their own display.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemNodeBase : MonoBehaviour
{
    //アイテムの表示と非表示。
    [SerializeField]
    protected bool itemSelectNodeCheck;

    //アイテムを表示するための背景の枠。
    [SerializeField]
    protected Image frameImage;

    //アイテムを表示するためのレアリティアイコン。
    [SerializeField]
    protected Image rarityIconImage;

    //アイテムを表示したときのフレーム。
    [SerializeField]
    protected Image setFrame;

    //倉庫に入っているアイテムの3Dオブジェを表示するための親オブジェクト。
    [SerializeField]
    protected GameObject objeParent;

    //アイテムにタッチして反応を返すためのボタン。
    [SerializeField]
    protected Button selectButton;

    //レアリティで切り替える背景。
    [SerializeField]
    protected Sprite[] frames;

    //EXP未使用アイテム用の背景。
    [SerializeField]
    protected Sprite[] nonExpFrame;

    //レアリティで切り替えるアイコン。
    [SerializeField]
    protected Sprite[] rarityIcons;

    //背景の大きさ切り替え用。
    [SerializeField]
    protected float normalHeight = 200;

    //EXP未使用アイテムのオフセット。
    [SerializeField]
    protected float nonExpPosY = -20;

    //通常アイテムのオフセット。
    [SerializeField]
    protected float normalPosY;

    //EXP未使用アイテム用の背景の大きさ。
    [SerializeField]
    protected float nonExpHeight = 160;

    //EXP表示用ゲージの親オブジェ。
    [SerializeField]
    protected GameObject gaugeParent;

    //EXP表示ゲージ。
    [SerializeField]
    protected Image expGauge;

    //EXPの数値文字。
    [SerializeField]
    protected Text expText;

    //入っている装備のタイプ
    protected ItemType partsCheck;
    //入っている装備のアイテムのID
    protected int itemId;
    //入っている装備のレベル
    protected int level;
    //入っている装備のEXP
    protected int exp;
    //次のレベルまでのEXP
    protected int levelUpExp;
    //EXPを使用するアイテムの場合はナンバーを入れる
    protected int partsNumber;
    //どのノードにはいっているかを記録
    [NonSerialized]
    public int nodeNumber;
    //このノードが開いているかの記録
    protected bool openCheck;
    //レベルアップ可能かの記録
    protected bool levelUpCheck;

    //アイテムの所持親を取得するためのプロパティ
    public GameObject GetObjeParent
    {
        get { return objeParent; }
    }

    //アイテムのIDを取得するためのプロパティ
    public int GetItemId
    {
        get { return itemId; }
    }

    //アイテムが開いているか確認するためのプロパティ
    public bool GetOpenCheck
    {
        get { return openCheck; }
    }

    /// <summary>
    /// アイテムノードのセットですよ
    /// </summary>
    public virtual void ItemNodeSet(ItemType partsCheck, int itemId, int nodeNumber)
    {
        // The fields are stored first because both set paths, and the subclass overrides they
        // dispatch to, read them.
        this.itemId = itemId;
        this.nodeNumber = nodeNumber;
        this.partsCheck = partsCheck;

        //3DオブジェがないノードはEXPを使用しないと判断
        if (partsCheck == ItemType.Charactor || partsCheck == ItemType.Face ||
            partsCheck == ItemType.Body)
        {
            //背景のオフセットを調整
            frameImage.transform.localPosition = new Vector2(0, nonExpPosY);
            //背景のデザインも違うので調整
            frameImage.rectTransform.sizeDelta = new Vector2(frameImage.rectTransform.sizeDelta.x, nonExpHeight);
            //専用のアイテムセットを用いる
            CharactorNodeSet();
            //EXPゲージを消す
            gaugeParent.SetActive(false);
        }
        else
        {
            //背景のオフセットを調整
            frameImage.transform.localPosition = new Vector2(0, normalPosY);
            //背景のデザインも違うので調整
            frameImage.rectTransform.sizeDelta = new Vector2(frameImage.rectTransform.sizeDelta.x, normalHeight);
            //専用のアイテムセットを用いる
            NonCharactorNodeSet();
        }

    }

    /// <summary>
    /// 表示中のアイテムを更新してくれるノード（この表示のみw）
    /// </summary>
    public void NodeInformationRefresh()
    {
        //装備か調べるために0（装備じゃないものか）を渡す
        if (partsNumber == 0)
        {
            // Reuses the path chosen at the last set through partsNumber. It rereads the save data
            // without touching the frame layout that ItemNodeSet chose.
            CharactorNodeSet();
        }
        else
        {
            NonCharactorNodeSet();
        }
    }

    /// <summary>
    /// 装備以外のアイテムはこれを使用
    /// </summary>
    protected virtual void CharactorNodeSet()
    {
        // Character IDs start at 1, so itemId 1 reads CharacterMsts[0]. The rarity picks both the
        // no-exp frame and the icon.
        int rarity = MstDatas.CharacterMsts[itemId - 1].rarity;
        frameImage.sprite = nonExpFrame[rarity];
        rarityIconImage.sprite = rarityIcons[rarity];

        //解放されていないパーツは表示しないように
        if (SaveData.CharacterLevelLoad(itemId) == 0 && itemSelectNodeCheck)
        {
            // The node is hidden only when the saved character level is 0 and itemSelectNodeCheck
            // is on; with the flag off it is always shown.
            gameObject.SetActive(false);
            openCheck = false;
        }
        else
        {
            gameObject.SetActive(true);
            openCheck = true;
        }

        // 0 marks a node without exp; NodeInformationRefresh and ItemSelectNode branch on this
        // value.
        partsNumber = 0;
    }

    /// <summary>
    /// 装備はこれ使いますよ
    /// </summary>
    protected virtual void NonCharactorNodeSet()
    {
        int level = 0;
        int exp = 0;
        int needLevelUp = 100;
        int rarity = 0;
        string levelUpCheck = string.Empty;

        //暫定でパーツの装備IDを基にして
        if (partsCheck == ItemType.Ball)
        {
            //担当するレベルと
            level = SaveData.BallLevelLoad(itemId);
            // The field keeps the saved level as read. The local copy is lowered to MaxLevel, and
            // also written back to save data, when the saved level is larger.
            this.level = level;

            //今のレベルが10を超える時
            if (level > MstDatas.MaxLevel)
            {
                level = MstDatas.MaxLevel;
                SaveData.BallLevelRecord(itemId, MstDatas.MaxLevel);
            }
            //担当するEXPの取得
            exp = SaveData.BallExpLoad(itemId);

            BallMst mst = MstDatas.BallMsts[itemId - 1];
            levelUpCheck = mst.nextLevelCard;
            rarity = mst.rarity;

            // 2 marks balls and 1 marks equipment; ItemSelectNode and the managers it calls tell
            // the two apart by this value.
            this.partsNumber = 2;
        }
        else
        {
            level = SaveData.EquipmentLevelLoad(itemId);
            this.level = level;

            if (level > MstDatas.MaxLevel)
            {
                level = MstDatas.MaxLevel;
                SaveData.EquipmentLevelRecord(itemId, MstDatas.MaxLevel);
            }

            exp = SaveData.EquipmentExpLoad(itemId);

            EquipmentsMst mst = MstDatas.EquipmentsMsts[itemId - 1];
            levelUpCheck = mst.nextLevelCard;
            rarity = mst.rarity;

            this.partsNumber = 1;
        }

        bool levelMax = false;

        //レベルが0より大きい
        if (level > 0 || !itemSelectNodeCheck)
        {
            // Shown when the item has a level, or always when itemSelectNodeCheck is off;
            // otherwise the node is hidden and marked as closed.
            openCheck = true;
            gaugeParent.SetActive(true);
            gameObject.SetActive(true);

            // nextLevelCard holds one exp requirement per level, separated by commas. Level 3
            // reads index 2, levels 0 and 1 read index 0, and an empty entry keeps the default of
            // 100.
            string[] mstLevelUp = levelUpCheck.Split(',');

            int levelUpMstSelect = level - 1;
            if (levelUpMstSelect < 0)
            {
                levelUpMstSelect = 0;
            }

            if (!(string.IsNullOrEmpty(mstLevelUp[levelUpMstSelect])))
            {
                needLevelUp = int.Parse(mstLevelUp[levelUpMstSelect]);
            }
            //到達レベルを10にしてあるので10以上がマックスレベル
            if (level >= MstDatas.MaxLevel)
            {
                levelMax = true;
            }
            
            // exp and levelUpExp are written to the fields only in this branch; ItemSelectNode
            // reads them right after the base call.
            this.exp = exp;
            levelUpExp = needLevelUp;
            ExpGaugeCheck(levelMax);
        }
        else
        {
            openCheck = false;
            gaugeParent.SetActive(false);
            gameObject.SetActive(false);
        }

        // The frame and icon follow rarity even when the node ends up hidden.
        frameImage.sprite = frames[rarity];
        rarityIconImage.sprite = rarityIcons[rarity];
    }

    /// <summary>
    /// EXPのゲージと表示の変更
    /// </summary>
    /// <param name="levelMaxCheck"></param>
    private void ExpGaugeCheck(bool levelMaxCheck)
    {
        expGauge.gameObject.SetActive(true);
        // At max level the gauge is drawn full with no text. Otherwise fill and text both come
        // from exp over levelUpExp, for example 30 of 100.
        if (levelMaxCheck)
        {
            expText.gameObject.SetActive(false);
            expGauge.fillAmount = 1;
        }
        else
        {
            GaugeAction.GaugeFilAamout(exp, levelUpExp, expGauge);
            expText.gameObject.SetActive(true);
            GaugeAction.ExpGaugeText(exp, levelUpExp, expText, false);
        }
    }

    /// <summary>
    /// 選ばれているかどうかでセットフレームのアクティブを変更
    /// </summary>
    public void SetActiveChange(bool active)
    {
        setFrame.gameObject.SetActive(active);
    }

    /// <summary>
    /// セットフレームのアクティブを確認する為のプロパティ
    /// </summary>
    public bool SelectCheck()
    {
        // Selection state lives only in the set frame's own active flag, so this reads back what
        // SetActiveChange last wrote.
        return setFrame.gameObject.activeSelf;
    }
}
