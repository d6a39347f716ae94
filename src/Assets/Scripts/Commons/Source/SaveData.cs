/*
 * Keeps the game's persistent player data as static properties and load/record pairs over Unity
 * PlayerPrefs, so every read and write goes straight to PlayerPrefs with no cache in between.
 * Scalar values use one fixed key each. Per-item values (character, equipment, ball, stage, box
 * slot, shop, score slot) build their key by appending the decimal ID to a base key constant.
 * Missing keys fall back to the default passed to GetInt or GetFloat, which is 0 unless a member
 * says otherwise. A few members read through to other classes instead of PlayerPrefs, and
 * ScoreAverageGet combines ten score slots into one average.
 */
using UnityEngine;

public class SaveData
{
    /// <summary>
    /// This is a plain static field, not stored in PlayerPrefs, so each run starts from the value
    /// written here.
    /// </summary>
    static public int SaveDataVer = 1;

    /// <summary>
    /// Read-only pass-through to GameController; nothing is stored under a key here.
    /// </summary>
    static public int OnlineLocalVersion
    {
        get { return GameController.OnlineLocalVersion; }
    }

    //通信用ID
    static public string GenerateId
    {
        // Goes to MainManager.User instead of PlayerPrefs; this class stores nothing for it.
        get { return MainManager.User.GenerateId; }
        set { MainManager.User.GenerateId = value; }
    }
    //通信用ID旧IDのバックアップ
    const string GenerateIdKeySave = "GenerateIdKeySave";
    const string OldGenerateIdSave = "OldGenerateIdSave";
    static public string OldGenerateId
    {
        // GetString without a default returns an empty string when the key has never been set.
        get { return PlayerPrefs.GetString(OldGenerateIdSave); }
        set { PlayerPrefs.SetString(OldGenerateIdSave, value); }
    }

    //コインの数
    const string CoinCountSave = "CoinCountSave";
    static public int CoinCount
    {
        // Getter and setter map one-to-one onto a single PlayerPrefs key. Setters do not call
        // PlayerPrefs.Save, so writes reach disk when Unity flushes PlayerPrefs, such as on a
        // normal quit or a Save call made elsewhere.
        get { return PlayerPrefs.GetInt(CoinCountSave, 0); }
        set { PlayerPrefs.SetInt(CoinCountSave, value); }
    }
    const string SetIDInitializeSave = "SetIDInitializeSave";
    static public int SetIDInitialize
    {
        // Stored as an int and 0 when never set; callers decide what other values mean.
        get { return PlayerPrefs.GetInt(SetIDInitializeSave, 0); }
        set { PlayerPrefs.SetInt(SetIDInitializeSave, value); }
    }

    //キャラクターの頭ID
    const string CharacterHeadIDSave = "CharacterHeadIDSave";
    /// <summary>
    /// The character part IDs below all default to 0, so a fresh install reads ID 0 for each part.
    /// </summary>
    static public int CharacterHeadID
    {
        get { return PlayerPrefs.GetInt(CharacterHeadIDSave, 0); }
        set { PlayerPrefs.SetInt(CharacterHeadIDSave, value); }
    }
    //キャラクターの顔ID
    const string CharacterFaceIDSave = "CharacterFaceIDSave";
    static public int CharacterFaceID
    {
        get { return PlayerPrefs.GetInt(CharacterFaceIDSave, 0); }
        set { PlayerPrefs.SetInt(CharacterFaceIDSave, value); }
    }
    //キャラクターの体ID
    const string CharacterBodyIDSave = "CharacterBodyIDSave";
    static public int CharacterBodyID
    {
        get { return PlayerPrefs.GetInt(CharacterBodyIDSave, 0); }
        set { PlayerPrefs.SetInt(CharacterBodyIDSave, value); }
    }
    //キャラクターの横髪カラーナンバー
    const string HearColorNumberSave = "HearColorNumberSave";
    static public int HearColorNumber
    {
        get { return PlayerPrefs.GetInt(HearColorNumberSave, 0); }
        set { PlayerPrefs.SetInt(HearColorNumberSave, value); }
    }

