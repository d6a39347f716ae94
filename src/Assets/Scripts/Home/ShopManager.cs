/*
 * Runs the daily item shop on the home screen and also initializes the box, purchase and coin shop
 * managers. Initialize picks where the three daily slots come from: the server string, the local
 * save after an unconfirmed or offline upload, or fresh defaults. DailyMoveCheck then says whether
 * a new day has passed, which makes DailyLineup reroll. DailyLineup sends each slot through the
 * recursive LineupCheck, which picks a "type_id" entry from a rarity tier while skipping locked,
 * maxed or repeated items, builds one node per slot, saves locally and uploads the packed string
 * after a reroll. The lists shopNumbers, shopRarity, buyCounts and soldOuts stay index-aligned
 * with itemNodeList, and a countdown to the midnight after receiveTime triggers DailyRefresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShopManager:MonoBehaviour
{   
    
    /// <summary>
    /// Static, so every ShopManager shares this one object. Its GetDailySale and UpdateDailySale
    /// calls each take a success callback and a failure callback.
    /// </summary>
    private static JALNEDOR.DailySale _dailySale = new JALNEDOR.DailySale();


    /// <summary>
    /// Seconds left before DailyResetCountDown triggers a refresh. NextDailySaleUpdateTime
    /// overwrites the inspector value with the time to the next midnight.
    /// </summary>
    [SerializeField]
    private float dailyResetTime = 99999;

    /// <summary>
    /// Set once the countdown fires, so DailyRefresh runs once per expiry. NextDailySaleUpdateTime
    /// clears it again.
    /// </summary>
    private bool resetCheck = false;

    [SerializeField]
    private HomeManager homeManager;

    [SerializeField]
    private BoxShop boxShop;

    /// <summary>
    /// Template that DailyLineup clones for each slot. It is switched on only while cloning, so the
    /// copies start active.
    /// </summary>
    [SerializeField]
    private ItemShopNode ItemSelectNodeOriginal;//原版

    [SerializeField]
    private GameObject dairyShopChildContent;

    [SerializeField]
    private PartsModelOriginalList partsModelOriginalList;

    [SerializeField]
    private Shader stencilModel;

    [SerializeField]
    private Shader stencilModelCharacter;

    [SerializeField]
    private GameObject dailyShopLock;

    [SerializeField]
    private PurchaseShopManager purchaseShopManager;

    [SerializeField]
    private CoinShopManager coinShopManager;

    [SerializeField]// ItemInformationDialog对象
    private ItemInformationDialog itemDailyDialog;

    [SerializeField]// 通信错误对话框
    private GameObject communicationErrorDialog;


    /// <summary>
    /// Cloned nodes in slot order. Each slot adds exactly one node, empty or not, so
    /// itemNodeList[i] matches index i of the per-slot lists.
    /// </summary>
    private List<ItemShopNode> itemNodeList = new List<ItemShopNode>();

    /// <summary>
    /// "type_id" entries already placed in the current lineup. LineupCheck rejects any entry found
    /// here, so no item appears in two slots.
    /// </summary>
    private List<string> dailyOverlapCheck = new List<string>();

    /// <summary>
    /// Total entry count over all tiers, computed in Initialize. LineupCheck gives up on a slot
    /// once allLineupCheckCount reaches it, which bounds the recursion.
    /// </summary>
    private int allLineupStopCount = 0;

    /// <summary>
    /// Calls of LineupCheck for the current slot across all tiers. DailyLineup resets it after
    /// every slot.
    /// </summary>
    private int allLineupCheckCount = 0;

    /// <summary>
    /// Calls of LineupCheck within the current tier. It is compared with that tier's length to
    /// decide when to fall back a tier.
    /// </summary>
    private int lineupCheckCount = 0;

    [SerializeField]
    private ScrollRect scrollView;

    private bool scrollMove = false;

    private float scrollStartValue = 0;

    private float scrollEndValue = 0;

    /// <summary>
    /// Lerp progress grows by deltaTime times this value, so a scroll takes about 0.2 seconds.
    /// </summary>
    private float scrollSpeed = 5;

    private float scrollTime = 0;

    /// <summary>
    /// Position of each slot's pick within its tier array, or -1 when the slot is empty.
    /// </summary>
    private List<int> shopNumbers = new List<int>();
    /// <summary>
    /// Tier index of each slot, used to index lineups and the DailySaleCount table.
    /// </summary>
    private List<int> shopRarity = new List<int>();
    /// <summary>
    /// Quantity each slot shows and grants when bought.
    /// </summary>
    private List<int> buyCounts = new List<int>();
    /// <summary>
    /// Whether each slot has been bought.
    /// </summary>
    private List<bool> soldOuts = new List<bool>();

    /// <summary>
    /// Rows are rarity tiers. Each entry is "type_id", where type is an ItemType value and id is a
    /// 1-based master index.
    /// </summary>
    private string[][] lineups = null;

    /// <summary>
    /// Time stored with the previous lineup, taken from the server string's last field or from the
    /// local save. When it is empty, DailyMoveCheck reports no day change.
    /// </summary>
    private string oldReceiveTime = string.Empty;

    /// <summary>
    /// Time of the current load. It is sent as the last field of the upload string and is the base
    /// for the midnight countdown.
    /// </summary>
    private string receiveTime = string.Empty;

    [SerializeField,Header("Debug")]
    private bool dailyUpdate = true;

    public GameObject debugParent;

    // 是否完成数据加载标志
    private bool initializeLoadEnd = false;

    // 商店每日数据属性
    public static JALNEDOR.DailySale DailySale { get { return _dailySale; } }

    // 初始化完成标志
    public bool InitializeLoadEnd { get { return initializeLoadEnd; } }


    /// <summary>
    /// Each call builds a new set of nodes, so callers must destroy the old ones first, as
    /// DailyRefresh does. updateCheck forces a reroll only in the branch that parses server data;
    /// the other paths decide from the date alone.
    /// </summary>
    public void Initialize(bool communication, string daily_sale, string serverDateTime, bool updateCheck = false)
    {
        // デバッグ使用時はUpdateを常に実行中状態に変更
        updateCheck |= dailyUpdate && GameController.IsDebug;

        
        // 宝箱商店初始化
        boxShop.Initialize();

        // 钻石商店初始化
        purchaseShopManager.Initialize();

        // 金币商店初始化
        coinShopManager.Initialize();


        //有无找到本地通关数据进度 StageMax为本地数据 默认为 0
        //因本地数据为 0 所以 没打过0关就没有每日商店
        if (SaveData.StageMax <= 0)
        {
            // With no stage cleared the daily shop stays locked. No nodes are built and the
            // countdown is not recomputed.
            ItemSelectNodeOriginal.gameObject.SetActive(false);


            //设置每日商店锁 让他显示出来
            dailyShopLock.SetActive(true);


            initializeLoadEnd = true;

            return;
        }
        
        //设置每日商店锁 让他字自动隐藏
       dailyShopLock.SetActive(false);
       

        // The lists are replaced because DailySaleLocalSet and DailySaleInitialize append to them;
        // without this a refresh would double the slots.
        dailyOverlapCheck = new List<string>();
        shopNumbers = new List<int>();
        shopRarity = new List<int>();
        buyCounts = new List<int>();
        soldOuts = new List<bool>();

        lineups = MstDatas.DailyShopLineup;

        // 1 is the top of the ScrollRect, the same position DailyShopMove scrolls to.
        scrollView.verticalNormalizedPosition = 1.0f;

        //所有阵容的总数作为检查上限
        allLineupStopCount = 0;
        // Example: tiers of 6, 5 and 4 entries give a limit of 15 LineupCheck calls per slot.
        for (int i = 0; i < lineups.Length; i++)
        {
            allLineupStopCount += lineups[i].Length;
        }
        
        //上次发送未完成
        if (SaveData.DailySaleSendCheck == 1)
        {SaveData.DailySaleSendCheck = 0;
            
            //读取本地数据
            SendFailure();

            //初始化完成
            initializeLoadEnd = true;

            // The server data is skipped here. DailySaleSendCheck is 1 only between a reroll
            // upload and its success callback, so in that case the local save holds the newer
            // lineup.
            return;
        }

        
        string receiveDailySt = string.Empty;

        if (communication)
        {
            // An empty string means the server has no lineup yet, so defaults are written and then
            // rolled once.
            if (string.IsNullOrEmpty(daily_sale))
            {
                
                //服务器无数据则初始化每日商店
                DailySaleInitialize(serverDateTime);
                DailyLineup(true);
            }
            else
            {
                receiveDailySt = daily_sale;
                // receiveTime becomes the server's current time while the parsed string supplies
                // oldReceiveTime, so DailyMoveCheck compares the stored day with today.
                receiveTime = serverDateTime;

                // Needs at least four '_'-separated fields, or the parse indexes past the array.
                ReceiveConversionDailySale(receiveDailySt);
                bool dailyUpdate = DailyMoveCheck();

                 if (updateCheck)
                {
                    dailyUpdate = true;
                }

                DailyLineup(dailyUpdate);
            }

            initializeLoadEnd = true;
        }
        else
        {
            // Offline, the lineup comes from the local save and the device clock.
            SendFailure();

            initializeLoadEnd = true;
        }
    }
    

    /// <summary>
    /// Redraws every node from its data and, on request, scrolls back to the daily section at the
    /// top.
    /// </summary>
    public void ShopOpen(bool tagSelectMove)
    {
        DailyNodeRefresh();

        if (tagSelectMove)
        {
            ScrollSet(1.0f);
        }
    }

    /// <summary>
    /// Must be called every frame to move a scroll started by ScrollSet.
    /// </summary>
    public void ShopUpdate()
    {
        if (scrollMove)
        {
            scrollTime += Time.deltaTime * scrollSpeed;

            scrollView.verticalNormalizedPosition = Mathf.Lerp(scrollStartValue, scrollEndValue, scrollTime);

            // The equality test ends the move early when start and end already match. The final
            // assignment removes any float leftover.
            if (scrollTime >= 1.0f || scrollView.verticalNormalizedPosition == scrollEndValue)
            {
                scrollMove = false;

                scrollView.verticalNormalizedPosition = scrollEndValue;

                scrollStartValue = scrollEndValue;

                scrollTime = 0;
            }
        }
    }


    /// <summary>
    /// Unscaled time keeps the countdown running when Time.timeScale changes. resetCheck limits
    /// DailyRefresh to one call, however long the value stays below zero.
    /// </summary>
    public void DailyResetCountDown()
    {
        dailyResetTime -= Time.unscaledDeltaTime;

        if (dailyResetTime <= 0 && !resetCheck)
        {
            resetCheck = true;

            DailyRefresh();
        }
    }

    /// <summary>
    /// Old nodes are destroyed before the request, since every Initialize path that builds nodes
    /// adds a fresh set. Both callbacks pass updateCheck true, but only the server-data branch of
    /// Initialize reads it.
    /// </summary>
    public void DailyRefresh()
    {
        itemDailyDialog.gameObject.SetActive(false);

        for (int i = 0; i < itemNodeList.Count; i++)
        {
            Destroy(itemNodeList[i].gameObject);
        }

        itemNodeList.Clear();

        DailySale.GetDailySale(
        (json) =>
        {
            Initialize(true, json.dailySale.daily_sale, json.serverDateTime, true);
        },
        () =>
        {
            // The short date passed on failure is not used, because the offline path reads the
            // device clock in SendFailure.
            Initialize(false, string.Empty, DateTime.Now.ToShortDateString(), true);
        });
    }

    /// <summary>
    /// Loads the three saved slots and their saved time, then compares that day with the device's
    /// current day to decide on a reroll.
    /// </summary>
    public void SendFailure()
    {
        DailySaleLocalSet();

        receiveTime = System.DateTime.Now.ToString();
        bool update = DailyMoveCheck();
        DailyLineup(update);
    }
    /// <summary>
    /// With update true every slot is rerolled and marked unsold. Otherwise the stored picks are
    /// rebuilt, except that a pick whose rank now exceeds StageMax, or that repeats an earlier
    /// slot, is replaced.
    /// </summary>
    public void DailyLineup(bool update)
    {
        int maxStage = SaveData.StageMax;

        if (update)
        {
            // Slot i restarts at tier i, so the three slots begin at tiers 0, 1 and 2 before any
            // fallback.
            for (int i = 0; i < shopRarity.Count; i++)
            {
                shopRarity[i] = i;
            }

            for (int i = 0; i < soldOuts.Count; i++)
            {
                soldOuts[i] = false;
            }
        }

        // Clones copy the template's active state, so the template is enabled only for this loop.
        ItemSelectNodeOriginal.gameObject.SetActive(true);

        //根据shopNumber生成阵容
        for (int i = 0; i < shopNumbers.Count; i++)
        {
            ItemShopNode itemNode = Instantiate(ItemSelectNodeOriginal);
            // SetParent keeps the world position by default, so scale and local position are reset
            // afterwards to fit the node into the layout.
            itemNode.transform.SetParent(dairyShopChildContent.transform);
            itemNode.transform.localScale = Vector3.one;
            itemNode.transform.localPosition = Vector3.zero;
           
            
            ItemType partsCheck = ItemType.Head;    
            int checkIdNumber = 0;//物品ID
            // LineupCheck may move the slot to a lower tier, and it writes the final tier and
            // position back into the lists.
            LineupCheck(i, shopNumbers[i], shopRarity[i], lineups[shopRarity[i]], out partsCheck, out checkIdNumber, update);

            lineupCheckCount = 0;
            allLineupCheckCount = 0;

            // LineupCheck reports an empty slot with id 0; real ids start at 1.
            if (checkIdNumber == 0)
            {
                //空商店节点
                itemNode.EmptyItem();
                itemNodeList.Add(itemNode);
            }
            else
            {

                // Master ids are 1-based, while ModelIns takes a 0-based index.
                int lineupNumber = checkIdNumber - 1;

                itemNode.ShopNodeSet(partsCheck, checkIdNumber, i, buyCounts[i]);
                itemNode.SetActiveChange(false);

                GameObject resultGameObj = null;
                homeManager.ModelIns(partsCheck, lineupNumber, itemNode.GetObjeParent.transform, out resultGameObj, false);
                Renderer renderSearch = partsModelOriginalList.RendererCheck(resultGameObj);

                // Reading Renderer.materials gives this renderer its own material instances, so
                // the shader swap does not change shared assets.
                Material[] materialsSearch = renderSearch.materials;
              
              

                

                // A ball gets the stencil shader only on its first material. Other parts get the
                // character stencil shader on every material.
                if (partsCheck == ItemType.Ball)
                {
                    materialsSearch[0].shader = stencilModel;
                }
                else
                {
                    for (int o = 0; o < materialsSearch.Length; o++)
                    {
                        materialsSearch[o].shader = stencilModelCharacter;
                    }
                }


                itemNode.ShopSoldOut = soldOuts[i];

                itemNodeList.Add(itemNode);
            }
        }
        ItemSelectNodeOriginal.gameObject.SetActive(false);

        // The lineup is saved locally on every call, before any upload, so the offline path can
        // rebuild it.
        DailySaleSave();

        //全部初始化完成后 保存到服务器
        if (update)
        {
            // The flag is set before the upload and cleared only in the success callback. If the
            // upload fails or the app stops first, the next Initialize uses the local save.
            SaveData.DailySaleSendCheck = 1;
            string dailySaleSt = this.SendConversionDailySale();
            DailySale.UpdateDailySale(dailySaleSt,

            //成功则将状态改为0
            (json) => 
              {
                   SaveData.DailySaleSendCheck = 0;
              }
            ,
               //失败则不修改
            ()=> 
               {
                   if (communicationErrorDialog != null)
                   {
                       communicationErrorDialog.SetActive(true);
                   }
               }
            );
        }
    }

    /// <param name="addShopNumber">所在商店几号位</param>
    /// <param name="checkNumber">阵容位置</param>
    /// <param name="rarity">稀有度</param>
    /// <param name="checkSt">备选装备库</param>
    /// <param name="partsCheck">返回装备类型</param>
    /// <param name="lineupID">返还物品ID</param>
    /// <param name="update">是否更新</param>
   
    public void LineupCheck(int addShopNumber, int checkNumber, int rarity, string[] checkSt, out ItemType partsCheck, out int lineupID, bool update)
    {
        // Each call tests one entry. A rejected entry leads to a recursive call with update true,
        // which steps the position by one. Both counters are raised first so the tier fallback and
        // the overall limit count this call.
        lineupCheckCount++;
        allLineupCheckCount++;


        // Defaults stand unless a branch overwrites them. DailyLineup treats a lineupID of 0 as an
        // empty slot.
        partsCheck = ItemType.Ball;


        lineupID = 1;
        int parts = 0;
        int number = 0;


        if (update)
        {

            // Steps past the stored pick. A slot marked -1 restarts at 0 on reroll, and the first
            // reroll after DailySaleInitialize, where positions are 0, begins at position 1.
            checkNumber++;
        }
        else if (shopNumbers[addShopNumber] == -1)
        {
            // Without a reroll an emptied slot stays empty.
            partsCheck = ItemType.Glove;
            lineupID = 0;
            NonAllBuySet(addShopNumber);
            return;

        }



        //判断装备id递增 越界则归零
        if (checkNumber >= checkSt.Length)
        {
            // Example: a tier of 4 entries with stored position 3 steps to 4 and wraps to 0.
            checkNumber = 0;
        }


        // In "2_7" the first part is cast to ItemType and the second is a 1-based id, so row 6 of
        // the master array is read.
        string[] lineupSt = checkSt[checkNumber].Split('_');

        //当前装备类型
        parts = int.Parse(lineupSt[0]);

        //定位记录
        number = int.Parse(lineupSt[1]);

        int rankCheck = 0;
        int levelCheck = 0;

        if (parts == (int)ItemType.Ball)
        {
            BallMst ballMst = MstDatas.BallMsts[(number - 1)];//找所有球

            rankCheck = ballMst.rank;
            levelCheck = SaveData.BallLevelLoad(number);
        }
        else
        {
            EquipmentsMst equipmentMst = MstDatas.EquipmentsMsts[(number - 1)];

            rankCheck = equipmentMst.rank;
            levelCheck = SaveData.EquipmentLevelLoad(number);
        }


        //这些条件都会导致 更新到下一个装备
        bool overlap = false;
        // An entry is rejected if its rank is above the highest cleared stage. During a reroll it
        // is also rejected if it is already at MaxLevel, so stored picks stay on later loads even
        // once maxed.
        if (rankCheck > SaveData.StageMax || (update && levelCheck >= MstDatas.MaxLevel))
        {
            overlap = true;
        }
        // Duplicates are matched on the whole entry string against picks already placed in this
        // lineup.
        for (int i = 0; i < dailyOverlapCheck.Count; i++)
        {
            if (dailyOverlapCheck[i] == checkSt[checkNumber])
            {
                overlap = true;
                break;
            }
        }


        // Rejected entries keep the search going until allLineupCheckCount reaches the total entry
        // count. The recursion always passes update true, so a stored pick replaced during a
        // normal load also gets a new buy count.
        if (overlap&&allLineupCheckCount< allLineupStopCount)
        {
            //如果都已经扫描了则降级
            if (lineupCheckCount > lineups[rarity].Length)
            {
                // Falling below tier 0 means no tier had a usable entry, so the slot is left
                // empty.
                rarity--;
                if(rarity<0)
                {
                    Debug.Log("売り切れ");
                    partsCheck = ItemType.Glove;
                    lineupID = 0;
                    NonAllBuySet(addShopNumber);
                    return;
                }

                //否则就继续生成
                checkSt = lineups[rarity];//刷新到下一排 已下降到最低级则下一排
                lineupCheckCount = 0;
                // The lower tier resumes from the stored position of the slot whose index equals
                // that tier, and the recursive call steps one past it.
                checkNumber = shopNumbers[rarity];
            }


            /// <summary>
            /// 条件不满足则进入下一个迭代 迭代时候都会使得自身的+1
            /// </summary>
            LineupCheck(addShopNumber, checkNumber, rarity, checkSt, out partsCheck, out lineupID, true);
        }
        else 
        {
            // Reached either with an accepted entry or with the limit hit. The limit takes
            // precedence, so an entry found on the last allowed call is still dropped.
            if (allLineupCheckCount >= allLineupStopCount)
            {
                Debug.Log("最大超えた");
                partsCheck = ItemType.Glove;
                lineupID = 0;
                NonAllBuySet(addShopNumber);
                return;
            }




            // Reset for the next slot; DailyLineup also resets them after this call returns.
            allLineupCheckCount = 0;//条件达标之后清空
            lineupCheckCount = 0;


            partsCheck = (ItemType)parts;
            lineupID = number;


            // Tier and position are written back so the save and the upload store the pick
            // actually made, which may come from a lower tier.
            shopRarity[addShopNumber] = rarity;

            shopNumbers[addShopNumber] = checkNumber;

            // Registers the pick so later slots in the same lineup skip it.
            dailyOverlapCheck.Add(checkSt[checkNumber]);



            //设置购买数
            if (update)
            {
                // Range with int arguments excludes the upper bound, so rand is 0, 1 or 2, and
                // each DailySaleCount row needs at least three entries.
                int rand = UnityEngine.Random.Range(0, 3);
                buyCounts[addShopNumber] = MstDatas.DailySaleCount[rarity][rand];
            }
        }

    }

    /// <summary>
    /// Marks a slot empty. The -1 is what LineupCheck tests to keep the slot empty on normal loads.
    /// </summary>
    private void NonAllBuySet(int addShopNumber)
    {
        shopNumbers[addShopNumber] = -1;
        shopRarity[addShopNumber] = 0;
        buyCounts[addShopNumber] = 0;
    }

    /// <summary>
    /// Asks each existing node to redraw itself; no node is rebuilt.
    /// </summary>
    public void DailyNodeRefresh()
    {
        for (int i = 0; i < itemNodeList.Count; i++)
        {
            itemNodeList[i].NodeInformationRefresh();
        }
    }


    /// <summary>
    /// Ignored while a scroll is running, so the first target holds until it finishes. The target
    /// is a normalized vertical position, 1 at the top and 0 at the bottom.
    /// </summary>
    public void ScrollSet(float toValue)
    {
        if (scrollMove) return;

        scrollStartValue = scrollView.verticalNormalizedPosition;
        scrollEndValue = toValue;
        scrollTime = 0;
        scrollMove = true;
    }



    /// <summary>
    /// Looks up the master row by 1-based id and parses comma-separated stat lists indexed by
    /// level. Level is clamped to 1 through the power count, so level 0 reads the first value and
    /// level 12 with 10 entries reads the tenth. curve and control need as many entries as power.
    /// </summary>
    public void ItemStatusCheck(ItemType itemtype, int itemId,int level)
    {
        int levelNumber = itemId - 1;

        string[] power = null;
        string[] curve = null;
        string[] control = null;

        if (itemtype == ItemType.Ball)
        {
            BallMst ballMst = MstDatas.BallMsts[levelNumber];

            power = ballMst.power.Split(',');
            curve = ballMst.curve.Split(',');
            control = ballMst.control.Split(',');
        }
        else
        {
            EquipmentsMst equipmentMst = MstDatas.EquipmentsMsts[levelNumber];

            power = equipmentMst.power.Split(',');
            curve = equipmentMst.curve.Split(',');
            control = equipmentMst.control.Split(',');
        }

      

        level = Mathf.Clamp(level, 1, power.Length);


        int cheackLevel = level - 1;


        float powers =float.Parse(power[cheackLevel]);
        float curves = float.Parse(curve[cheackLevel]);
        float controls = float.Parse(control[cheackLevel]);
    }


    /// <summary>
    /// Nothing is bought here. The coin and item changes happen in BuySelect's success callback.
    /// </summary>
    public void ItemBuy(ItemType partsType, int itemId, int price, int buyCount, int nodeNumber,int level)
    {

        //判断金钱
        if (price > SaveData.CoinCount)
        {
            // When the player cannot afford the item, the price is passed on and no dialog opens.
            homeManager.CoinFailuer(price);
            return;
        }
       
        // Icon code for the dialog: 2 for a ball, 0 for head, face or body, and 1 for every other
        // part.
        int icon = 0;
        if (partsType == ItemType.Ball)
        {
            icon = 2;
        }
        else
        {
            if (partsType == ItemType.Head || partsType == ItemType.Face || partsType == ItemType.Body)
            {
                icon = 0;
            }
            else
            {
                icon = 1;
            }
        }

        itemDailyDialog.InformationDailySet(itemId,
                                            icon,
                                            partsType,
                                            level,
                                            buyCount,
                                            price,
                                            nodeNumber);
    }

    /// <summary>
    /// The slot is marked sold before the upload, so the sent string already records the purchase;
    /// the failure callback undoes the mark. nodeNumber indexes both soldOuts and itemNodeList.
    /// </summary>
    public void BuySelect(ItemType partsType, int itemId, int price, int buyCount, int nodeNumber,int rarity, Action successActioin,Action FaildAction)
    {
        

        //先假装购买
        soldOuts[nodeNumber] = true;

        itemNodeList[nodeNumber].ShopSoldOut = true;


        SoundManager.PlaySe(SoundName.Se.SE_buy);


        DailySale.UpdateDailySale(this.SendConversionDailySale(), (json) => {

            // The item's exp rises by buyCount, and an item at level 0 is set to level 1, so a
            // first purchase also unlocks it. Head, body and face use the character records; every
            // other non-ball type uses the equipment records.
            switch ((int)partsType)
            {
                case(int)ItemType.Ball:
                    SaveData.BallExpRecord(itemId, SaveData.BallExpLoad(itemId) + buyCount);
                    if (SaveData.BallLevelLoad(itemId) == 0)
                    {
                        SaveData.BallLevelRecord(itemId, 1);
                    }
                    break;

                case (int)ItemType.Head:
                case (int)ItemType.Body:
                case (int)ItemType.Face:
                    SaveData.CharacterExpRecord(itemId, SaveData.CharacterExpLoad(itemId) + buyCount);
                    if (SaveData.CharacterLevelLoad(itemId) == 0)
                    {
                        SaveData.CharacterLevelRecord(itemId, 1);
                    }
                    break;

                default:
                    SaveData.EquipmentExpRecord(itemId, SaveData.EquipmentExpLoad(itemId) + buyCount);
                    if (SaveData.EquipmentLevelLoad(itemId) == 0)
                        SaveData.EquipmentLevelRecord(itemId, 1);
                    break;
            }
            // Coins are taken only after the server accepted the upload; the price is not checked
            // again here.
            SaveData.CoinCount -= price;

            DailySaleSave();


            DailyNodeRefresh();
            
            successActioin();
            //避免上面的存档未完成就闪退导致数据回退 存档是有延迟的 所以这多存了一份
            PlayerPrefs.Save();

            // Logged after the deduction, so the last argument is the remaining coin balance.
            JALNEDOR.GameHistory.InsertShopDaily((int)partsType, itemId, buyCount, rarity, price, SaveData.CoinCount);
        },
        () => 
            {
              
                //失败回退
                soldOuts[nodeNumber] = false;

                itemNodeList[nodeNumber].ShopSoldOut = false;

                if (communicationErrorDialog != null)
                {
                    communicationErrorDialog.SetActive(true);
                }

                FaildAction();
            }
            );
    }

    
    /// <summary>
    /// Each section button scrolls to a fixed position: 1 here, 0.35 and 0 below. Each also calls
    /// HomeSelectAction with the same arguments.
    /// </summary>
    public void DailyShopMove()
    {
        ScrollSet(1.0f);
        homeManager.HomeSelectAction(2, false);
    }

    public void DiamondShopMove()
    {
        ScrollSet(0.35f);
        homeManager.HomeSelectAction(2, false);
    }

    public void CoinShopMove()
    {
        ScrollSet(0f);
        homeManager.HomeSelectAction(2, false);
    }

    public void DiamondShopMarking(int useDiamond)
    {
        // Shortfall example: a cost of 120 with 100 held marks 20. A zero cost, or holding enough
        // diamonds, marks 0.
        int numericalValue = useDiamond - SaveData.Diamond;
        if (numericalValue > 0 && useDiamond > 0)
        {
            purchaseShopManager.MarkingPrice(numericalValue);
        }
        else
        {
            purchaseShopManager.MarkingPrice(0);
        }
    }

    public void CoinShopMarking(int useCoin)
    {
        // Same rule as DiamondShopMarking, applied to the coin balance.
        int numericalValue = useCoin - SaveData.CoinCount;
        if (numericalValue > 0 && useCoin > 0)
        {
            coinShopManager.MarkingPrice(numericalValue);
        }
        else
        {
            coinShopManager.MarkingPrice(0);
        }
    }

    public void MarkingReset()
    {
        // Passing 0 sets both shortfall marks to 0.
        DiamondShopMarking(0);

        CoinShopMarking(0);
    }

    /// <summary>
    /// Compares year, month and day separately; any field of the old time smaller than the new one
    /// counts as a new day. With no old time the result is false. In every case the countdown is
    /// restarted from receiveTime, which must already be set and parseable.
    /// </summary>
    private bool DailyMoveCheck()
    {
        bool checkMove = false;

        //如果已有数据
        if (!string.IsNullOrEmpty(oldReceiveTime))
        {
            System.DateTime oldDate = System.DateTime.Parse(oldReceiveTime);
            System.DateTime nowDate = System.DateTime.Parse(receiveTime);
            if (oldDate.Year < nowDate.Year || oldDate.Month < nowDate.Month || oldDate.Day < nowDate.Day)
            {
                checkMove = true;
            }
            else
            {
                checkMove = false;
            }
        }
        
        //设置下次更新时间
        this.NextDailySaleUpdateTime();

        return checkMove;
    }

    /// <summary>
    /// Packs the four lists as comma lists each ended by '_', then appends receiveTime. Positions
    /// 4,-1,0, tiers 0,0,2, counts 3,0,5 and sold flags false,false,true give
    /// "4,-1,0_0,0,2_3,0,5_0,0,1_" followed by the time.
    /// </summary>
    private string SendConversionDailySale()
    {
        string dailySaleSt = string.Empty;

        string setShopNumbers = string.Empty;
        for (int i = 0; i < shopNumbers.Count; i++)
        {
            setShopNumbers += shopNumbers[i];
            if (i < shopNumbers.Count - 1)
            {
                setShopNumbers += ",";
            }
            else
            {
                setShopNumbers += "_";
            }

        }

        for (int i = 0; i < shopRarity.Count; i++)
        {
            setShopNumbers += shopRarity[i];
            if (i < shopRarity.Count - 1)
            {
                setShopNumbers += ",";
            }
            else
            {
                setShopNumbers += "_";
            }
        }


        for (int i = 0; i < buyCounts.Count; i++)
        {
            setShopNumbers += buyCounts[i];
            if (i < buyCounts.Count - 1)
            {
                setShopNumbers += ",";
            }
            else
            {
                setShopNumbers += "_";
            }

        }


        for (int i = 0; i < soldOuts.Count; i++)
        {
            setShopNumbers += (soldOuts[i] ? 1 : 0).ToString();
            if (i < shopNumbers.Count - 1)
            {
                setShopNumbers += ",";
            }
            else
            {
                setShopNumbers += "_";
            }
        }

        setShopNumbers += receiveTime;

        dailySaleSt = setShopNumbers;

        return dailySaleSt;
    }

    /// <summary>
    /// 从接收到的Daily中转换数值存储到查本地
    /// </summary>
    private void ReceiveConversionDailySale(string receiveDailySt)
    {
        // Inverse of SendConversionDailySale. The first four '_' fields fill the lists, and empty
        // or non-numeric entries are dropped.
        shopNumbers = new List<int>();
        shopRarity = new List<int>();
        buyCounts = new List<int>();
        soldOuts = new List<bool>();
        // Counts the fields consumed, ending at four.
        int forCount = 0;

        string[] receiveSt = receiveDailySt.Split('_');
        string[] shopNumbersSt = receiveSt[0].Split(',');

        for (int i = 0; i < shopNumbersSt.Length; i++)
        {
            if (!string.IsNullOrEmpty(shopNumbersSt[i]))
            {
                int temporaryNumber = 0;
                if (int.TryParse(shopNumbersSt[i], out temporaryNumber))
                {
                    shopNumbers.Add(temporaryNumber);
                }
            }
        }

        forCount++;

        string[] shopNumbersRaritySt = receiveSt[1].Split(',');

        for (int i = 0; i < shopNumbersRaritySt.Length; i++)
        {
            if (!string.IsNullOrEmpty(shopNumbersRaritySt[i]))
            {
                int temporaryNumber = 0;
                if (int.TryParse(shopNumbersRaritySt[i], out temporaryNumber))
                {
                    shopRarity.Add(temporaryNumber);
                }
            }
        }

        forCount++;

        string[] buyCountsSt = receiveSt[2].Split(',');

        for (int i = 0; i < buyCountsSt.Length; i++)
        {
            if (!string.IsNullOrEmpty(buyCountsSt[i]))
            {
                int temporaryNumber = 0;
                if (int.TryParse(buyCountsSt[i], out temporaryNumber))
                {
                    buyCounts.Add(temporaryNumber);
                }
            }
        }

        forCount++;

        string[] soldOutsSt = receiveSt[3].Split(',');

        for (int i = 0; i < soldOutsSt.Length; i++)
        {
            if (!string.IsNullOrEmpty(soldOutsSt[i]))
            {
                int temporaryNumber = 0;
                if (int.TryParse(soldOutsSt[i], out temporaryNumber))
                {
                    soldOuts.Add((temporaryNumber == 0 ? false : true));
                }
            }
        }

        forCount++;


        // With exactly four fields there is no time, so oldReceiveTime keeps its previous value;
        // otherwise the last field becomes the old time.
        if (forCount == receiveSt.Length)
        {
            return;
        }
        else
        {
            oldReceiveTime = receiveSt[receiveSt.Length - 1];
        }

    }

    /// <summary>
    /// Writes every slot and receiveTime to the local save records.
    /// </summary>
    private void DailySaleSave()
    {
        for (int i = 0; i < shopNumbers.Count; i++)
        {
            SaveData.DailySaleLineupNumberRecord(i, shopNumbers[i]);
        }

        for (int i = 0; i < shopRarity.Count; i++)
        {
            SaveData.DailySaleLineupRarityRecord(i, shopRarity[i]);
        }

        for (int i = 0; i < buyCounts.Count; i++)
        {
            SaveData.DailySaleBuyCoutRecord(i, buyCounts[i]);
        }

        for (int i = 0; i < soldOuts.Count; i++)
        {
            SaveData.DailySaleSoldOutRecord(i, soldOuts[i] ? 1 : 0);
        }

        SaveData.DailySaleReceiveTime = receiveTime;
       
    }


    /// <summary>
    /// Always reads three slots and appends them to the lists, which Initialize empties first.
    /// </summary>
    private void DailySaleLocalSet() 
    {
        for (int i = 0; i < 3; i++)
        {
            shopNumbers.Add(SaveData.DailySaleLineupNumberLoad(i));
            shopRarity.Add(SaveData.DailySaleLineupRarityLoad(i));
            buyCounts.Add(SaveData.DailySaleBuyCoutLoad(i));
            soldOuts.Add(SaveData.DailySaleSoldOutLoad(i)==0?false:true);
        }

       oldReceiveTime = SaveData.DailySaleReceiveTime;
    }

    /// <summary>
    /// Fills three slots with position 0, tier equal to the slot index, unsold, and the first count
    /// of that tier. The saved buy count of 1 is overwritten when DailyLineup later calls
    /// DailySaleSave. oldReceiveTime is left unchanged.
    /// </summary>
    public void DailySaleInitialize(string receiveTime) 
    {
        for (int i = 0; i < 3; i++)
        {
            SaveData.DailySaleLineupNumberRecord(i, 0);
            SaveData.DailySaleLineupRarityRecord(i, i);
            SaveData.DailySaleBuyCoutRecord(i, 1);
            SaveData.DailySaleSoldOutRecord(i, 0);

            //初始化信息传入列表记录中
            shopNumbers.Add(0);
            shopRarity.Add(i);
            buyCounts.Add(MstDatas.DailySaleCount[i][0]);
            soldOuts.Add(false);

        }

        //第一次保存的变量为空则默认设置为现在时间
        if (string.IsNullOrEmpty(receiveTime))
        {
            receiveTime = System.DateTime.Now.ToString();
        }
        
        SaveData.DailySaleReceiveTime = receiveTime; 

        //上次登录时间
        this.receiveTime = receiveTime;

        //设置下次更新时间
        NextDailySaleUpdateTime();
    }


    //至下次更新时间的总秒数
    private void NextDailySaleUpdateTime()
    {
        // Must be a string that DateTime.Parse accepts.
        System.DateTime records = System.DateTime.Parse(this.receiveTime);

        //加一天
        System.DateTime nextTime = records + new System.TimeSpan(1,0,0,0);
   

      
        // Midnight of the following day minus the received time. A time of 18:30 gives 5.5 hours,
        // or 19800 seconds; exactly midnight gives 86400.
        dailyResetTime = (float)(new System.DateTime(nextTime.Year, nextTime.Month, nextTime.Day) - records).TotalSeconds;

        // Re-arms DailyResetCountDown.
        resetCheck = false;
    }


    /// <summary>
    /// Forces a refresh at once. resetCheck is set so an expiring countdown cannot start a second
    /// refresh, and it stays set until a load path recomputes the timer.
    /// </summary>
    public void NextDailyButton()
    {
        resetCheck = true;
        DailyRefresh();
    }
}
