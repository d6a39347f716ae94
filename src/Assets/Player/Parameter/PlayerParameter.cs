/*
 * Holds each side's equipment stats and appearance in static fields, so any scene can read them
 * without an instance. MyParameterSet adds up the four equipment slots into MyParameterCheck, with
 * index 0 power, 1 curve, 2 control and 3 imagination. SendStatus and SendBallChange write the
 * local side as text split by '_'. On the other device, ReceiveStatus and ReceiveBallChange read
 * that text into the Enemy fields. ParameterSet then maps "my" and "enemy" data onto the
 * Player1/Player2 slots that Player.PlayerParaSet reads, so it must run after MyParameterSet and
 * ReceiveStatus. Arrays are assigned by reference, so a slot and its source share one array until
 * either field is reassigned.
 */
using System.Globalization;
using UnityEngine;

public class PlayerParameter : MonoBehaviour
{
    /// <summary>
    /// Per-slot stat bonuses; MyParameterSet adds each stat's four slot values, so a slot left at 0
    /// adds nothing.
    /// </summary>
    public static float GlovePower = 0;
    public static float GloveCurve = 0;
    public static float GloveControl = 0;
    public static float GloveImagination = 0;

    public static float AccessoryPower = 0;
    public static float AccessoryCurve = 0;
    public static float AccessoryControl = 0;
    public static float AccessoryImagination = 0;

    public static float ShoesPower = 0;
    public static float ShoesCurve = 0;
    public static float ShoesControl = 0;
    public static float ShoesImagination = 0;

    public static float BallPower = 0;
    public static float BallCurve = 0;
    public static float BallControl = 0;
    public static float BallImagination = 0;

    /// <summary>
    /// Six part IDs per character; SendStatus writes and ReceiveStatus reads exactly six on each
    /// side.
    /// </summary>
    public static int[] MyCharacterID = new int[6] { 8, 1, 9, 1, 9, 17 };

    public static int MyHearColor = 1;
    
    /// <summary>
    /// Stat totals in the order power, curve, control, imagination, the same order
    /// Player.PlayerParaSet reads by index.
    /// </summary>
    public static float[] MyParameterCheck = new float[4];
    public static int MyBallID = 1;

    /// <summary>
    /// These starting values apply only until ParameterSet or a ball-change call replaces the
    /// reference.
    /// </summary>
    public static float[] Player1Parameter = new float[] { 0, 15, 10, 8 };
    public static float[] EnemyParameter = new float[] { 15, 10, 2, 15 };

    public static int[] EnemyCharacterID = new int[6] { 8, 1, 9, 1, 9, 17 };

    public static int EnemyHearColor = 1;
    public static int EnemyBallID = 1;

    public static int[] Player1CharacterID = new int[6] { 8, 1, 9, 1, 9, 17 };
    public static int[] Player2CharacterID = new int[6] { 8, 1, 9, 1, 9, 17 };
    public static int Player1HearColor = 1;
    public static int Player2HearColor = 1;
    public static int Player1BallID = 1;
    public static int Player2BallID = 3;

    public static float[] Player2Parameter = new float[] { 15, 0, 0,15};

    public static void MyParameterSet()
    {
        // Example: glove 5, accessory 3, shoes 0 and ball 7 give a power total of 15.
        MyParameterCheck[0] = GlovePower + AccessoryPower + ShoesPower + BallPower;
        MyParameterCheck[1] = GloveCurve + AccessoryCurve + ShoesCurve + BallCurve;
        MyParameterCheck[2] = GloveControl + AccessoryControl + ShoesControl + BallControl;
        MyParameterCheck[3] = GloveImagination + AccessoryImagination + ShoesImagination + BallImagination;
    }

    public static void EnemyStatusChange(float[] enemyParameter, int[] characterID,int selectBallID, int enemyHearColor)
    {
        // Stores the caller's arrays themselves, which is why ReceiveStatus passes newly allocated
        // ones.
        EnemyParameter = enemyParameter;
        EnemyCharacterID = characterID;
        EnemyBallID = selectBallID;
        EnemyHearColor = enemyHearColor;
    }