    const string GloveIDSave = "GloveIDSave";
    static public int GloveID
    {
        get { return PlayerPrefs.GetInt(GloveIDSave, 0); }
        set { PlayerPrefs.SetInt(GloveIDSave, value); }
    }
    const string AccessoryIDSave = "AccessoryIDSave";
    static public int AccessoryID
    {
        get { return PlayerPrefs.GetInt(AccessoryIDSave, 0); }
        set { PlayerPrefs.SetInt(AccessoryIDSave, value); }
    }
    const string ShoesIDSave = "ShoesIDSave";
    static public int ShoesID
    {
        get { return PlayerPrefs.GetInt(ShoesIDSave, 0); }
        set { PlayerPrefs.SetInt(ShoesIDSave, value); }
    }
    const string BallIDSave = "BallIDSave";
    static public int BallID
    {
        get { return PlayerPrefs.GetInt(BallIDSave, 0); }
        set { PlayerPrefs.SetInt(BallIDSave, value); }
    }
    /// <summary>
    /// int型のキャラクターIDを渡せばレベルをロードできます
    /// </summary>
    const string CharacterLevelSave = " CharacterLevelSave";
    /// <summary>
    /// The base key begins with a space, and that space is part of every stored level key:
    /// character 7 is stored under " CharacterLevelSave7". Removing it would make existing saved
    /// levels unreadable.
    /// </summary>
    static public int CharacterLevelLoad(int characterID)
    {
        // Returns 0 for a character whose level was never recorded.
        return PlayerPrefs.GetInt(CharacterLevelSave + characterID, 0);
    }
    /// <summary>
    /// int型のキャラクターIDと レベルを渡すとセーブされます
    /// </summary>
    static public void CharacterLevelRecord(int character, int level)
    {
        // Overwrites any earlier level for that character; there is no range check, so negative
        // values are stored as given.
        PlayerPrefs.SetInt(CharacterLevelSave + character, level);
    }

    /// <summary>
    /// int型のキャラクターIDを渡せば経験値をロードできます
    /// </summary>
    const string CharacterExpSave = "CharacterExpSave";
    static public int CharacterExpLoad(int characterID)
    {
        // The key is the base plus the decimal ID, so ID 12 reads CharacterExpSave12; a negative
        // ID gives a key with a minus sign.
        return PlayerPrefs.GetInt(CharacterExpSave + characterID, 0);
    }
    /// <summary>
    /// int型のキャラクターIDと 経験値を渡すとセーブされます
    /// </summary>
    static public void CharacterExpRecord(int characterID, int exp)
    {
        PlayerPrefs.SetInt(CharacterExpSave + characterID, exp);
    }


    const string  EquipmentLevelSave = "EquipmentLevelSave";
    /// <summary>
    /// The equipment and ball level/exp pairs follow the same append-the-ID scheme, each with its
    /// own base key, so equal IDs of different kinds do not share a key.
    /// </summary>
    static public int EquipmentLevelLoad(int equipmentID)
    {
        return PlayerPrefs.GetInt(EquipmentLevelSave + equipmentID, 0);
    }
    static public void EquipmentLevelRecord(int equipmentID, int level)
    {
        PlayerPrefs.SetInt(EquipmentLevelSave + equipmentID, level);
    }

    const string EquipmentExpSave = "EquipmentExpSave";
    static public int EquipmentExpLoad(int equipmentID)
    {
        return PlayerPrefs.GetInt(EquipmentExpSave + equipmentID, 0);
    }
    static public void EquipmentExpRecord(int equipmentID, int exp)
    {
        PlayerPrefs.SetInt(EquipmentExpSave + equipmentID, exp);
    }

    const string BallLevelSave = "BallLevelSave";
    static public int BallLevelLoad(int ballID)
    {
        return PlayerPrefs.GetInt(BallLevelSave + ballID, 0);
    }
    static public void BallLevelRecord(int ballID, int level)
    {
        PlayerPrefs.SetInt(BallLevelSave + ballID, level);
    }

    const string BallExpSave = "BallExpSave";
    static public int BallExpLoad(int ballID)
    {
        return PlayerPrefs.GetInt(BallExpSave + ballID, 0);
    }
    static public void BallExpRecord(int ballID, int exp)
    {
        PlayerPrefs.SetInt(BallExpSave + ballID, exp);
    }

