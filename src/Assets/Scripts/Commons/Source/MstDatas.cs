/*
 * Holds the game's master tables, parsed from the "MstDatas" text resource on the first read of
 * any table property and then cached. The JSON carries flat arrays plus comma-separated rows,
 * which the loader splits into jagged arrays; stage oil areas are split the same way on each read.
 * Lookups pick the ball, equipment or character table by ItemType and search it by id or by
 * sub-ID, falling back to index id - 1 or to the initial equipment. BoxMstList is not read from
 * the resource.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using JALNEDOR;

/// <summary>
/// マスタデータ (Resources/MstDatas から読み込み、配列の添字 = ID - 1)
/// </summary>
public static class MstDatas
{
    //最大レベル
    public const int MaxLevel = 10;

    //ボックスのマスタ (起動時にサーバーから取得)
    static public List<BoxMstDto> BoxMstList = new List<BoxMstDto>();

    static public BallMst[] BallMsts { get { return Data.ballMsts; } }
    static public EquipmentsMst[] EquipmentsMsts { get { return Data.equipmentsMsts; } }
    static public CharacterMst[] CharacterMsts { get { return Data.characterMsts; } }
    static public StageMst[] StageMsts { get { return Data.stageMsts; } }

    //初期装備ID (ItemTypeの順)
    static public int[] SetIDInitialize { get { return Data.setIDInitialize; } }
    //ランダム名前 [言語][]
    static public string[][] RandomDefaultName { get { return Data.RandomDefaultName; } }

    //各パラメータの最大値 (パワー、カーブ、コントロール)
    static public float[] GloveParaMax { get { return Data.gloveParaMax; } }
    static public float[] AccesoryParaMax { get { return Data.accesoryParaMax; } }
    static public float[] ShoesParaMax { get { return Data.shoesParaMax; } }
    static public float[] BallParaMax { get { return Data.ballParaMax; } }

    //ボックスショップ [0]:販売するボックスタイプ [1]:ダイヤの値段 (レアリティ別の返還にも使用)
    static public int[][] BoxShopMst { get { return Data.BoxShopMst; } }
    //デイリーショップの値段 (レアリティ別)
    static public int[] ShopPrice { get { return Data.shopPrice; } }
    //デイリーショップのラインナップ [レアリティ][] ("種類_ID")
    static public string[][] DailyShopLineup { get { return Data.DailyShopLineup; } }
    //デイリーショップの購入数 [レアリティ][]
    static public int[][] DailySaleCount { get { return Data.DailySaleCount; } }

    [Serializable]
    class MstDataJson
    {
        public BallMst[] ballMsts;
        public EquipmentsMst[] equipmentsMsts;
        public CharacterMst[] characterMsts;
        public StageMst[] stageMsts;
        public BotMst[] botMsts;
        public int[] setIDInitialize;
        public float[] gloveParaMax, accesoryParaMax, shoesParaMax, ballParaMax;
        public int[] shopPrice;
        //カンマ区切りの行
        public string[] randomDefaultName, boxShopMst, dailyShopLineup, dailySaleCount;

        [NonSerialized] public string[][] RandomDefaultName, DailyShopLineup;
        [NonSerialized] public int[][] BoxShopMst, DailySaleCount;
    }

    /// <summary>
    /// Assigned only inside the Data getter, so once loaded the resource is not read again during
    /// the run.
    /// </summary>
    static MstDataJson data;
    static MstDataJson Data
    {
        get
        {
            if (data == null)
            {
                // JsonUtility cannot fill jagged arrays, so the rows arrive as strings and are
                // split here.
                MstDataJson json = JsonUtility.FromJson<MstDataJson>(Resources.Load<TextAsset>("MstDatas").text);
                json.RandomDefaultName = Rows(json.randomDefaultName, s => s);
                json.DailyShopLineup = Rows(json.dailyShopLineup, s => s);
                // A cell that is not an integer makes int.Parse throw before data is assigned, so
                // data stays null and the next access tries again.
                json.BoxShopMst = Rows(json.boxShopMst, int.Parse);
                json.DailySaleCount = Rows(json.dailySaleCount, int.Parse);
                data = json;
            }
            return data;
        }
    }

    /// <summary>
    /// Splits each row on commas and parses every cell: "3,5,8" with int.Parse gives {3, 5, 8}, and
    /// a row with no comma gives a single cell.
    /// </summary>
    internal static T[][] Rows<T>(string[] rows, Func<string, T> parse)
    {
        return Array.ConvertAll(rows, row => Array.ConvertAll(row.Split(','), s => parse(s)));
    }

    //種類ごとのマスタ
    static ItemMst[] Msts(ItemType type)
    {
        // Ball is checked first because it is numbered after Glove; Glove, Accessory and Shoes
        // then share EquipmentsMsts, and Head, Face and Body use CharacterMsts.
        if (type == ItemType.Ball) { return BallMsts; }
        if (type >= ItemType.Glove) { return EquipmentsMsts; }
        return CharacterMsts;
    }

    /// <summary>
    /// IDをマスタの添字に変換
    /// </summary>
    static public int IdToMstNumber(int id, ItemType type)
    {
        ItemMst[] msts = Msts(type);
        for (int i = 0; i < msts.Length; i++)
        {
            // Matches the stored id, so the table need not be in id order; if no row matches, id -
            // 1 is returned unchecked, e.g. id 7 gives 6.
            if (msts[i].id == id) { return i; }
        }
        return id - 1;
    }

    /// <summary>
    /// サブID(種類内のモデル番号)をIDに変換 (無ければ初期装備)
    /// </summary>
    static public int SubIdToId(int subId, ItemType type)
    {
        foreach (ItemMst mst in Msts(type))
        {
            // The item type is compared too because EquipmentsMsts holds glove, accessory and
            // shoes rows together; with no match, the initial equipment id for that type is
            // returned.
            if (mst.itemType == type && mst.subID == subId) { return mst.id; }
        }
        return SetIDInitialize[(int)type];
    }

    /// <summary>
    /// ステージ(1から)の対戦BOT (1人プレイ(-1)は最初のBOT)
    /// </summary>
    static public BotMst GetBotMst(int stage)
    {
        BotMst[] bots = Data.botMsts;
        // Stage is clamped to 1..bot count before subtracting 1, so -1 and 0 pick the first bot
        // and a stage past the list picks the last; with 5 bots, stage 9 gives index 4.
        return bots[Mathf.Clamp(stage, 1, bots.Length) - 1];
    }
}

//アイテム共通
[Serializable]
public class ItemMst
{
    public int id;
    public ItemType itemType;
    public int subID;       //種類内のモデル番号 (1から)
    public int rarity;      //0:ノーマル 1:レア 2:スーパーレア
    public string nameJpn;
    public string nameEng;
}

//キャラクター (頭・顔・体)
[Serializable]
public class CharacterMst : ItemMst { }

//レベルのある装備 (レベル別はカンマ区切り MaxLevel個)
[Serializable]
public class LevelItemMst : ItemMst
{
    public int rank;        //ショップに並ぶ最低ステージ (StageMax)
    public string power;
    public string curve;
    public string control;
    public string imagination;
    public string nextLevelCard;
    public string nextLevelCoin;
}

//グローブ・アクセサリー・シューズ
[Serializable]
public class EquipmentsMst : LevelItemMst
{
    public int accessoryType;
}

//ボール
[Serializable]
public class BallMst : LevelItemMst
{
    public int pond;        //重さ (ポンド)
    public float size;      //大きさ (スケール)
}

//ステージ
[Serializable]
public class StageMst
{
    public int id;
    public int openRate;    //開放に必要な全体トロフィー
    public int betCoin;
    public int getRate;
    public int loseRate;
    public int getRateMax;
    public string boxIDs;       //勝利で手に入るボックスID (カンマ区切り)
    public string boxPercents;  //その確率
    public string[] oilAreaRows;  //オイル (奥の行から、カンマ区切り)

    public float[][] oilArea
    {
        // Parses into new arrays on every read, with the invariant culture so "0.5" reads the same
        // under any device locale.
        get { return MstDatas.Rows(oilAreaRows, s => float.Parse(s, CultureInfo.InvariantCulture)); }
    }
}

//対戦BOT
[Serializable]
public class BotMst
{
    public int id;
    public string[] names;  //言語別の名前
    public float power;
    public float curve;
    public float control;
    public float imagination;
    //サブID
    public int hairID;
    public int faceID;
    public int clothingID;
    public int gloveID;
    public int accessoryID;
    public int shoesID;
    public int ballID;
    public int hairColorID;
    //引っ張りのぶれ(%)・ゲージの誤差(%)
    public float stretch_min;
    public float stretch_max;
    public float gap_min;
    public float gap_max;

    public string GetUserName
    {
        get
        {
            int lang = (int)Language.NowLanguage;
            // A language index past the end of names falls back to the first name.
            return names[lang < names.Length ? lang : 0];
        }
    }
}