    public static void ParameterSet(bool isPlayer1)
    {
        // isPlayer1 decides which slot the local player takes; the other slot always gets the
        // enemy data.
        if (isPlayer1)
        {
            // Player1Parameter now refers to the same array as MyParameterCheck, so a later
            // MyParameterSet shows through it without calling ParameterSet again.
            Player1Parameter = MyParameterCheck;
            Player2Parameter = EnemyParameter;

            Player1CharacterID = MyCharacterID;
            Player2CharacterID = EnemyCharacterID;
            Player1BallID = MyBallID;
            Player2BallID = EnemyBallID;
            Player1HearColor = MyHearColor;
            Player2HearColor = EnemyHearColor;
        }
        else
        {
            Player1Parameter = EnemyParameter;
            Player2Parameter = MyParameterCheck;
            Player1CharacterID = EnemyCharacterID;
            Player2CharacterID = MyCharacterID;
            Player1BallID = EnemyBallID;
            Player2BallID = MyBallID;


            Player1HearColor = EnemyHearColor;
            Player2HearColor = MyHearColor;
        }


    }

    //値を変えた時に、それを代入させる。

    public static void MyBallChangeSet(bool isPlayer1)
    {
        // Updates only the local player's slot and leaves the opponent's slot as it is.
        if (isPlayer1)
        {
            Player1Parameter = MyParameterCheck;
            Player1BallID = MyBallID;
        }
        else
        {
            Player2Parameter = MyParameterCheck;
            Player2BallID = MyBallID;
        }
    }


    public static void EnemyBallChangeSet(bool enemyIsPlayer1,float[] enemyParameter,int enemyBallID)
    {
        // Unlike MyBallChangeSet, this also rewrites EnemyParameter and EnemyBallID below, so a
        // later ParameterSet keeps the new ball instead of restoring the old one.
        if (enemyIsPlayer1)
        {
            Player1Parameter = enemyParameter;
            Player1BallID = enemyBallID;
        }
        else
        {
            Player2Parameter = enemyParameter;
            Player2BallID = enemyBallID;
        }

        EnemyParameter = enemyParameter;
        EnemyBallID = enemyBallID;
    }

    /// <summary>
    /// Order of updates: slot ID, MyBallID, saved ID, the block-side ball, and last the slot stats
    /// through MyBallChangeSet, which copies MyParameterCheck as it currently stands.
    /// </summary>
    public static void BallSelectChenge(bool isPlayer1, int changeID)
    {
        if (isPlayer1)
        {
            Player1BallID = changeID;
        }
        else
        {
            Player2BallID = changeID;
        }

        MyBallID = changeID;

        SaveData.BallID = changeID;

        //Block側もボールの切り替えを行う
        PlayerSetting.BallSet(changeID, SaveData.BallLevelLoad(changeID));

        MyBallChangeSet(isPlayer1);
    }

    public static string SendStatus()
    {
        // Produces "p0,p1,p2,p3_ball_c0,c1,c2,c3,c4,c5_hear", e.g. "15,10,2,15_1_8,1,9,1,9,17_1";
        // ReceiveStatus splits it back on '_' and then ','.
        string returnString = string.Empty;

        for (int i = 0; i < MyParameterCheck.Length; i++)
        {
            // Invariant culture keeps '.' as the decimal mark, so a locale that uses a comma for
            // decimals cannot clash with the ',' separator.
            returnString += MyParameterCheck[i].ToString(CultureInfo.InvariantCulture);
            if (i != MyParameterCheck.Length - 1)
            {
                returnString += ",";
            }
            else
            {
                // The last stat ends with '_' instead of ',' to close the stat section.
                returnString += "_";
            }
        }

        returnString += MyBallID.ToString() + "_";

        for (int i = 0; i < MyCharacterID.Length; i++)
        {
            returnString += MyCharacterID[i].ToString();
            if (i != MyCharacterID.Length - 1)
            {
                returnString += ",";
            }
        }
        returnString += "_";

        returnString += MyHearColor;

        return returnString;
    }