    /// <summary>
    /// ステージ選択
    /// </summary>
    const string StageSelectSave = "StageSelectSave";
    static public int StageSelect
    {
        get { return PlayerPrefs.GetInt(StageSelectSave, 0); }
        set { PlayerPrefs.SetInt(StageSelectSave, value); }
    }
    /// <summary>
    /// 解放済みステージMax
    /// </summary>
    const string StageMaxSave = "StageMaxSave";
    /// <summary>
    /// Defaults to 0 when no stage has been recorded.
    /// </summary>
    static public int StageMax
    {
        get { return PlayerPrefs.GetInt(StageMaxSave, 0); }
        set { PlayerPrefs.SetInt(StageMaxSave, value); }
    }


    const string BoxListMaxCheckSave = "BoxListMaxCheckSave";
    /// <summary>
    /// The property name differs from its key, which still reads BoxListMaxCheckSave; renaming the
    /// key would lose stored values.
    /// </summary>
    static public int BoxSlotMaxCheck
    {
        get { return PlayerPrefs.GetInt(BoxListMaxCheckSave, 0); }
        set { PlayerPrefs.SetInt(BoxListMaxCheckSave, value); }
    }
    /// <summary>
    /// 1 Open , 0 Other
    /// </summary>
    const string DailySaleOpenCheckSave = "DailySaleOpenCheckSave";
    /// <summary>
    /// Per its summary, 1 means open and 0 anything else; 0 is also what an unset key reads.
    /// </summary>
    static public int DailySaleOpenCheck
    {
        get { return PlayerPrefs.GetInt(DailySaleOpenCheckSave, 0); }
        set { PlayerPrefs.SetInt(DailySaleOpenCheckSave, value); }
    }
    /// <summary>
    /// 所持確率 WondServerよりロードした数値渡す。
    /// </summary>
    const string AllRateSave = "AllRateSave";
    static public int AllRate
    {
        get { return PlayerPrefs.GetInt(AllRateSave, 0); }
        set { PlayerPrefs.SetInt(AllRateSave, value); }
    }
    /// <summary>
    /// 所持確率 WondServerよりロードした数値渡す。
    /// </summary>
    const string StageGetRateSave = "StageGetRateSave";
    /// <summary>
    /// Per-stage counterpart of AllRate, keyed by appending the stage ID.
    /// </summary>
    static public int StageGetRateLoad(int stageId)
    {
        return PlayerPrefs.GetInt(StageGetRateSave + stageId, 0);
    }
    static public void StageGetRateRecord(int stageId, int value)
    {
        PlayerPrefs.SetInt(StageGetRateSave + stageId, value);
    }
    /// <summary>
    /// パーフェクトゲームの数
    /// </summary>
    const string PerfectGameCountSave = "PerfectGameCountSave";
    static public int PerfectGameCount
    {
        get { return PlayerPrefs.GetInt(PerfectGameCountSave, 0); }
        set { PlayerPrefs.SetInt(PerfectGameCountSave, value); }
    }
    /// <summary>
    /// ハイスコア
    /// </summary>
    const string HighScoreSave = "HighScoreSave";
    /// <summary>
    /// Holds whatever is written and does no comparison with the old value, so callers must check
    /// before overwriting.
    /// </summary>
    static public int HighScore
    {
        get { return PlayerPrefs.GetInt(HighScoreSave, 0); }
        set { PlayerPrefs.SetInt(HighScoreSave, value); }
    }
    /// <summary>
    /// アベレージUI用
    /// </summary>
    const string ScoreAverageSave = "ScoreAverageSave";
    /// <summary>
    /// The default of -1 marks a score slot as empty, and ScoreAverageGet skips any negative slot.
    /// </summary>
    static public int ScoreAverageLoad(int number)
    {
        return PlayerPrefs.GetInt(ScoreAverageSave + number, -1);
    }
    static public void ScoreAverageRecord(int number, int value)
    {
        // Writes any value; a negative value makes that slot count as empty in ScoreAverageGet.
        PlayerPrefs.SetInt(ScoreAverageSave + number, value);
    }
    /// <summary>
    /// 基本的にアベレージ取得するときはこれを使ってくだされ。
    /// </summary>
    static public float ScoreAverageGet
    {
        // Averages slots 0 to 9 only, skipping negative ones. With slots 0 to 2 holding 150, 200
        // and 250 and the rest unset, the sum 600 is divided by 3 for 200. Slots recorded under
        // other numbers are never counted.
        get
        {
            float average = 0;
            int count = 0;

            for (int i = 0; i < 10; i++)
            {
                if (ScoreAverageLoad(i) < 0) continue;
                average += ScoreAverageLoad(i);
                count++;
            }
            // Mathf.Max keeps the divisor at least 1, so with every slot empty the result is 0
            // rather than 0/0, which would give NaN for floats.
            average /= Mathf.Max(count, 1);
            return average;
        }
    }
    const string ScoreAverageNumberSave = "ScoreAverageNumberSave";
    /// <summary>
    /// Stored separately from the slots; the average calculation above does not read it.
    /// </summary>
    static public int ScoreAverageNumber
    {
        get { return PlayerPrefs.GetInt(ScoreAverageNumberSave, 0); }
        set { PlayerPrefs.SetInt(ScoreAverageNumberSave, value); }
    }



