/*
 * Shows a detail dialog for one item in two modes: equipment mode, opened by InformationEquipSet,
 * with level-up cost and set/level-up buttons, and daily-shop mode, opened by InformationDailySet,
 * with price, gained exp and a buy button. Both call DataSet, which reads the item's master row at
 * id - 1 and takes stats and the exp requirement from comma-separated per-level strings at index
 * level - 1. DataSet also fills the gauges and rarity effects and builds a preview model via
 * ModelIns. The open methods store the ids, node and price that ItemSet, ItemLevelUp and BuySelect
 * read later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemInformationDialog : MonoBehaviour
{
    /// <summary>
    /// Read only by BuySelect to choose between ball and equipment save data. Only
    /// InformationDailySet updates it, so equipment mode leaves the last value in place.
    /// </summary>
    private ItemType itemType = ItemType.Glove;

    [Header("Base")]
    [SerializeField] private Text itemNameText;

    [SerializeField] private Image rarityIcon;
    [SerializeField] private Image levelImage;
    [SerializeField] private Text levelText;
    [SerializeField] private Image levelMaxImage;

    [SerializeField] private Image expGaugeImage;
    [SerializeField] private Text expCheckText;
    [SerializeField] private Image powerGaugeImage;
    [SerializeField] private Image curveGaugeImage;
    [SerializeField] private Image controlGaugeImage;
    [SerializeField] private GameObject pondInfromation;
    [SerializeField] private Image[] pondImages;
    [SerializeField] private Sprite[] pondSelectSprites;
    [SerializeField] private Sprite[] pondNonSelectSprites;
    [SerializeField] private PartsModelOriginalList partsModelOrigiinals;
    [SerializeField] private GameObject objeParent;
    [SerializeField] private Animator buySuccessAnimator;

    /// <summary>
    /// The preview model currently under objeParent. ModelIns destroys it before building the next
    /// one.
    /// </summary>
    private GameObject setObje;
    [SerializeField] private GameObject[] usualRarityEffe;

    [SerializeField] private ModelInsSamples modelInsSamples;

    [SerializeField] private DialogOpenClose activeChangeObje;

    [SerializeField] private GameObject equipParent;
    [SerializeField] private GameObject dailyParent;

    [SerializeField] private Sprite[] raritySprite;
    /// <summary>
    /// Rarity of the item last passed to DataSet. BuySelect sends it to the shop, and
    /// BuySuccessAction uses it to pick which purchase effect to show.
    /// </summary>
    private int rarityNumber;

    // 強化情報用
    [SerializeField] [Header("ItemInfo")] private EquipmentManager equipmentManager;

    [SerializeField] private Image levelUpArrow;
    [SerializeField] private Button setButton;
    [SerializeField] private Button levelUpButton;
    [SerializeField] private Button levelUpButtonFilter;
    [SerializeField] private Text useCoinText;
    [SerializeField] private Animator notEnoughExpDialog;
    [SerializeField] private Text notEnoughExpText;

    /// <summary>
    /// Stored by InformationEquipSet and placed between the two localized texts when
    /// NotEnoughExpActive shows the shortage popup.
    /// </summary>
    private int needMoreCount;
    /// <summary>
    /// These three are captured by InformationEquipSet so that ItemSet and ItemLevelUp act on the
    /// item the dialog is showing.
    /// </summary>
    private int selectNodeNumber;
    private int selectId;
    private int selectPartsNumber;

    // 購入情報用
    [SerializeField] [Header("DailyInfo")] private ShopManager shopManager;

    [SerializeField] private Text buyCountText;
    [SerializeField] private GameObject[] buyRarityEffe;
    [SerializeField] private GameObject buySelect;
    [SerializeField] private GameObject soldOutParent;
    [SerializeField] private Text getExpText;

    /// <summary>
    /// Captured by InformationDailySet and passed unchanged to ShopManager.BuySelect.
    /// </summary>
    private int itemId;
    private int price;
    private int buyCount;
    private int nodeNumber;

    /// <summary>
    /// Set while a purchase request is pending, so repeated taps send only one request. Both result
    /// callbacks clear it.
    /// </summary>
    private bool nowBuy = false;

    public GameObject GetObjeParent
    {
        // Reading this property also disables buySuccessAnimator, so any running purchase
        // animation stops before the caller uses the model parent.
        get
        {
            buySuccessAnimator.enabled = false;
            return objeParent;
        }
    }

    /// <summary>
    /// 装備の情報が欲しい時に使う
    /// </summary>
    /// <param name="id"></param>
    /// <param name="partsNumber"></param>
    /// <param name="itemType"></param>
    /// <param name="level"></param>
    public void InformationEquipSet(int id, int partsNumber, ItemType itemType, int level, bool levelUpCheck,int selectNodeNumber,int needMoreCount)
    {
        // The set button is placed at the mirror image of the level-up button's x. For example, a
        // level-up button at x = 120 puts the set button at x = -120. At max level the level-up
        // button is hidden, so x = 0 centers the set button alone.
        var levelupPos = levelUpButton.transform.localPosition;
        levelupPos.x = -levelupPos.x;
        if (level >= MstDatas.MaxLevel)
        {
            levelupPos.x = 0;
        }
        setButton.transform.localPosition = levelupPos;
        // Any shortage popup left over from a previous opening is hidden before new data is shown.
        notEnoughExpDialog.gameObject.SetActive(false);
        this.needMoreCount = needMoreCount;
        buySuccessAnimator.enabled = false;
        equipParent.SetActive(true);
        dailyParent.SetActive(false);
        this.selectNodeNumber = selectNodeNumber;
        selectId = id;
        selectPartsNumber = partsNumber;
        activeChangeObje.Open();

        // DataSet runs with equipInfo true so that it also updates the level-up arrow.
        DataSet(id, partsNumber, itemType, level, true);

        int mstNumber = level - 1;

        bool levelMax = false;
        if (level >= MstDatas.MaxLevel)
        {
            levelMax = true;
        }

        string up = string.Empty;
        string level_Power = string.Empty;
        string level_Curve = string.Empty;
        string level_Control = string.Empty;

        // partsNumber 1 selects the equipment table and any other value selects the ball table.
        // This method reads nextLevelCoin for the coin price, while DataSet reads nextLevelCard
        // for the exp requirement.
        if (partsNumber == 1)
        {
            EquipmentsMst equipMst = MstDatas.EquipmentsMsts[id - 1];
            up = equipMst.nextLevelCoin;
            level_Power = equipMst.power;
            level_Curve = equipMst.curve;
            level_Control = equipMst.control;
        }
        else
        {
            BallMst ballMst = MstDatas.BallMsts[id - 1];
            up = ballMst.nextLevelCoin;
            level_Power = ballMst.power;
            level_Curve = ballMst.curve;
            level_Control = ballMst.control;
        }

        // The cost defaults to 100 and is taken from the per-level list only for levels up to 9.
        // For level 3, the entry at index 2 is used; an empty entry keeps 100.
        int upNeedCoin = 100;
        if (level <= 9)
        {
            string[] upChecks = up.Split(',');

            if (!string.IsNullOrEmpty(upChecks[mstNumber]))
            {
                upNeedCoin = int.Parse(upChecks[mstNumber]);
            }
        }
        useCoinText.text = upNeedCoin.ToString();

        // At max level the button and its filter are hidden. Below max level the button is shown;
        // when levelUpCheck is false, the filter overlay appears and the Button component is
        // disabled so taps do nothing.
        if (levelMax)
        {
            levelUpButton.gameObject.SetActive(false);
            levelUpButtonFilter.gameObject.SetActive(false);
            levelUpButton.gameObject.SetActive(false);
        }
        else
        {
            levelUpButton.gameObject.SetActive(true);
            levelUpButtonFilter.gameObject.SetActive(!levelUpCheck);
            levelUpButton.enabled = levelUpCheck;
        }
    }

    /// <summary>
    /// 装備セットのボタンを押したとき
    /// </summary>
    public void ItemSet()
    {
        // Acts on the node stored by the last InformationEquipSet call.
        equipmentManager.PartsSet(selectNodeNumber);
    }

    /// <summary>
    /// 経験値をその装備に与えてレベルアップを行う
    /// </summary>
    public void ItemLevelUp()
    {
        equipmentManager.ItemLevelUp(selectPartsNumber, selectId);
    }

    /// <summary>
    /// ボタンで外部から呼び出し
    /// </summary>
    public void ActiveFalse(bool soon = false)
    {
        // Rarity effects are turned off on every close path.
        for (int i = 0; i < usualRarityEffe.Length; i++)
        {
            usualRarityEffe[i].SetActive(false);
        }

        // With soon set, the dialog object is deactivated at once. Otherwise Close is called only
        // while the dialog is still active, so closing an already hidden dialog does nothing.
        if (soon)
        {
            activeChangeObje.gameObject.SetActive(false);
        }
        else
        {
            if (activeChangeObje.gameObject.activeSelf)
            {
                activeChangeObje.Close();
            }
        }
    }

    /// <summary>
    /// 経験値が足りない場合にでるコメント
    /// </summary>
    public void NotEnoughExpActive()
    {
        if(notEnoughExpDialog == null)
        {
            return;
        }
        // The popup is activated and played from normalized time 0 on layer 0 so that its
        // animation restarts on every call. The message is the localized prefix, the stored
        // shortage count, then the localized suffix.
        notEnoughExpDialog.gameObject.SetActive(true);
        notEnoughExpDialog.Play(string.Empty, 0, 0f);
        notEnoughExpText.text = Localization.GetText("159") + needMoreCount + Localization.GetText("160");
    }

    private IEnumerator NonEnoughEnd()
    {
        yield return new WaitForAnimation(notEnoughExpDialog, 0);

        // After waiting on layer 0, the state is set to normalized time 1 so the popup is left at
        // its end pose before it is hidden.
        notEnoughExpDialog.Play(string.Empty, 0, 1f);
        notEnoughExpDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// デイリー購入に関する情報を表示する
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="itemType"></param>
    /// <param name="level"></param>
    public void InformationDailySet(int itemId, int partsNumber, ItemType itemType, int level,
        int buyCount, int price, int nodeNumber)
    {
        // Disabling the purchase animator first means no earlier success animation keeps running
        // when the dialog is reused.
        buySuccessAnimator.enabled = false;
        equipParent.SetActive(false);
        dailyParent.SetActive(true);
        this.itemId = itemId;
        this.itemType = itemType;
        this.price = price;
        this.buyCount = buyCount;
        this.nodeNumber = nodeNumber;
        // Shows the exp gained by buying; buyCount 5 reads "+5". buyCountText below shows the
        // price.
        getExpText.text = "+" + buyCount.ToString();

        activeChangeObje.Open();

        // ステータスのセットを行う
        DataSet(itemId, partsNumber, itemType, level, false);

        buyCountText.text = price.ToString();

        // Each opening resets the dialog to the buyable state. BuySelect's success callback swaps
        // these two objects.
        buySelect.SetActive(true);
        soldOutParent.SetActive(false);
    }

    /// <summary>
    /// 購入選択を行い、サーバーに申請する
    /// </summary>
    public void BuySelect()
    {
        if(nowBuy)
        {
            return;
        }
        nowBuy = true;

        // Old exp is read before the request so that BuySuccessAction can animate from the
        // pre-purchase value.
        float oldExp = 0;
        if (itemType == ItemType.Ball)
        {
            oldExp = SaveData.BallExpLoad(itemId);
        }
        else
        {
            oldExp = SaveData.EquipmentExpLoad(itemId);
        }
        // On success, the buy button is replaced by the sold-out marker and the gauge animation
        // starts. On failure, the dialog closes. Both paths clear nowBuy so another purchase can
        // be attempted.
        shopManager.BuySelect(itemType, itemId, price, buyCount, nodeNumber, rarityNumber, () =>
        {
            buySelect.SetActive(false);
            soldOutParent.SetActive(true);
            StartCoroutine(BuySuccessAction(oldExp, itemType, itemId));
            nowBuy = false;
        }, () =>
        {
            ActiveFalse();
            nowBuy = false;
        });
    }

    /// <summary>
    /// 購入成功時のアクション
    /// </summary>
    /// <returns></returns>
    private IEnumerator BuySuccessAction(float oldExp, ItemType itemtype, int itemId)
    {
        float newExp = 0;
        float useExp = 0;
        int level = 0;
        string expSt = string.Empty;

        // Level, exp and requirement are read when the coroutine runs, which is after the success
        // callback.
        int mstNumber = itemId - 1;
        if (itemtype == ItemType.Ball)
        {
            level = SaveData.BallLevelLoad(itemId);
            expSt = MstDatas.BallMsts[mstNumber].nextLevelCard;
        }
        else
        {
            level = SaveData.EquipmentLevelLoad(itemId);
            expSt = MstDatas.EquipmentsMsts[mstNumber].nextLevelCard;
        }

        if (itemtype == ItemType.Ball)
        {
            newExp = SaveData.BallExpLoad(itemId);
        }
        else
        {
            newExp = SaveData.EquipmentExpLoad(itemId);
        }

        string[] useExpSt = expSt.Split(',');
        // The requirement for the current level is the list entry at index level - 1. If that
        // entry is empty, useExp stays 0.
        if (!string.IsNullOrEmpty(useExpSt[level - 1]))
        {
            useExp = int.Parse(useExpSt[level - 1]);
        }

        buySuccessAnimator.enabled = true;

        // Only the purchase effect matching the rarity from the last DataSet call is shown.
        for (int i = 0; i < buyRarityEffe.Length; i++)
        {
            if (i == rarityNumber)
            {
                buyRarityEffe[i].SetActive(true);
            }
            else
            {
                buyRarityEffe[i].SetActive(false);
            }
        }
        yield return new WaitForSeconds(1);
        int timeOutCount = 0;
        // 経験値：ゲージを移動
        float timeCheck = 0;
        float maxTime = 1f;
        // Fill is exp divided by the requirement. With oldExp 20, newExp 50 and useExp 100, the
        // gauge goes from 0.2 to 0.5 over maxTime, and halfway the label reads "35/100".
        float startFill = oldExp / useExp;
        float endFill = newExp / useExp;
        while (timeCheck < maxTime)
        {
            // Caps the loop at 1000 frames; if the cap is reached, the gauge jumps to its final
            // fill.
            if (timeOutCount >= 1000)
            {
                expGaugeImage.fillAmount = endFill;
                break;
            }
            timeCheck += Time.deltaTime;
            float time = timeCheck / maxTime;
            expGaugeImage.fillAmount = Mathf.Lerp(startFill, endFill, time);
            expCheckText.text = ((int)Mathf.Lerp(oldExp, newExp, time)).ToString() + "/" + useExp.ToString();
            yield return null;
            timeOutCount++;
        }
        // Holds the result for one second, then stops the animator and closes the dialog through
        // ActiveFalse.
        yield return new WaitForSeconds(1);
        buySuccessAnimator.enabled = false;
        ActiveFalse();
    }

    /// <summary>
    /// Fills the shared name, rarity, gauges and model for both modes. equipInfo true also updates
    /// the level-up arrow used in equipment mode.
    /// </summary>
    protected void DataSet(int id, int partsNumber, ItemType itemType, int level, bool equipInfo)
    {
        // Purchase effects are cleared so none from a previous purchase shows over the newly
        // displayed data.
        for (int i = 0; i < buyRarityEffe.Length; i++)
        {
            buyRarityEffe[i].SetActive(false);
        }
        // Levels of 0 or less are shown as level 1, which also keeps the per-level index level - 1
        // at 0 or above.
        if (level <= 0)
        {
            level = 1;
        }

        bool levelMax = false;
        if (level >= MstDatas.MaxLevel)
        {
            levelMax = true;
        }
        ModelIns(id - 1, itemType);

        string itemName = string.Empty;
        int rarity = 0;
        int expData = 0;
        int expNeed = 100;

        float level_Power_Show = 0;
        float powerMax = 0;
        float level_Curve_Show = 0;
        float curveMax = 0;
        float level_Control_Show = 0;
        float controlMax = 0;

        string up = string.Empty;
        string level_Power = string.Empty;
        string level_Curve = string.Empty;
        string level_Control = string.Empty;

        // partsNumber 1 reads the equipment tables and save data. 2 reads the ball tables and
        // shows the pond display. Any other value leaves every per-level string empty and falls
        // back to rarity 2.
        if (partsNumber == 1)
        {
            // グローブ・アクセサリー・シューズ
            expData = SaveData.EquipmentExpLoad(id);
            EquipmentsMst equipMst = MstDatas.EquipmentsMsts[id - 1];
            itemName = equipMst.nameJpn;
            // English replaces the Japanese name; every other language keeps nameJpn.
            if (Language.NowLanguage == Language.LANGUAGE.English)
            {
                itemName = equipMst.nameEng;
            }
            rarity = equipMst.rarity;
            up = equipMst.nextLevelCard;
            level_Power = equipMst.power;
            level_Curve = equipMst.curve;
            level_Control = equipMst.control;

            pondInfromation.SetActive(false);
        }
        else if (partsNumber == 2)
        {
            // ボール
            expData = SaveData.BallExpLoad(id);
            BallMst ballMst = MstDatas.BallMsts[id - 1];

            itemName = ballMst.nameJpn;
            if(Language.NowLanguage == Language.LANGUAGE.English)
            {
                itemName = ballMst.nameEng;
            }
            rarity = ballMst.rarity;
            up = ballMst.nextLevelCard;
            level_Power = ballMst.power;
            level_Curve = ballMst.curve;
            level_Control = ballMst.control;

            pondInfromation.SetActive(true);
            PondSet(ballMst.pond);
        }
        else
        {
            Debug.Log("ステータスがないアイテムだよ");
            rarity = 2;
        }
        rarityNumber = rarity;

        // Every per-level string is indexed the same way: level 4 reads the fourth comma-separated
        // entry, at index 3. Empty entries keep the defaults of 0 for stats and 100 for the exp
        // requirement.
        int mstNumber = level - 1;

        string[] level_PowerCheck = level_Power.Split(',');
        if (!string.IsNullOrEmpty(level_PowerCheck[mstNumber]))
        {
            level_Power_Show = float.Parse(level_PowerCheck[mstNumber]);
        }

        string[] level_CurveCheck = level_Curve.Split(',');
        if (!string.IsNullOrEmpty(level_CurveCheck[mstNumber]))
        {
            level_Curve_Show = float.Parse(level_CurveCheck[mstNumber]);
        }

        string[] level_ControlCheck = level_Control.Split(',');
        if (!string.IsNullOrEmpty(level_ControlCheck[mstNumber]))
        {
            level_Control_Show = float.Parse(level_ControlCheck[mstNumber]);
        }

        string[] upChecks = up.Split(',');
        if (!string.IsNullOrEmpty(upChecks[mstNumber]))
        {
            expNeed = int.Parse(upChecks[mstNumber]);
        }

        // Each gauge is scaled against a per-type maximum stored in power, curve, control order.
        // Other item types leave the maxima at 0.
        switch (itemType)
        {
            case ItemType.Glove:
                powerMax = MstDatas.GloveParaMax[0];
                curveMax = MstDatas.GloveParaMax[1];
                controlMax = MstDatas.GloveParaMax[2];
                break;

            case ItemType.Accessory:
                powerMax = MstDatas.AccesoryParaMax[0];
                curveMax = MstDatas.AccesoryParaMax[1];
                controlMax = MstDatas.AccesoryParaMax[2];
                break;

            case ItemType.Shoes:
                powerMax = MstDatas.ShoesParaMax[0];
                curveMax = MstDatas.ShoesParaMax[1];
                controlMax = MstDatas.ShoesParaMax[2];
                break;

            case ItemType.Ball:
                powerMax = MstDatas.BallParaMax[0];
                curveMax = MstDatas.BallParaMax[1];
                controlMax = MstDatas.BallParaMax[2];
                break;

            default:
                break;
        }

        itemNameText.text = itemName;

        // rarity indexes both raritySprite and usualRarityEffe.
        rarityIcon.sprite = raritySprite[rarity];

        // At max level the numeric level is replaced by the max marker, the exp text is hidden and
        // the exp gauge is drawn full.
        levelText.gameObject.SetActive(!levelMax);
        levelImage.gameObject.SetActive(!levelMax);
        levelMaxImage.gameObject.SetActive(levelMax);

        GaugeAction.GaugeFilAamout(level_Power_Show, powerMax, powerGaugeImage);
        GaugeAction.GaugeFilAamout(level_Curve_Show, curveMax, curveGaugeImage);
        GaugeAction.GaugeFilAamout(level_Control_Show, controlMax, controlGaugeImage);
        if (levelMax)
        {
            expCheckText.gameObject.SetActive(false);
            expGaugeImage.fillAmount = 1;
        }
        else
        {
            expCheckText.gameObject.SetActive(true);
            GaugeAction.GaugeFilAamout(expData, expNeed, expGaugeImage);
            GaugeAction.ExpGaugeText(expData, expNeed, expCheckText, false);
            levelText.text = level.ToString();
        }

        for (int i = 0; i < usualRarityEffe.Length; i++)
        {
            if (i == rarity)
            {
                usualRarityEffe[i].SetActive(true);
            }
            else
            {
                usualRarityEffe[i].SetActive(false);
            }
        }

        // In equipment mode, the arrow appears only below max level when saved exp has reached the
        // requirement. For example, expData 120 against expNeed 100 at level 4 shows it.
        if (equipInfo)
        {
            if (level < MstDatas.MaxLevel)
            {
                if (expData >= expNeed)
                {
                    levelUpArrow.gameObject.SetActive(true);
                }
                else
                {
                    levelUpArrow.gameObject.SetActive(false);
                }
            }
            else
            {
                levelUpArrow.gameObject.SetActive(false);
            }
        }
    }

    private void PondSet(int pond)
    {
        // Pond values are offset by 12 to give an image index, so pond 14 highlights
        // pondImages[2]. A pond whose offset falls outside the array leaves every image
        // unselected.
        int setPond = pond - 12;
        for (int i = 0; i < pondImages.Length; i++)
        {
            if (setPond == i)
            {
                pondImages[i].sprite = pondSelectSprites[i];
            }
            else
            {
                pondImages[i].sprite = pondNonSelectSprites[i];
            }
        }
    }

    /// <summary>
    /// Replaces the preview under objeParent with a model for the item at zero-based master index
    /// mstNumber.
    /// </summary>
    public void ModelIns(int mstNumber, ItemType itemType)
    {
        var mst = MstDatas.EquipmentsMsts;

        if (setObje != null)
        {
            Destroy(setObje);
        }

        Renderer setRenderer = null;
        setObje = null;

        var pos = Vector3.zero;
        var angle = Vector3.zero;
        var scale = Vector3.zero;

        switch (itemType)
        {
            case ItemType.Glove:
                {
                    setRenderer = Instantiate(partsModelOrigiinals.GloveOriginal);

                    // Glove and shoe models take their variant from the equipment row's subID - 1.
                    // The ball case passes mstNumber itself to the ball material change.
                    ModelInformation.GloveChange(setRenderer, mst[mstNumber].subID - 1, false);
                    setObje = setRenderer.gameObject;

                    pos = new Vector3(0, -7.5f, 0);
                    angle = modelInsSamples.GloveSample.eulerAngles;
                    scale = modelInsSamples.GloveSample.localScale;
                    break;
                }
            case ItemType.Accessory:
                {
                    var type = mst[mstNumber].accessoryType;

                    // Accessory models come from ModelInformation rather than a cloned original.
                    // Type 0 accessories are placed at (180, 120) and other types at (50, 70).
                    var ins = ModelInformation.GetAcceModel(mst[mstNumber].subID - 1, type);
                    setObje = ins;

                    pos = new Vector3(50, 70, 0);
                    if (type == 0)
                    {
                        pos = new Vector3(180, 120, 0);
                    }

                    angle = modelInsSamples.AcceSample(type).eulerAngles;
                    scale = modelInsSamples.AcceSample(type).localScale;

                    break;
                }
            case ItemType.Shoes:
                {
                    setRenderer = Instantiate(partsModelOrigiinals.ShoesOriginal);

                    ModelInformation.ShoesChange(setRenderer, mst[mstNumber].subID - 1, false);
                    setObje = setRenderer.gameObject;

                    pos = new Vector3(0, 0, 0);
                    angle = modelInsSamples.ShoesSample.eulerAngles;
                    scale = modelInsSamples.ShoesSample.localScale;

                    break;
                }
            case ItemType.Ball:
                {
                    setRenderer = Instantiate(partsModelOrigiinals.BallOriginal);

                    ModelInformation.BallMaterialChange(setRenderer, mstNumber);
                    setObje = setRenderer.gameObject;

                    pos = new Vector3(0, 0, 0);
                    angle = modelInsSamples.BallSample.eulerAngles;
                    scale = modelInsSamples.BallSample.localScale;

                    break;
                }
            default:
                break;
        }

        // Position is local to objeParent. Scale is the sample's scale times 200 (2.5 × 80), so
        // 0.5 becomes 100. Rotation is set in world space from the sample's euler angles.
        setObje.transform.SetParent(objeParent.transform);
        setObje.transform.localPosition = pos;
        setObje.transform.localScale = scale * 2.5f * 80f;
        setObje.transform.eulerAngles = angle;
    }
}