    /// <summary>
    /// (相手から)受け取ったデータを変数に格納し、両プレイヤーのステータスおよび使用キャラをセットする関数
    /// </summary>
    /// <param name="isPlayer1">true なら自分が No1=左の選手、相手が No2=右の選手とする</param>
    /// <param name="receiveStringData">(相手から)受け取ったデータ</param>
    public static void ReceiveStatus(bool isPlayer1, string receiveStringData)
    {
        // Expects the four sections written by SendStatus; with fewer than four, all enemy data
        // stays unchanged.
        string[] splitString = receiveStringData.Split('_');

        if (splitString.Length < 4) return;

        string[] parameter = splitString[0].Split(',');

        float[] player1Parameter = new float[4];

        // Stops at four stats even if more are sent; a missing, empty or unparsable stat stays 0.
        for (int i = 0; i < parameter.Length && i < player1Parameter.Length; i++)
        {
            if (!string.IsNullOrEmpty(parameter[i]))
            {
                float parase = 0;
                if (float.TryParse(parameter[i], NumberStyles.Float, CultureInfo.InvariantCulture, out parase))
                {
                    player1Parameter[i] = parase;
                }
            }
        }

        // The ball ID, and HearColor below, fall back to 0 when the field is empty or not a
        // number.
        int ballID = 0;
        if (!string.IsNullOrEmpty(splitString[1]))
        {
            int bID = 0;
            if (int.TryParse(splitString[1], out bID)) ballID = bID;
        }

        string[] characterID = splitString[2].Split(',');

        // Character IDs past six are dropped, and missing ones stay 0.
        int[] player1CharacterID = new int[6];

        for (int i = 0; i < characterID.Length && i < player1CharacterID.Length; i++)
        {
            if (!string.IsNullOrEmpty(characterID[i]))
            {
                int parase = 0;
                if (int.TryParse(characterID[i], out parase))
                {
                    player1CharacterID[i] = parase;
                }
            }
        }

        int hearColor = 0;
        if (!string.IsNullOrEmpty(splitString[3]))
        {
            int hColor = 0;
            if (int.TryParse(splitString[3], out hColor)) hearColor = hColor;
        }

        EnemyStatusChange(player1Parameter, player1CharacterID,ballID,hearColor);

        // The Enemy fields must be set before ParameterSet copies them into the player slots.
        ParameterSet(isPlayer1);
    }

    public static string SendBallChange()
    {
        // Same stat section as SendStatus followed only by the ball ID, e.g. "15,10,2,15_3".
        string returnString = string.Empty;

        for(int i = 0; i < MyParameterCheck.Length; i++)
        {
            returnString += MyParameterCheck[i].ToString(CultureInfo.InvariantCulture);
            if(i != MyParameterCheck.Length - 1)
            {
                returnString += ",";
            }
            else
            {
                returnString += "_";
            }
        }

        returnString += MyBallID.ToString();

        return returnString;
    }

    /// <summary>
    /// 相手のボール変更データを受け取って反映する
    /// </summary>
    /// <param name="enemyIsPlayer1">相手がプレイヤー1かどうか の真偽値</param>
    /// <param name="receiveStringData">(相手から)受け取ったデータ</param>
    public static void ReceiveBallChange(bool enemyIsPlayer1,string receiveStringData)
    {
        string[] splitString = receiveStringData.Split('_');

        // Needs both the stat and ball sections; otherwise nothing changes.
        if (splitString.Length < 2) return;

        string[] parameter = splitString[0].Split(',');

        float[] enemyParameter = new float[4];

        for (int i = 0; i < parameter.Length && i < enemyParameter.Length; i++)
        {
            if (!string.IsNullOrEmpty(parameter[i]))
            {
                float parase = 0;
                if (float.TryParse(parameter[i], NumberStyles.Float, CultureInfo.InvariantCulture, out parase))
                {
                    enemyParameter[i] = parase;
                }
            }
        }

        int ballID = 0;
        if (!string.IsNullOrEmpty(splitString[1]))
        {
            int bID = 0;
            if (int.TryParse(splitString[1], out bID)) ballID = bID;
        }

        // The flag names the opponent's side, so it is the inverse of the isPlayer1 value the
        // other methods take.
        EnemyBallChangeSet(enemyIsPlayer1,enemyParameter, ballID);
    }

    //キャラの履歴IDを取得
    // 頭 → 右手 → 衣服 → 左手 → 下半身 → 足 → ボール

    public static string HistoryIDGetPlayer()
    {
        // With the default IDs this gives "8_1_9_1_9_17_1": each part ID followed by '_', then the
        // ball ID with no separator after it.
        string historyString = string.Empty;

        for(int i = 0; i < MyCharacterID.Length; i++)
        {
            historyString += MyCharacterID[i] + "_";
        }

        historyString += MyBallID;

        return historyString;
    }

    public static string HistoryIDGetEnemy()
    {
        // Same layout as HistoryIDGetPlayer, built from the enemy's stored IDs.
        string historyString = string.Empty;

        for (int i = 0; i < EnemyCharacterID.Length; i++)
        {
            historyString += EnemyCharacterID[i] + "_";
        }

        historyString += EnemyBallID;

        return historyString;
    }

}