    const string BoxDateSendCheckSave = "BoxDateSendCheckSave";
    static public int BoxDateSendCheck
    {
        get { return PlayerPrefs.GetInt(BoxDateSendCheckSave, 0); }
        set { PlayerPrefs.SetInt(BoxDateSendCheckSave, value); }
    }
    const string BoxSlotStateSave = "BoxSlotStateSave";
    /// <summary>
    /// Per-box-slot values are keyed by appending the slot number, and unset slots read 0.
    /// </summary>
    static public int BoxSlotStateLoad(int slotNumber)
    {
        return PlayerPrefs.GetInt(BoxSlotStateSave + slotNumber, 0);
    }
    static public void BoxSlotStateRecord(int slotNumber, int value)
    {
        // Overwrites the slot's previous state; slot numbers are not range-checked here.
        PlayerPrefs.SetInt(BoxSlotStateSave + slotNumber, value);
    }

    const string BoxSlotOpenTypeSave = "BoxSlotOpenTypeSave";
    static public int BoxSlotOpenTypeLoad(int slotNumber)
    {
        return PlayerPrefs.GetInt(BoxSlotOpenTypeSave + slotNumber, 0);
    }
    static public void BoxSlotOpenTypeRecord(int slotNumber, int value)
    {
        PlayerPrefs.SetInt(BoxSlotOpenTypeSave + slotNumber, value);
    }

    const string BoxOpenTimeSave = "BoxOpenTimeSave";
    /// <summary>
    /// Stored as free text, so the caller chooses how to write and parse the time.
    /// </summary>
    static public string BoxOpenTime
    {
        get { return PlayerPrefs.GetString(BoxOpenTimeSave, string.Empty); }
        set { PlayerPrefs.SetString(BoxOpenTimeSave, value); }
    }

    /// <summary>
    /// 選択しているBOXスロットは何番か
    /// </summary>
    const string BoxSelectSlotSave = "BoxSelectSlotSave";
    /// <summary>
    /// Defaults to slot 0 when nothing is stored.
    /// </summary>
    static public int BoxSelectSlot
    {
        get { return PlayerPrefs.GetInt(BoxSelectSlotSave, 0); }
        set { PlayerPrefs.SetInt(BoxSelectSlotSave, value); }
    }

    const string DailySaleSendCheckSave = "DailySaleSendCheckSave";
    static public int DailySaleSendCheck
    {
        get { return PlayerPrefs.GetInt(DailySaleSendCheckSave, 0); }
        set { PlayerPrefs.SetInt(DailySaleSendCheckSave, value); }
    }

    const string DailySaleLineupNumberSave = "DailySaleLineupNumberSave";

    /// <summary>
    /// The daily sale values below are per-shop lists flattened into keys by shop number.
    /// </summary>
    static public int DailySaleLineupNumberLoad(int shopNumber)
    {
        return PlayerPrefs.GetInt(DailySaleLineupNumberSave + shopNumber, 0);
    }
    static public void DailySaleLineupNumberRecord(int shopNumber, int value)
    {
        // Shop numbers are not range-checked, so any int forms a key.
        PlayerPrefs.SetInt(DailySaleLineupNumberSave + shopNumber, value);
    }


