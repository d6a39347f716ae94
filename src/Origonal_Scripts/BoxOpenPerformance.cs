/*
 * Plays the box-opening reward sequence and turns screen taps into its steps. PeformanceStart
 * resets state, stores the reward lists and runs BoxOpen, which ends on a looping idle clip. The
 * flags openStartCheck, objeMoveSkipCheck and openEndCheck decide what ScreenTap does: start
 * OutPutAction, request a skip through objeAnimSkip, or run Close. OutPutAction shows the rewards
 * from the last list index to the first. For each one it calls InformationCheck to build the model
 * and set the rarity, level, levelMaxItem and maxExp, then animates the count and exp gauge. The
 * reward lists are index-aligned, so index i in each list describes the same reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoxOpenPerformance : MonoBehaviour
{
    [SerializeField] private Animator performanceParent;
    [SerializeField] private Animator frame;
    [SerializeField] private GameObject modelParent;
    [SerializeField] private Animator objeAnimator;
    [SerializeField] private BoxModel boxModel;
    /// <summary>
    /// Taken from boxModel.NowAnimator in PeformanceStart after Initialize, so it is null until the
    /// first start, and BoxOpen, OutPutAction and Close all rely on it being set.
    /// </summary>
    private Animator boxAnimator;

    [SerializeField] private Image tapImage;
    [SerializeField] private Text itemCount;   //何個目
    [SerializeField] private Text itemOutPutCount; //アイテム出力数
    [SerializeField] private GameObject nameBackFrame;
    [SerializeField] private GameObject itemCheck;  //所持数表記
    [SerializeField] private Image rarityIcon; //レアリティ
    /// <summary>
    /// Indexed directly by rarity for characters, equipment and balls. Coins and diamonds hide the
    /// icon and never read this array.
    /// </summary>
    [SerializeField] private Sprite[] rairtyIconSprite; //レアリティ
    [SerializeField] private Text itemNameText;    //アイテム名
    [SerializeField] private Image levelImage; //レベル表記
    [SerializeField] private Text levelText;   //レベル表記
    [SerializeField] private Image levelMaxImage;  //レベル＃＃
    [SerializeField] private Image expGaugeImage;  //アイテム経験地ゲージ
    [SerializeField] private Text expCountText; //アイテム現在経験値
    /// <summary>
    /// One effect per rarity. InformationCheck leaves only the entry whose index equals the item's
    /// rarity active, so coins light index 3 and diamonds index 4 when the array is that long.
    /// </summary>
    [SerializeField] private GameObject[] rarityParticle;
    [SerializeField] private Text countText;    //カウント

    [SerializeField] private GameObject coinModel;   //コインモデル
    [SerializeField] private GameObject diamondModel; //ダイヤモンドモデル

    [SerializeField] private PartsModelOriginalList partsModelOriginals;
    [SerializeField] private ModelInsSamples modelInsSamples;

    [SerializeField] private GameObject levelParent;
    [SerializeField] private GameObject expParent;

    [SerializeField] private GameObject[] boxParticles; //箱エフェクトリスト
    //----- ダミーデータ -----

    private List<int> rewardNumberList = new List<int>();
    private List<int> rewardIDList = new List<int>();
    private List<int> rewardCountList = new List<int>();

    List<int> coinChange = new List<int>();

    [SerializeField] private Button filterButton;

    //----- ダミーデータ -----

    int maxExp = 0;

    /// <summary>
    /// Captured by field initializers when the component is created. InformationCheck and the model
    /// builders index these arrays with the 1-based reward id minus one.
    /// </summary>
    CharacterMst[] characterMsts = MstDatas.CharacterMsts;
    EquipmentsMst[] equipmentMsts = MstDatas.EquipmentsMsts;
    BallMst[] ballMsts = MstDatas.BallMsts;

    /// <summary>
    /// One model per shown reward, appended in display order, so the first entry belongs to the
    /// last list element. OutPutAction hides entries by that order and PeformanceStart destroys
    /// them all.
    /// </summary>
    List<GameObject> insObjes = new List<GameObject>();

    /// <summary>
    /// Set when the intro in BoxOpen finishes; while it is true, a tap calls OpenStart.
    /// </summary>
    private bool openStartCheck = false;
    /// <summary>
    /// Set after every reward has been shown; the next tap that is not a skip starts Close.
    /// </summary>
    private bool openEndCheck = false;

    /// <summary>
    /// While true, ScreenTap only raises objeAnimSkip. It is checked before the other two flags.
    /// </summary>
    private bool objeMoveSkipCheck = false;
    /// <summary>
    /// Skip request that OutPutAction's wait loops poll every frame. Each loop that acts on it
    /// clears it.
    /// </summary>
    private bool objeAnimSkip = false;

    List<int> oldExpList = new List<int>();
    List<int> expList = new List<int>();

    /// <summary>
    /// Recomputed per item by InformationCheck. It is true when equipment or a ball is at
    /// MstDatas.MaxLevel, which hides the count and exp text and stops the gauge tick sound.
    /// </summary>
    private bool levelMaxItem = false;

    //----- アニメーションステート -----
    private enum BoxAnimName
    { 
        BoxOpen,
        BoxOutPut,
        BoxStay
    }

    /// <summary>
    /// Clip names in the same order as BoxAnimName, because GetBoxAnim indexes this array with the
    /// enum value.
    /// </summary>
    private string[] boxAnims = new string[3] {
        "box open",
        "Test Box",
        "box stay"
    };

    private string GetBoxAnim(BoxAnimName animName)
    {
        return boxAnims[(int)animName];
    }

    //----- アイテム転換表記 -----
    [SerializeField] private GameObject itemToCoinDialog;
    /// <summary>
    /// Set by PeformanceStart from coinChange. If either flag is true, itemToCoinDialog is shown
    /// after the last item.
    /// </summary>
    private bool itemToCoinChange = false;
    private bool nonStatusToCoinChange = false;

    //演出開始
    public void PeformanceStart(int boxType, List<int> rewardNumberList, List<int> rewardIDList,List<int> rewardCountList, List<int> coinChange, List<int> oldExpList, List<int> expList)
    {
        // Both conversion flags are recomputed on every start, so a previous run's dialog state
        // does not carry over.
        itemToCoinChange = false;
        nonStatusToCoinChange = false;

        if (itemToCoinDialog != null)
        {
            itemToCoinDialog.SetActive(false);
        }

        // coinChange is walked by its own length but indexes rewardNumberList, so it cannot be
        // longer. A positive entry for a coin, diamond or character (category 2 or less) sets
        // nonStatusToCoinChange, and one for equipment or balls sets itemToCoinChange.
        for (int i = 0; i < coinChange.Count; i++)
        {
            if (coinChange[i] > 0)
            {
                //装備品キャラクター経験値化
                if (rewardNumberList[i] <= 2)
                {
                    nonStatusToCoinChange = true;
                }
                else
                {
                    itemToCoinChange = true;
                }
            }
        }


        levelMaxItem = false;

        //-----ダミーデータ-----
        this.rewardNumberList = rewardNumberList;
        // The lists are stored by reference, not copied, so the caller's lists are read directly
        // throughout the coroutine.
        this.rewardIDList = rewardIDList;
        this.rewardCountList = rewardCountList;
        this.oldExpList = oldExpList;
        this.expList = expList;
        //-----ダミーデータ-----

        //アニメーター
        this.performanceParent.enabled = false;
        // The frame animator runs during the intro; OpenStart disables it again.
        this.frame.enabled = true;

        this.gameObject.SetActive(true);

        // The progress reads 0 over N, where N is the reward count; OutPutAction raises the first
        // number as items appear.
        itemOutPutCount.text = 0.ToString();
        itemCount.text = "/" + rewardNumberList.Count;
        itemCheck.SetActive(false);
        objeAnimator.gameObject.SetActive(false);

        boxModel.gameObject.SetActive(true);
        filterButton.gameObject.SetActive(false);

        tapImage.gameObject.SetActive(false);
        nameBackFrame.SetActive(false);

        // Models from a previous run are destroyed only here, when the next run starts.
        if (insObjes.Count >= 1)
        {
            for (int i = 0; i < insObjes.Count; i++)
            {
                Destroy(insObjes[i]);
            }
            insObjes.Clear();
        }

        boxModel.Initialize(boxType, false);

        // Read after Initialize so that it belongs to the model set up for boxType. It stays
        // disabled until BoxOpen turns it on.
        boxAnimator = boxModel.NowAnimator;

        boxAnimator.enabled = false;

        StartCoroutine(BoxOpen());
    }



    //箱を開けるループアニメーション再生
    private IEnumerator BoxOpen()
    {
        // Playing the open clip from time 0 for one frame and then disabling the animator freezes
        // the box on that clip's first pose.
        boxAnimator.enabled = true;

        boxAnimator.Play(GetBoxAnim(BoxAnimName.BoxOpen), 0, 0f);

        //Animatorが適応されるまで1ふれーむ待つ、おまじない
        yield return null;

        boxAnimator.enabled = false;

        // With dropTime at 0, the sound plays at once and the second wait lasts the full 1.1 s.
        // Raising dropTime delays the sound without changing the total wait.
        float maxWaitTime = 1.1f;
        float dropTime = 0f;

        yield return new WaitForSeconds(dropTime);

        SoundManager.PlaySe(SoundName.Se.SE_boxready);

        yield return new WaitForSeconds(maxWaitTime - dropTime);

        filterButton.gameObject.SetActive(true);

        // Only from here does a tap call OpenStart, so taps during the intro do nothing.
        openStartCheck = true;

        tapImage.gameObject.SetActive(true);

        boxAnimator.enabled = true;

        // Loops the idle clip until the player taps.
        boxAnimator.Play(GetBoxAnim(BoxAnimName.BoxStay), 0, 0f);
    }



    //----- 演出より -----

    //ボックス開口時
    public void OpenStart()
    {
        // openStartCheck is cleared before the coroutine starts, so a second tap cannot start
        // OutPutAction twice.
        frame.enabled = false;

        openStartCheck = false;

        tapImage.gameObject.SetActive(false);

        StartCoroutine(OutPutAction());
    }



    //アイテム演出
    private IEnumerator OutPutAction()
    {
        //  アイテム出力
        boxAnimator.enabled = true;
        // The box open clip plays for 0.4 s before the item model animator is switched on.
        boxAnimator.Play(GetBoxAnim(BoxAnimName.BoxOpen), 0, 0f);

        yield return new WaitForSeconds(0.4f);

        objeAnimator.gameObject.SetActive(true); //アイテム箱モデルオン
        objeAnimator.enabled = true;

        //アイテム数分以下演出

        for (int i=rewardNumberList.Count-1;i>=0;i--)
        {
            //最初の演出時
            if (i== rewardNumberList.Count-1)
            {
                // The name frame is switched on with the first item only and stays on for the
                // rest.
                nameBackFrame.SetActive(true);
            }

            // From here on, a tap only requests a skip of the current item.
            objeMoveSkipCheck = true;
            for (int a=0;a< rarityParticle.Length;a++)
            {
                rarityParticle[a].SetActive(false);
            }

            boxAnimator.Play(GetBoxAnim(BoxAnimName.BoxOutPut), 0, 0f);

            bool waitObje = false; 
            float waitTime = 0f;
            float waitTimeMax = 0.4f;

            // Waits 0.4 s, or until a tap, before starting the item's rise clip. A tap here leaves
            // objeAnimSkip set, so the hold loop below sees it on its first frame and jumps both
            // clips to their end.
            while (!waitObje) //オブジェ移動までループ
            {
                waitTime += Time.deltaTime;

                if (waitTime >= waitTimeMax || objeAnimSkip)
                {
                    waitObje = true;
                    objeAnimator.Play("Box Open Object", 0, 0f);
                }

                yield return null;
            }

            SoundManager.PlaySe(SoundName.Se.SE_getbox);

            // Builds the model and sets rarity, level, levelMaxItem and maxExp, which the lines
            // below read, so it has to run before them.
            InformationCheck(i);

            // The count text is hidden for characters and for items at max level.
            countText.gameObject.SetActive(!levelMaxItem && rewardNumberList[i] != 2);

            countText.color = new Color(countText.color.r, countText.color.g, countText.color.b, 1);

            expCountText.gameObject.SetActive(!levelMaxItem);
            // Shows the running position. With 5 rewards, the first item shown (i = 4) reads 1 and
            // the last (i = 0) reads 5.
            itemOutPutCount.text = (rewardNumberList.Count - i).ToString();

            // Coins and diamonds show a bare number with an empty gauge. Other categories show old
            // exp over maxExp, with a full gauge when at max level.
            if (rewardNumberList[i] <= 1)
            {
                expGaugeImage.fillAmount = 0f;
                expCountText.text = oldExpList[i].ToString();
            }
            else
            {
                expCountText.text = oldExpList[i].ToString() + "/" + maxExp.ToString();
                if (levelMaxItem)
                {
                    expGaugeImage.fillAmount = 1f;
                }
                else
                {
                    GaugeAction.GaugeFilAamout(oldExpList[i], maxExp, expGaugeImage);
                }
            }
            // The prefix is "+" in every branch.
            string addSt = "+";

            if (rewardNumberList[i] <= 1)
            {
                addSt = "+";
            }

            countText.text = addSt + rewardCountList[i].ToString();

            float timecheck = 0f;
            // Holds the item for up to 1.5 s. A tap jumps both clips to their last frame
            // (normalized time 1). If the tap comes within the first 0.75 s, it also swaps the get
            // sound for the second one.
            float maxWaitTime = 1.5f;

            while (timecheck<= maxWaitTime)
            {
                timecheck += Time.deltaTime;

                if (objeAnimSkip)
                {
                    boxAnimator.Play(GetBoxAnim(BoxAnimName.BoxOutPut), 0, 1f);
                    objeAnimator.Play("Box Open Object", 0, 1f);
                    objeMoveSkipCheck = false;
                    objeAnimSkip = false;

                    if (timecheck <= 0.75f)
                    {
                        SoundManager.StopSe(SoundName.Se.SE_getbox.ToString());
                        SoundManager.PlaySe(SoundName.Se.SE_getbox2);
                    }
                    break;
                }

                yield return null;
            }

            // Coin and diamond gauges are forced empty again after the hold.
            if (rewardNumberList[i] <= 1)
            {
                expGaugeImage.fillAmount = 0f;
            }

            //ゲージ演出開始
            objeMoveSkipCheck = true;
            objeAnimSkip = false;

            timecheck = 0;

            //-----ゲージ演出インターバル-----
            maxWaitTime = 2.5f;
            //-----ゲージ演出所要時間-----
            float gaugeMaxTime = 1f;

            // The gauge phase lasts 2.5 s. The count and exp values move over the first 1 s
            // (gaugeMaxTime) and then hold, and the count fades out between 1.5 s and 1.8 s.
            int count = 0;
            int oldCount = 0;

            while (timecheck <= maxWaitTime)
            {
                //インターバルカウント
                timecheck += Time.deltaTime;

                //--- 演出中タップ等 ---
                if (objeAnimSkip)
                {
                    // A tap jumps straight to the final exp text and gauge, hides the count text
                    // and ends the phase.
                    objeMoveSkipCheck = false;
                    objeAnimSkip = false;

                    if (rewardNumberList[i] <= 1)
                    {
                        expCountText.text = expList[i].ToString();
                    }
                    else
                    {
                        expCountText.text = expList[i].ToString() + "/" + maxExp.ToString();
                        GaugeAction.GaugeFilAamout(expList[i], maxExp, expGaugeImage);
                    }
                    countText.color = new Color(countText.color.r, countText.color.g, countText.color.b, 0f);

                    break;
                }

                float parcent = 0f;

                //演出時間加算
                parcent = timecheck / gaugeMaxTime;

                //演出時間オーバー処理
                parcent = Mathf.Clamp(parcent, 0f, 1f);

                //キャラ装備品のみ処理
                //-----ゲージ数値変化-----
                if (rewardNumberList[i] <= 1)
                {
                    expCountText.text = ((int)Mathf.Lerp(oldExpList[i], expList[i], parcent)).ToString();

                    // The +1 makes the count read the full amount after the first frame and 1 near
                    // the end. For example, with 10 rewards, parcent 0.25 gives (int)7.5 + 1 = 8,
                    // parcent 0.95 gives 0 + 1 = 1, and the count is set to 0 only at parcent 1.
                    count = (int)(Mathf.Lerp(rewardCountList[i], 0f, parcent)) + 1;

                    //0は非表記
                    if (parcent >= 1f)
                    {
                        count = 0;
                    }

                    countText.text = addSt + count.ToString();
                }
                else
                {
                    expCountText.text = ((int)Mathf.Lerp(oldExpList[i], expList[i], parcent)).ToString() + "/" + maxExp.ToString();

                    count = (int)(Mathf.Lerp(rewardCountList[i], 0f, parcent)) + 1;

                    //0は非表記
                    if (parcent >= 1f)
                    {
                        count = 0;
                    }

                    countText.text = addSt + count.ToString();

                    // The gauge uses the unrounded value between old and new exp, so it fills
                    // smoothly while the text steps in whole numbers.
                    GaugeAction.GaugeFilAamout(oldExpList[i] + (expList[i]-oldExpList[i])*parcent, maxExp, expGaugeImage);
                }

                //アイテム数フェード
                if (timecheck >= gaugeMaxTime + 0.5f)
                {
                    // The fade runs over 0.3 s starting at 1.5 s. At 1.65 s, parcent is 0.5, so
                    // alpha is 0.5.
                    parcent = (timecheck - (gaugeMaxTime + 0.5f)) / 0.3f;
                    parcent = Mathf.Clamp(parcent, 0f, 1f);
                    countText.color = new Color(countText.color.r, countText.color.g, countText.color.b, Mathf.Lerp(1, 0, parcent));
                }

                // The tick sound plays on each frame the shown count changes, only for amounts of
                // 2 or more. oldCount starts at 0, so the first frame also ticks.
                if (rewardCountList[i] >= 2 && oldCount != count && !levelMaxItem)
                {
                    SoundManager.PlaySe(SoundName.Se.SE_itemgauge);
                    oldCount = count;
                }

                yield return null;
            }

            //演出中アイテム非表示
            if (i != 0)
            {
                // insObjes is filled in display order, so index Count - 1 - i is the model added
                // in this pass. Every model except the last one shown is hidden before the next
                // appears.
                insObjes[rewardNumberList.Count - 1 - i].SetActive(false);
            }

            objeAnimSkip = false;
            objeMoveSkipCheck = false;
        }

        //----- 全出力後処理 -----

        if (itemToCoinChange || nonStatusToCoinChange)
        {
            // Shown only after every item has been presented, never between items.
            if (itemToCoinDialog != null)
            {
                itemToCoinDialog.SetActive(true);
            }
        }
        
        objeAnimator.enabled = false;
        // Only from here does a tap start Close.
        openEndCheck = true;

        yield return null;
    }



    #region アイテム情報取得
    //---------- アイテム情報取得 ----------

    public void InformationCheck(int listNumber)
    {
        // number is the reward category (0 coin, 1 diamond, 2 character, 3 equipment, 4 ball). id
        // is 1-based, so itemId indexes the master arrays.
        int number = rewardNumberList[listNumber];
        int id = rewardIDList[listNumber];
        int itemId = id - 1;
        int rarity = 0;
        string itemName = string.Empty;
        int level = 0;
        int exp = 0;
        int nextCardNumber = 0;
        string[] nextLevelCards = null;

        // Reset per item so that a max-level flag from the previous reward does not carry over.
        levelMaxItem = false;

        Renderer renderer = null;
        GameObject modelIns = null;

        //アイテム情報取得
        switch (number)
        {
            //コイン枠
            case 0:
                modelIns = Instantiate(this.coinModel);
                modelIns.transform.SetParent(modelParent.transform);
                // Coin and diamond clones are scaled to 5 × 80 = 400 times their prefab scale.
                // Balls use 2.5 × 80 = 200 times the sample scale.
                modelIns.transform.localScale = coinModel.transform.localScale * 5f * 80f;
                modelIns.transform.localPosition = Vector3.zero;
                modelIns.transform.localEulerAngles = new Vector3(0, 25, 0);
                // Coin rarity 3 and diamond rarity 4 only pick the rarity particle, because the
                // rarity icon stays hidden for both.
                rarity = 3;
                itemName = Localization.GetText("16");
                break;

            //ダイヤ枠
            case 1:
                modelIns = Instantiate(this.diamondModel);
                modelIns.transform.SetParent(modelParent.transform);
                modelIns.transform.localScale = diamondModel.transform.localScale * 5f * 80f;
                modelIns.transform.localPosition = Vector3.zero;
                modelIns.transform.localEulerAngles = new Vector3(240, 45, 0);
                rarity = 4;
                itemName = Localization.GetText("15");
                break;

            //キャラクター
            case 2:
                modelIns = CharaModelsIns(id);

                CharacterMst characterData = characterMsts[itemId];

                rarity = characterData.rarity;
                itemName = characterData.nameJpn;

                if (Language.NowLanguage == Language.LANGUAGE.English)
                {
                    itemName = characterData.nameEng;
                }

                exp = SaveData.CharacterExpLoad(id);
                level = SaveData.CharacterLevelLoad(id);

                break;

            //装備枠
            case 3:
                modelIns = EquipModelsIns(id);

                EquipmentsMst equipmentsData = equipmentMsts[itemId];

                rarity = equipmentsData.rarity;
                itemName = equipmentsData.nameJpn;

                if (Language.NowLanguage == Language.LANGUAGE.English)
                {
                    itemName = equipmentsData.nameEng;
                }

                exp = SaveData.EquipmentExpLoad(id);
                level = SaveData.EquipmentLevelLoad(id);

                // nextLevelCards holds one comma-separated exp threshold per level. The entry at
                // level - 1, clamped at 0, becomes maxExp below. For example, level 3 with
                // "10,20,30" gives index 2 and maxExp 30.
                nextLevelCards = equipmentsData.nextLevelCard.Split(',');

                nextCardNumber = level - 1;
                if (nextCardNumber < 0)
                {
                    nextCardNumber = 0;
                }
                break;

                case 4:
                // The ball is a cloned renderer whose material is chosen by id - 1, then placed
                // under modelParent like the other models.
                renderer = Instantiate(partsModelOriginals.BallOriginal);
                ModelInformation.BallMaterialChange(renderer, id - 1);
                modelIns = renderer.gameObject;
                modelIns.transform.SetParent(modelParent.transform);
                modelIns.transform.localScale = modelInsSamples.BallSample.localScale * 2.5f * 80f;
                modelIns.transform.eulerAngles = modelInsSamples.BallSample.eulerAngles;
                modelIns.transform.localPosition = Vector3.zero;

                BallMst ballData = this.ballMsts[itemId];

                rarity = ballData.rarity;
                itemName = ballData.nameJpn;

                if (Language.NowLanguage == Language.LANGUAGE.English)
                {
                    itemName = ballData.nameEng;
                }

                exp = SaveData.BallExpLoad(id);
                level = SaveData.BallLevelLoad(id);

                nextLevelCards = ballData.nextLevelCard.Split(',');

                nextCardNumber = level - 1;

                if (nextCardNumber < 0)
                {
                    nextCardNumber = 0;
                }

                break;

            default:
                break;
        }

        //----- 共通処理 -----

        //レアリティ枠共通処理
        if (number <= 1)
        {
            rarityIcon.gameObject.SetActive(false);
        }
        else
        {
            rarityIcon.sprite = rairtyIconSprite[rarity];
            rarityIcon.gameObject.SetActive(true);
        }

        //レベル表記共通処理
        if (number<= 2)
        {
            // Characters, coins and diamonds have no level display, so only categories 3 and up
            // can set levelMaxItem.
            levelParent.SetActive(false);
        }
        else
        {
            levelParent.SetActive(true);

            if (level < MstDatas.MaxLevel)
            {
                levelImage.gameObject.SetActive(true);
                levelText.gameObject.SetActive(true);
                levelMaxImage.gameObject.SetActive(false);
                levelText.text = level.ToString();
            }
            else
            {
                levelImage.gameObject.SetActive(false);
                levelText.gameObject.SetActive(false);
                levelMaxImage.gameObject.SetActive(true);
                levelMaxItem = true;
            }
        }

        //経験値ゲージ表記処理
        if (number == 2)
        {
            // Characters show neither exp nor count; OutPutAction also hides countText for them.
            expParent.SetActive(false);
            countText.gameObject.SetActive(false);
        }
        else
        {
            expParent.SetActive(true);
            countText.gameObject.SetActive(true);
            if (number >= 3)
            {
                // Only equipment and balls refresh maxExp here, which OutPutAction then uses for
                // the exp text and gauge.
                maxExp = int.Parse(nextLevelCards[nextCardNumber]);
            }
        }

        //レアリティー枠
        for (int i=0;i< rarityParticle.Length;i++)
        {
            // Exactly one effect stays on, the one matching rarity, or none if rarity is past the
            // array's end.
            rarityParticle[i].SetActive(i == rarity);
        }

        //共通処理
        itemNameText.text = itemName;

        // Added whatever the category, so insObjes grows by one entry per call and stays in step
        // with display order.
        insObjes.Add(modelIns);
    }



    public GameObject CharaModelsIns(int itemId)
    {
        // Both the character id and its subID are 1-based and are shifted to 0-based indexes here.
        int id = itemId - 1;
        ItemType type = characterMsts[id].itemType;
        int subId = characterMsts[id].subID - 1;

        Renderer modelIns = null;
        Renderer bodyIns = null;
        GameObject insModel = null;

        Vector3 pos = Vector3.zero;
        Vector3 angle = Vector3.zero;
        Vector3 scale = Vector3.zero;

        switch (type)
        {
            case ItemType.Head:
                GameObject insHead = Instantiate(ModelInformation.GetHeadModel(subId));
                // The body sample is switched on only while it is cloned, so the clone comes out
                // active while the sample stays hidden.
                modelInsSamples.BodySample.gameObject.SetActive(true);
                GameObject insBody = Instantiate(modelInsSamples.BodySample.gameObject);

                modelIns = partsModelOriginals.RendererCheck(insHead);
                bodyIns = partsModelOriginals.RendererCheck(insBody);

                modelInsSamples.BodySample.gameObject.SetActive(false);

                insModel = insHead;

                ModelInformation.HeadChange(modelIns, subId, 0, 0, ModelInformation.FaceType.Normal);

                pos = new Vector3(0f, -300f, 0f);
                angle = modelInsSamples.HeadSample.localEulerAngles;
                scale = modelInsSamples.HeadSample.localScale;

                break;

            case ItemType.Face:
                // Face items are shown on head model 0, with the face picked by subId and hair
                // colour 0.
                GameObject insFace = Instantiate(ModelInformation.GetHeadModel(0));
                modelInsSamples.BodySample.gameObject.SetActive(true);
                GameObject insBody2 = Instantiate(modelInsSamples.BodySample.gameObject);

                modelIns = partsModelOriginals.RendererCheck(insFace);
                bodyIns = partsModelOriginals.RendererCheck(insBody2);

                modelInsSamples.BodySample.gameObject.SetActive(false);

                insModel = insFace;

                ModelInformation.FaceChange(modelIns, subId, ModelInformation.FaceType.Normal);
                ModelInformation.HearColorSet(modelIns, 0);

                pos = new Vector3(0f, -300f, 0f);
                angle = modelInsSamples.HeadSample.localEulerAngles;
                scale = modelInsSamples.HeadSample.localScale;

                break;

            case ItemType.Body:

                modelIns = Instantiate(this.partsModelOriginals.BodyOriginal);

                ModelInformation.BodyChange(modelIns, characterMsts[id].subID - 1, false);

                // The body uses its own offset and the clothing sample's rotation and scale
                // instead of the head sample's.
                pos = new Vector3(-1.5f, -25f, 0f);
                angle = modelInsSamples.ClothingSample.eulerAngles;
                scale = modelInsSamples.ClothingSample.localScale;

                insModel = modelIns.gameObject;

                break;

            default:
                break;
        }

        // Shared placement: parent under modelParent, apply a fixed local offset, set scale to the
        // sample scale times 200, and copy the sample's world rotation.
        insModel.transform.SetParent(modelParent.transform);

        insModel.transform.localPosition = pos;
        insModel.transform.localScale = scale * 2.5f * 80f;
        insModel.transform.eulerAngles = angle;

        if (bodyIns != null)
        {
            // The body clone sits under the head at its local origin with unit local scale, so it
            // inherits the head's 200× scale. Its world rotation copies the body sample's.
            bodyIns.transform.SetParent(insModel.transform);
            bodyIns.transform.localPosition = new Vector3(0,0,0);
            bodyIns.transform.rotation = modelInsSamples.BodySample.transform.rotation;
            bodyIns.transform.localScale = Vector3.one;
        }

        return insModel;
    }

    public GameObject EquipModelsIns(int itemId)
    {
        // Equipment ids and subIDs are 1-based, as with characters.
        int id = itemId - 1;
        ItemType type = equipmentMsts[id].itemType;
        int subId = equipmentMsts[id].subID - 1;

        Renderer modelIns = null;
        GameObject insModel = null;

        Vector3 pos = Vector3.zero;
        Vector3 angle = Vector3.zero;
        Vector3 scale = Vector3.zero;

        switch (type)
        {
            //グローブ

            case ItemType.Glove:

                modelIns = Instantiate(this.partsModelOriginals.GloveOriginal);
                insModel = modelIns.gameObject;

                ModelInformation.GloveChange(modelIns, subId, false);

                pos = new Vector3(0f, -7.5f, 0f);
                angle = modelInsSamples.GloveSample.eulerAngles;
                scale = modelInsSamples.GloveSample.localScale;

                break;

            //アクセサリー

            case ItemType.Accessory:

                int acceType = equipmentMsts[id].accessoryType;

                // Accessories get an empty parent so the sample's scale and rotation sit on the
                // child. The shared code below then scales the parent by 200, since scale stays
                // Vector3.one.
                insModel = new GameObject("Acce Parent");
                insModel.transform.localScale = Vector3.one;

                GameObject acceObje = ModelInformation.GetAcceModel(subId,acceType);

                //初期化
                acceObje.transform.SetParent(insModel.transform);
                acceObje.transform.localScale = modelInsSamples.AcceSample(acceType).localScale;
                acceObje.transform.eulerAngles = modelInsSamples.AcceSample(acceType).eulerAngles;

                pos = new Vector3(0, 70, 0);
                acceObje.transform.localPosition = new Vector3(0.3f, 0f, 0.5f);

                // Accessory type 0 sits higher (120 instead of 70) and uses a larger child offset.
                if (acceType == 0)
                {
                    pos = new Vector3(0, 120, 0);
                    acceObje.transform.localPosition = new Vector3(0.8f, 0f, 1f);
                }

                angle = Vector3.zero;
                scale = Vector3.one;

                break;

            // 靴

            case ItemType.Shoes:

                modelIns = Instantiate(this.partsModelOriginals.ShoesOriginal);
                insModel = modelIns.gameObject;

                ModelInformation.ShoesChange(modelIns, subId, false);

                pos = new Vector3(0f, 0f, 0f);
                angle = modelInsSamples.ShoesSample.eulerAngles;
                scale = modelInsSamples.ShoesSample.localScale;

                break;

            default:
                break;
        }

        insModel.transform.SetParent(modelParent.transform);

        insModel.transform.localPosition = pos;
        insModel.transform.localScale = scale * 2.5f * 80f;
        insModel.transform.eulerAngles = angle;

        return insModel;
    }

	#endregion アイテム情報取得



	#region スクリーンタップ時関数
    //----------スクリーンタップ時関数----------

    public void ScreenTap()
    {
        //アイテム演出中タップ
        if (objeMoveSkipCheck)
        { 
            // Checked first, so a tap during item display never opens or closes anything.
            objeAnimSkip = true;
            return;
        }

        //演出開始時タップ
        if (openStartCheck)
        {
            OpenStart();
            return;
        }
            
        //演出終了時タップ
        if (openEndCheck)
        {
            StartCoroutine(Close());
            return;
        }
    }

    private IEnumerator Close()
    {
        // Cleared first so that further taps do not start Close again.
        openEndCheck = false;

        //演出終了タイミング
        if (boxParticles != null)
        {
            for (int i = 0; i < boxParticles.Length; i++)
            {
                boxParticles[i].SetActive(false);
            }
        }

        for (int i = 0; i < rarityParticle.Length; i++)
        {
            rarityParticle[i].SetActive(false);
        }

        boxAnimator.enabled = false;
        objeAnimator.enabled = false;

        this.performanceParent.enabled = true;
        // The close clip plays for 0.5 s before the overlay is switched off.
        this.performanceParent.Play("Performance Close", 0, 0f);

        yield return new WaitForSeconds(0.5f);

        this.performanceParent.enabled = false;
        // Deactivating stops this coroutine only at its next yield. None follows, so the box reset
        // below still runs.
        this.gameObject.SetActive(false);

        //ボックスモデルもリセット
        boxModel.AnimReset();
        boxModel.gameObject.SetActive(false);
    }
	#endregion スクリーンタップ時関数
}