    const string DailySaleLineupRaritySave = "DailySaleLineupRaritySave";
    static public int DailySaleLineupRarityLoad(int shopNumber)
    {
        return PlayerPrefs.GetInt(DailySaleLineupRaritySave + shopNumber, 0);
    }
    static public void DailySaleLineupRarityRecord(int shopNumber, int value)
    {
        PlayerPrefs.SetInt(DailySaleLineupRaritySave + shopNumber, value);
    }

    const string DailySaleBuyCoutSave = "DailySaleBuyCoutSave";
    /// <summary>
    /// Unlike its neighbours this defaults to 1, so an unrecorded shop entry reads a buy count of
    /// 1.
    /// </summary>
    static public int DailySaleBuyCoutLoad(int shopNumber)
    {
        return PlayerPrefs.GetInt(DailySaleBuyCoutSave + shopNumber, 1);
    }
    static public void DailySaleBuyCoutRecord(int shopNumber, int value)
    {
        PlayerPrefs.SetInt(DailySaleBuyCoutSave + shopNumber, value);
    }

    const string DailySaleSoldOutSave = "DailySaleSoldOutSave";
    static public int DailySaleSoldOutLoad(int shopNumber)
    {
        return PlayerPrefs.GetInt(DailySaleSoldOutSave + shopNumber, 0);
    }
    static public void DailySaleSoldOutRecord(int shopNumber, int value)
    {
        // Reads 0 until a value is recorded for that shop number.
        PlayerPrefs.SetInt(DailySaleSoldOutSave + shopNumber, value);
    }

    const string DailySaleReceiveTimeSave = "DailySaleReceiveTimeSave";
    static public string DailySaleReceiveTime
    {
        get { return PlayerPrefs.GetString(DailySaleReceiveTimeSave, string.Empty); }
        set { PlayerPrefs.SetString(DailySaleReceiveTimeSave, value); }
    }

    const string FreeBoxOpenTimeSave = "FreeBoxOpenTimeSave";
    /// <summary>
    /// Another text time value, read the same way as BoxOpenTime.
    /// </summary>
    static public string FreeBoxOpenTime
    {
        get { return PlayerPrefs.GetString(FreeBoxOpenTimeSave, string.Empty); }
        set { PlayerPrefs.SetString(FreeBoxOpenTimeSave, value); }
    }

    const string FreeBoxSendClearSave = "FreeBoxSendClearSave";
    static public int FreeBoxSendClear
    {
        get { return PlayerPrefs.GetInt(FreeBoxSendClearSave, 0); }
        set { PlayerPrefs.SetInt(FreeBoxSendClearSave, value); }
    }

    const string VideoCoinCheckTimeSave = "VideoCoinCheckTimeSave";
    static public string VideoCoinCheckTime
    {
        get { return PlayerPrefs.GetString(VideoCoinCheckTimeSave, string.Empty); }
        set { PlayerPrefs.SetString(VideoCoinCheckTimeSave, value); }
    }

    const string VideoCoinCheckCountSave = "VideoCoinCheckCountSave";
    /// <summary>
    /// Defaults to 10 rather than 0 when never written.
    /// </summary>
    static public int VideoCoinCheckCount
    {
        get { return PlayerPrefs.GetInt(VideoCoinCheckCountSave, 10); }
        set { PlayerPrefs.SetInt(VideoCoinCheckCountSave, value); }
    }

    const string VideoCoinSendClearSave = "VideoCoinSendClearSave";
    static public int VideoCoinSendClear
    {
        get { return PlayerPrefs.GetInt(VideoCoinSendClearSave, 0); }
        set { PlayerPrefs.SetInt(VideoCoinSendClearSave, value); }
    }

    const string ConfigNotificatioinSave = "ConfigNotificatioinSave";
    /// <summary>
    /// Defaults to 1 when never written, as ConfigBGM and ConfigSE also do.
    /// </summary>
    static public int ConfigNotificatioin
    {
        get { return PlayerPrefs.GetInt(ConfigNotificatioinSave, 1); }
        set { PlayerPrefs.SetInt(ConfigNotificatioinSave, value); }
    }

    /// <summary>
    /// Public key constants like this one let other code address the same PlayerPrefs entry
    /// directly.
    /// </summary>
    public const string PlayTimeSave = "PlayTimeSave";
    /// <summary>
    /// Stored through GetFloat/SetFloat, so this key must be read as a float, not an int.
    /// </summary>
    static public float PlayTime
    {
        get { return PlayerPrefs.GetFloat(PlayTimeSave, 0); }
        set { PlayerPrefs.SetFloat(PlayTimeSave, value); }
    }

    public const string LoginCountSave = "LoginCountSave";
    /// <summary>
    /// Only a stored count; nothing here increments it, so callers read it, add, and write it back.
    /// </summary>
    static public int LoginCount
    {
        get { return PlayerPrefs.GetInt(LoginCountSave, 0); }
        set { PlayerPrefs.SetInt(LoginCountSave, value); }
    }

    public const string OpenBoxCountSave = "OpenBoxCountSave";
    static public int OpenBoxCount
    {
        get { return PlayerPrefs.GetInt(OpenBoxCountSave, 0); }
        set { PlayerPrefs.SetInt(OpenBoxCountSave, value); }
    }

    const string TutorialEndSave = "TutorialEndSave";
    static public int TutorialEnd
    {
        get { return PlayerPrefs.GetInt(TutorialEndSave, 0); }
        set { PlayerPrefs.SetInt(TutorialEndSave, value); }
    }
    const string TutorialPlayNumberSave = "TutorialPlayNumberSave";
    static public int TutorialPlayNumber
    {
        get { return PlayerPrefs.GetInt(TutorialPlayNumberSave, 0); }
        set { PlayerPrefs.SetInt(TutorialPlayNumberSave, value); }
    }
    const string UserNameSave = "UserNameSave";
    static public string UserName
    {
        get { return PlayerPrefs.GetString(UserNameSave); }
        set { PlayerPrefs.SetString(UserNameSave, value); }
    }

    const string GamePauseOnlineSave = "GamePauseOnlineSave";
    /// <summary>
    /// Stored as a string rather than an int flag, so callers choose its text format.
    /// </summary>
    static public string GamePauseOnline
    {
        get { return PlayerPrefs.GetString(GamePauseOnlineSave); }
        set { PlayerPrefs.SetString(GamePauseOnlineSave, value); }
    }
    //ダイヤモンドの数
    const string DiamondSave = "DiamondSave";
    /// <summary>
    /// No default is passed, so an unset count reads as 0.
    /// </summary>
    static public int Diamond
    {
        get { return PlayerPrefs.GetInt(DiamondSave); }
        set { PlayerPrefs.SetInt(DiamondSave, value); }
    }


    /// <summary>
    /// ウェブサーバーの情報を書き出す
    /// </summary>
    const string OnlineCountAllSave = "OnlineCountAllSave";
    /// <summary>
    /// These online counters hold only what callers last wrote; the class itself never fetches
    /// them.
    /// </summary>
    static public int OnlineCountAll
    {
        get { return PlayerPrefs.GetInt(OnlineCountAllSave, 0); }
        set { PlayerPrefs.SetInt(OnlineCountAllSave, value); }
    }
    const string OnlineCountWinSave = "OnlineCountWinSave";
    static public int OnlineCountWin
    {
        get { return PlayerPrefs.GetInt(OnlineCountWinSave, 0); }
        set { PlayerPrefs.SetInt(OnlineCountWinSave, value); }
    }
    const string OnlineWinConsectiveSave = "OnlineWinConsectiveSave";
    /// <summary>
    /// Stores whatever streak the caller computes; nothing here resets it.
    /// </summary>
    static public int OnlineWinConsective
    {
        get { return PlayerPrefs.GetInt(OnlineWinConsectiveSave, 0); }
        set { PlayerPrefs.SetInt(OnlineWinConsectiveSave, value); }
    }
    const string OnlinePlayIdCountSave = "OnlinePlayIdCountSave";
    static public int OnlinePlayIdCount
    {
        get { return PlayerPrefs.GetInt(OnlinePlayIdCountSave, 0); }
        set { PlayerPrefs.SetInt(OnlinePlayIdCountSave, value); }
    }
    const string OnlineServerVersionSave = "OnlineServerVersionSave";
    static public int OnlineServerVersion
    {
        // Defaults to 1, unlike the other online counters.
        get { return PlayerPrefs.GetInt(OnlineServerVersionSave, 1); }
        set { PlayerPrefs.SetInt(OnlineServerVersionSave, value); }
    }
    const string OnlineMaintenanceSave = "OnlineMaintenanceSave";
    static public int OnlineMaintenance
    {
        get { return PlayerPrefs.GetInt(OnlineMaintenanceSave, 0); }
        set { PlayerPrefs.SetInt(OnlineMaintenanceSave, value); }
    }

    /// <summary>
    /// -1 = Default , 0 = JP , 1 = EN , 2 = TW , 3 = KR
    /// </summary>
    const string LanguageKeySave = "LanguageKeySave";
    /// <summary>
    /// Defaults to -1, which the summary lists as the default language, so 0 is a stored JP choice,
    /// not an unset value.
    /// </summary>
    static public int LanguageKey
    {
        get { return PlayerPrefs.GetInt(LanguageKeySave, -1); }
        set { PlayerPrefs.SetInt(LanguageKeySave, value); }
    }

    const string ConfigBGMSave = "ConfigBGMSave";
    /// <summary>
    /// These settings are ints: BGM and SE start at 1 and ConfigQuality at 0 when unset.
    /// </summary>
    static public int ConfigBGM
    {
        get { return PlayerPrefs.GetInt(ConfigBGMSave, 1); }
        set { PlayerPrefs.SetInt(ConfigBGMSave, value); }
    }
    const string ConfigSESave = "ConfigSESave";
    static public int ConfigSE
    {
        get { return PlayerPrefs.GetInt(ConfigSESave, 1); }
        set { PlayerPrefs.SetInt(ConfigSESave, value); }
    }
    const string ConfigQualitySave = "ConfigQualitySave";
    static public int ConfigQuality
    {
        get { return PlayerPrefs.GetInt(ConfigQualitySave, 0); }
        set { PlayerPrefs.SetInt(ConfigQualitySave, value); }
    }

    public const string OilButtonConfigSave = "OilButtonConfigSave";
    /// <summary>
    /// The key is public, so outside code may read or delete this entry by name as well.
    /// </summary>
    static public int OilButtonConfig
    {
        get { return PlayerPrefs.GetInt(OilButtonConfigSave, 0); }
        set { PlayerPrefs.SetInt(OilButtonConfigSave, value); }
    }


    public const string MarketURL = "market://details?id=com.obveza.bowlingstrike";

    public const string AppRateFlgSave = "AppRateFlgSave";
    /// <summary>
    /// Reads 0 when unset, like the other rate-prompt flags; this one and AppRateCount rely on
    /// GetInt's own default instead of passing 0.
    /// </summary>
    static public int AppRateFlg
    {
        get { return PlayerPrefs.GetInt(AppRateFlgSave); }
        set { PlayerPrefs.SetInt(AppRateFlgSave, value); }
    }
    public const string AppRateCountSave = "AppRateCountSave";
    static public int AppRateCount
    {
        get { return PlayerPrefs.GetInt(AppRateCountSave); }
        set { PlayerPrefs.SetInt(AppRateCountSave, value); }
    }

    public const string FirstAppRateFlgSave = "FirstAppRateFlgSave";
    static public int FirstAppRateFlg
    {
        get { return PlayerPrefs.GetInt(FirstAppRateFlgSave, 0); }
        set { PlayerPrefs.SetInt(FirstAppRateFlgSave, value); }
    }
    public const string SecondAppRateFlgSave = "SecondAppRateFlgSave";
    /// <summary>
    /// The second rate-prompt flag and count use keys separate from the first, so each can be reset
    /// on its own.
    /// </summary>
    static public int SecondAppRateFlg
    {
        get { return PlayerPrefs.GetInt(SecondAppRateFlgSave, 0); }
        set { PlayerPrefs.SetInt(SecondAppRateFlgSave, value); }
    }
    public const string SecondAppRateCountSave = "SecondAppRateCountSave";
    static public int SecondAppRateCount
    {
        get { return PlayerPrefs.GetInt(SecondAppRateCountSave, 0); }
        set { PlayerPrefs.SetInt(SecondAppRateCountSave, value); }
    }
    public const string TitleAppRateCountSave = "TitleAppRateCountSave";
    static public int TitleAppRateCount
    {
        get { return PlayerPrefs.GetInt(TitleAppRateCountSave, 0); }
        set { PlayerPrefs.SetInt(TitleAppRateCountSave, value); }
    }
}
