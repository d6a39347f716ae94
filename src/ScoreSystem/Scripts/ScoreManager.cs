/*
 * Keeps a two-player bowling scoreboard: ScoreCheck stores each throw's pins in per-frame arrays
 * (two slots per frame, three in the last), recomputes frame scores with strike and spare bonuses
 * through ScoreMath, FrameScoreCheck, AddScoreCheck and NormalAddCheck, and redraws cloned UI
 * texts. A slot value of 0 means not yet thrown, so a throw that knocks nothing down must be
 * stored as a negative number, which is drawn as a miss and adds no pins. Inialize must run first,
 * after MaxRound is set. The other methods read the same arrays to build result sheets, score
 * strings, winners, strike streaks and whether a match is already decided.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボウリングのスコアを計算する
/// </summary>
public class ScoreManager : MonoBehaviour
{

    [SerializeField]
    [Header("プレイヤー１スコアテキスト格納場所")]
    private Text throwScorePlayer1Text;

    [SerializeField]
    [Header("プレイヤー１スコアの計算テキスト格納場所")]
    private Text frameScorePlayer1Text;

    [SerializeField]
    [Header("プレイヤー１トータルスコアテキスト格納場所")]
    private Text totalScorePlayer1Text;

    [SerializeField]
    [Header("プレイヤー2スコアテキスト格納場所")]
    private Text throwScorePlayer2Text;

    [SerializeField]
    [Header("プレイヤー2スコアの計算テキスト格納場所")]
    private Text frameScorePlayer2Text;

    [SerializeField]
    [Header("プレイヤー2トータルスコアテキスト格納場所")]
    private Text totalScorePlayer2Text;

    /// <summary>
    /// Horizontal gap between throw texts; ThrowScoreInsAction gives each frame a width of this
    /// plus throwFrameScoreInterval, puts the second throw one gap after the first, and puts the
    /// last frame's third throw two gaps after it.
    /// </summary>
    [SerializeField]
    [Header("投球スコアテキスト感覚")]
    private float throwScoreInterval;

    [SerializeField]
    [Header("投球記号あり時、スコアテキスト感覚")]
    private float throwFrameScoreInterval;

    /// <summary>
    /// Horizontal step between frame total texts; FrameScoreInsAction places frame n at n times
    /// this, plus 10 for the last frame on the live board.
    /// </summary>
    [SerializeField]
    [Header("フレームスコアテキスト感覚")]
    private float frameScoreInterval;

    [SerializeField]
    [Header("結果プレイヤー１スコアテキスト格納場所")]
    private Text resultThrowScorePlayer1Text;

    [SerializeField]
    [Header("結果プレイヤー１スコアの計算テキスト格納場所")]
    private Text resultFrameScorePlayer1Text;

    [SerializeField]
    [Header("結果プレイヤー２スコアテキスト格納場所")]
    private Text resultThrowScorePlayer2Text;

    [SerializeField]
    [Header("結果プレイヤー２スコアの計算テキスト格納場所")]
    private Text resultFrameScorePlayer2Text;

    /// <summary>
    /// Same roles as the live-board gaps above, used only by ResultTextIns, where the last frame's
    /// total is shifted by 14 instead of 10.
    /// </summary>
    [SerializeField]
    [Header("結果投球スコアテキスト感覚")]
    private float resultThrowScoreInterval;

    [SerializeField]
    [Header("結果投球記号あり時、スコアテキスト感覚")]
    private float resultThrowFrameInterval;

    [SerializeField]
    [Header("結果フレームスコアテキスト感覚")]
    private float resultFrameScoreInterval;

    /// <summary>
    /// Consecutive strike counts for each player, kept between calls by ScoreStatusCheck and set
    /// back to 0 by StrikeCountReset.
    /// </summary>
    private int strikeCount1 = 0;
    private int strikeCount2 = 0;

    [SerializeField]
    [Header("スコア表示フレーム")]
    private GameObject scoreFrame;

    /// <summary>最大ラウンド数</summary>
    private int maxRound = 5;
    /// <summary>
    /// Number of frames; set it before Inialize, which uses it to size the score arrays and the
    /// number of cloned texts, and the final frame is index MaxRound - 1 with a three-slot array.
    /// </summary>
    public int MaxRound {
        get{
            return maxRound;
        }
        set{
            maxRound = value;
        }
    }

    /// <summary>プレイヤー１用スコア配列</summary>
    private List<int[]> player1Scores = new List<int[]>();

    /// <summary>プレイヤー2用スコア配列</summary>
    private List<int[]> player2Scores = new List<int[]>();

    /// <summary>プレイヤー1用のフレームスコア</summary>
    [SerializeField]
    private List<int> player1FrameScore = new List<int>();

    /// <summary>プレイヤー2用のフレームスコア</summary>
    [SerializeField]
    private List<int> player2FrameScore = new List<int>();

    /// <summary>スコア0投目、１投目 初期化用配列</summary>
    private int[] scoreDefault = new int[2];

    /// <summary>スコア0投目、１投目、２投目 初期化用配列</summary>
    private int[] endScoreDefault = new int[3];

    /// <summary>それぞれのテキスト格納リスト</summary>
    private List<Text> throwScorePlayer1List = new List<Text>();
    /// <summary>
    /// Filled by ScoreTextIns in frame-then-throw order: the throw lists hold two texts per frame
    /// and three for the last, so a flat index over the score arrays lines up with them; the frame
    /// lists hold one text per frame.
    /// </summary>
    private List<Text> frameScorePlayer1List = new List<Text>();
    private List<Text> throwScorePlayer2List = new List<Text>();
    private List<Text> frameScorePlayer2List = new List<Text>();

    /// <summary>生成されたスコアテキストの縮尺</summary>
    [SerializeField]
    [Header("スコアテキスト縮尺")]
    private float scoresTextScale = 0.8f;

    /// <summary>生成されたリザルトスコアテキストの縮尺</summary>
    [SerializeField]
    [Header("リザルトスコアText縮尺")]
    private float resultScoresTextScale = 0.8f;

    private float scoreFramePosLimitX = -380f;
    private float scoreFrameWaitTime = 2f;

    public void ScoreFrameActiveSet(bool isOpen)
    {
    }
    private bool scoreFrameIsOpen;

    /// <summary>
    /// スロットの初期化を行う
    /// </summary>
    public void Inialize()
    {
        // スコア用配列を初期化
        for (int i = 0; i < MaxRound; i++)
        {
            // Every frame starts at 0; ScoreCheck later replaces these lists with new ones holding
            // only frames up to the one just thrown.
            player1FrameScore.Add(0); // それぞれのフレームスコアを格納する配列を
            player2FrameScore.Add(0); // ラウンド数の数だけ確保し、スコアを表示

            // 各ラウンド、投球した数だけスコアを格納する配列を確保
            if (i == MaxRound - 1)
            {
                // 最終フレームの時は足りない球数分格納できる配列を一つだけ確保する
                player1Scores.Add(new int[3]);
                // The last frame gets a third slot for the bonus throw after a strike or spare;
                // FrameScoreCheck and NormalAddCheck find that frame by comparing its index with
                // scores.Count - 1.
                player2Scores.Add(new int[3]);
            }
            else
            {
                // 最終フレーム以外は、0,1投目という配列を一つ確保する
                player1Scores.Add(new int[2]);
                player2Scores.Add(new int[2]);
            }
        }

        // スコアテキストを生成する
        ScoreTextIns();

        // すでに、テキストが格納されているかもしれないので
        // それぞれの格納先は空にしておく
        for (int i = 0; i < throwScorePlayer1List.Count; i++)
        {
            // Clones copy their template's text, so every slot is blanked to start the board
            // empty.
            throwScorePlayer1List[i].text = string.Empty;
        }
        for (int i = 0; i < frameScorePlayer1List.Count; i++)
        {
            frameScorePlayer1List[i].text = string.Empty;
        }

        for (int i = 0; i < throwScorePlayer2List.Count; i++)
        {
            throwScorePlayer2List[i].text = string.Empty;
        }
        for (int i = 0; i < frameScorePlayer2List.Count; i++)
        {
            frameScorePlayer2List[i].text = string.Empty;
        }

        // Totals start at "0" because ScoreCheckAction writes the running total here only after a
        // throw is recorded.
        totalScorePlayer1Text.text = "0";
        totalScorePlayer2Text.text = "0";
    }

    /// <summary>
    /// スロットのテキストを生成するメソッド
    /// </summary>
    private void ScoreTextIns()
    {
        throwScorePlayer1Text.gameObject.SetActive(true);
        throwScorePlayer2Text.gameObject.SetActive(true);
        frameScorePlayer1Text.gameObject.SetActive(true);
        frameScorePlayer2Text.gameObject.SetActive(true);
        // それぞれのフレームに基づいてスコアを表示する場所を作りたい
        // ので、最大ラウンド数分繰り返して作る
        for (int frameCount = 0; frameCount < MaxRound; frameCount++)
        {
            // 1フレーム目かどうか
            bool frameFirst = false;
            if (frameCount == 0)
            {
                frameFirst = true;
            }

            // 最終ラウンドかどうかをフラグに
            bool lastThrow = false;
            if (frameCount == MaxRound - 1)
            {
                lastThrow = true;
            }

            // Two throw slots per frame and three in the last, matching the arrays sized in
            // Inialize; with MaxRound 5 each throw list ends up with 11 texts.
            int frameMax = 2;
            if (lastThrow)
            {
                frameMax = 3;
            }

            // Templates are switched off before cloning, and a clone of an inactive object starts
            // inactive, so every slot stays hidden until ScoreCheckAction activates it on its
            // first non-empty text.
            throwScorePlayer1Text.gameObject.SetActive(false);
            throwScorePlayer2Text.gameObject.SetActive(false);
            frameScorePlayer1Text.gameObject.SetActive(false);
            frameScorePlayer2Text.gameObject.SetActive(false);
            // １球目、２球目まで生成
            for (int i = 0; i < frameMax; i++)
            {
                // 1フレーム目かどうか
                bool checkFirstThrow = false;
                // Only the very first throw of the game sits exactly on the template's position;
                // every other position is an offset from it.
                if (frameFirst && i == 0)
                {
                    checkFirstThrow = true;
                }

                // 一投目かどうか
                bool firstThrow = false;
                if (i == 0)
                {
                    firstThrow = true;
                }
                // Index 2 exists only in the last frame, where it receives the extra gap.
                bool lastThrowCount = (i == 2) ? true : false;

                throwScorePlayer1List.Add(
                    ThrowScoreInsAction(throwScorePlayer1Text, frameCount,
                     checkFirstThrow, firstThrow, lastThrowCount,
                     throwScoreInterval, throwFrameScoreInterval,
                     new Vector3(scoresTextScale, scoresTextScale, scoresTextScale))
                );

                throwScorePlayer2List.Add(
                    ThrowScoreInsAction(throwScorePlayer2Text, frameCount,
                     checkFirstThrow, firstThrow, lastThrowCount,
                     throwScoreInterval, throwFrameScoreInterval,
                     new Vector3(scoresTextScale, scoresTextScale, scoresTextScale))
                );
            }
            // フレーム内のスコアを生成
            frameScorePlayer1List.Add(
                FrameScoreInsAction(frameScorePlayer1Text, frameCount, frameFirst, lastThrow,
                frameScoreInterval, 10f, new Vector3(scoresTextScale, scoresTextScale, scoresTextScale))
            );
            frameScorePlayer2List.Add(
                FrameScoreInsAction(frameScorePlayer2Text, frameCount, frameFirst, lastThrow,
                frameScoreInterval, 10f, new Vector3(scoresTextScale, scoresTextScale, scoresTextScale))
            );
        }
    }

    /// <summary>
    /// リザルトのスロット表示の生成（プレイヤー１、２用）
    /// </summary>
    public void ResultTextIns()
    {
        // それぞれのフレームに基づいてスコアを表示する場所を作りたい
        // ので、最大ラウンド数分繰り返して作る
        resultThrowScorePlayer1Text.gameObject.SetActive(true);
        // Result templates stay active while cloning, so these clones start visible; the templates
        // themselves are switched off again at the end.
        resultThrowScorePlayer2Text.gameObject.SetActive(true);
        resultFrameScorePlayer1Text.gameObject.SetActive(true);
        resultFrameScorePlayer2Text.gameObject.SetActive(true);
        // プレイヤー１
        int frameCount = 0;
        // Walks every stored slot in frame order; frameCount advances only after a frame's last
        // slot, so it always equals the frame index i used for positioning.
        for (int i = 0; i < player1Scores.Count; i++)
        {
            for (int c = 0; c < player1Scores[i].Length; c++)
            {
                //1フレーム目かどうか
                bool checkFirstThrow = false;
                if (i == 0 && c == 0)
                {
                    checkFirstThrow = true;
                }
                Text newResultThrowText = ThrowScoreInsAction(resultThrowScorePlayer1Text, frameCount,
                checkFirstThrow, c == 0, c == 2, resultThrowScoreInterval, resultThrowFrameInterval,
                new Vector3(resultScoresTextScale, resultScoresTextScale, resultScoresTextScale));

                // スコア配列を格納する変数と記号追加の処理に使う
                int score = Mathf.Clamp(player1Scores[i][c], -1, 10);
                // The clamp turns any negative miss into -1 before the mark is chosen, and
                // unthrown zeros draw nothing.
                newResultThrowText.text = ThrowScoreCheck(player1Scores, i, c, score);

                // それぞれのスコアの開始位置の計算のために
                // カウントを追加
                if (c == player1Scores[i].Length - 1)
                {
                    frameCount += 1;
                }
            }
        }

        // プレイヤー２
        frameCount = 0;
        for (int i = 0; i < player2Scores.Count; i++)
        {
            for (int c = 0; c < player2Scores[i].Length; c++)
            {
                //1フレーム目かどうか
                bool checkFirstThrow = false;
                if (i == 0 && c == 0)
                {
                    checkFirstThrow = true;
                }
                Text newResultThrowText = ThrowScoreInsAction(resultThrowScorePlayer2Text,
                 frameCount, checkFirstThrow, c == 0, c == 2, resultThrowScoreInterval,
                 resultThrowFrameInterval, new Vector3(resultScoresTextScale, resultScoresTextScale, resultScoresTextScale)
                );

                // スコア配列を格納する変数と記号追加の処理に使う
                int score = Mathf.Clamp(player2Scores[i][c], -1, 10);
                newResultThrowText.text = ThrowScoreCheck(player2Scores, i, c, score);

                // それぞれのスコアの開始位置の計算のために
                // カウントを追加
                if (c == player2Scores[i].Length - 1)
                {
                    frameCount += 1;
                }
            }
        }

        // フレームスコアのテキスト生成
        for (int i = 0; i < player1FrameScore.Count; i++)
        {
            // Each result total is the running sum of frame scores up to i, so frames scoring 20,
            // 9, 15, 7 show 51 on the fourth; pending frames add 0. Only entries in the list are
            // drawn, which after ScoreCheck means frames up to the last one scored.
            Text newResultFrameText = FrameScoreInsAction(resultFrameScorePlayer1Text, i, (i == 0), (i == MaxRound - 1), resultFrameScoreInterval, 14,
            new Vector3(resultScoresTextScale, resultScoresTextScale, resultScoresTextScale));

            int totalScore = 0;
            for (var c = 0; c <= i; c++)
            {
                totalScore += player1FrameScore[c];
            }

            newResultFrameText.text = totalScore.ToString();
        }

        for (int i = 0; i < player2FrameScore.Count; i++)
        {
            Text newResultFrameText = FrameScoreInsAction(resultFrameScorePlayer2Text, i, (i == 0), (i == MaxRound - 1), resultFrameScoreInterval, 14,
            new Vector3(resultScoresTextScale, resultScoresTextScale, resultScoresTextScale));

            int totalScore = 0;
            for (var c = 0; c <= i; c++)
            {
                totalScore += player2FrameScore[c];
            }

            newResultFrameText.text = totalScore.ToString();
        }

        // Hides the templates so only the clones remain on the result sheet.
        resultThrowScorePlayer1Text.gameObject.SetActive(false);
        resultThrowScorePlayer2Text.gameObject.SetActive(false);
        resultFrameScorePlayer1Text.gameObject.SetActive(false);
        resultFrameScorePlayer2Text.gameObject.SetActive(false);
    }

    /// <summary>
    /// 投球のスコア表示より前にスコアを判定して表示する記号を決めるメソッド
    /// </summary>
    /// <param name="throwScore">スコアの配列</param>
    /// <param name="frameNumber">フレーム番号</param>
    /// <param name="throwNumber">投球番号</param>
    /// <param name="point">倒した本数</param>
    /// <returns>表示する記号を格納した文字列を返す</returns>
    private string ThrowScoreCheck(List<int[]> throwScore, int frameNumber, int throwNumber, int point)
    {
        // Returns the mark for one throw: ";" for a strike, "<" for a spare, the pin count for 1
        // to 9, ":" or "=" for a miss on the first or a later throw, and empty for 0, which means
        // not yet thrown.
        string output = string.Empty;

        // まず10本倒されているかを確かめる
        if (point == 10)
        {
            // ストライクの場合はストライク記号を、それ以外はスペア記号
            if (throwNumber == 0 || throwNumber == 2 || (throwNumber == 1 && throwScore[frameNumber][0] == 10))
            {
                // Ten pins is a strike on the first throw, on the third throw, or on a second
                // throw after a first-throw strike, which only the last frame allows; ten on any
                // other second throw follows a miss and counts as a spare.
                output = ";";
            }
            else
            {
                output = "<";
            }
            return output;
        }

        // １投目を行ったときにスペアなのか
        if (point > 0 && throwNumber == 1 && throwScore[frameNumber][0] + throwScore[frameNumber][1] == 10)
        {
            // Example: 3 then 7 makes 3 + 7 = 10 on the second throw, so the 7 is drawn as a spare
            // mark.
            output = "<";
            return output;
        }

        // 倒した本数が１本以上あるならスコアを返す
        if (point > 0)
        {
            output = point.ToString();
            return output;
        }

        if (point < 0)
        {
            // A stored negative value is a miss.
            if (throwNumber == 0)
            {
                output = ":";
            }
            else
            {
                output = "=";
            }
            return output;
        }

        // Zero is an unthrown slot and draws nothing.
        return string.Empty;
    }

    /// <summary>
    /// 投球ごとのスコアを出す生成テキスト処理
    /// </summary>
    /// <param name="originalText">生成するテキスト</param>
    /// <param name="frameCount">フレーム数</param>
    /// <param name="frameFirst">1フレーム目の一投目かどうか</param>
    /// <param name="firstThrow">一投目かどうか</param>
    /// <param name="lastThrow">最後の投球かどうか</param>
    /// <param name="throwInterval">投球ごとの間隔</param>
    /// <param name="frameInterval">記号ありの時の間隔</param>
    /// <param name="scale">テキストのサイズ</param>
    /// <returns>生成したテキストを返す</returns>
    private Text ThrowScoreInsAction(Text originalText, int frameCount, bool frameFirst, bool firstThrow, bool lastThrow,
     float throwInterval, float frameInterval, Vector3 scale)
    {
        // The clone is parented beside the template so its local position is measured in the same
        // space, and it inherits the template's active state.
        Text newText = Instantiate(originalText);
        newText.transform.SetParent(originalText.transform.parent);

        // 生成するスコアの縮尺を変更
        newText.transform.localScale = scale;

        // Each frame takes throwInterval + frameInterval of width. Example with 20 and 30: frame
        // 2's first throw sits 100 right of the template, its second at 120, and in last frame 4
        // the third throw sits at 4 × 50 + 40 = 240.
        if (frameFirst)
        {
            // 一投目の時は、初期座標に設定
            newText.transform.localPosition = originalText.transform.localPosition;
        }
        else if (firstThrow)
        {
            // 特定のフレーム一投目の時は　投球ごとの間隔のみ（フレーム内の投球で記号は不変）で位置を決める
            newText.transform.localPosition = new Vector3(
                originalText.transform.localPosition.x + (frameCount * (throwInterval + frameInterval)),
                originalText.transform.localPosition.y,
                originalText.transform.localPosition.z
            );
            //(float) 間隔 掛ける で、初期位置から移動Xの距離場所に生成する
        }
        else
        {
            float interval = throwInterval;

            // The third throw sits one extra gap beyond where a second throw would be.
            if (lastThrow) // 最後の投球の場合、投球ごとの間隔を足す
            {
                interval += throwInterval;
            }

            // そうでないならば、記号ありの間隔で位置を決める（記号ありは常時）
            newText.transform.localPosition = new Vector3(
                originalText.transform.localPosition.x + ((frameCount * (throwInterval + frameInterval)) + interval),
                originalText.transform.localPosition.y,
                originalText.transform.localPosition.z
            );
            //(float) 間隔 掛ける で、初期位置から移動Xの距離場所に生成する
        }

        return newText;
    }

    /// <summary>
    /// フレームのスコアを出す生成テキスト処理
    /// </summary>
    /// <param name="originalText">生成するテキスト</param>
    /// <param name="frameCount">フレームの数</param>
    /// <param name="frameFirst">1フレーム目かどうか</param>
    /// <param name="lastThrow">最後の投球かどうか</param>
    /// <param name="frameInterval">フレームごとのスコア間隔</param>
    /// <param name="addInterval">投球記号がある場合の間隔の調整</param>
    /// <param name="scale">スコア文字の縮尺</param>
    /// <returns> 生成されたテキスト </returns>
    private Text FrameScoreInsAction(Text originalText, int frameCount, bool frameFirst, bool lastThrow, float frameInterval, float addInterval, Vector3 scale)
    {
        // Clones, parents and scales the template the same way as the throw texts.
        Text newText = Instantiate(originalText);
        newText.transform.SetParent(originalText.transform.parent);

        // 生成するスコアの縮尺を変更
        newText.transform.localScale = scale;

        // Frame n sits n × frameInterval right of the template, and the last frame adds
        // addInterval (10 live, 14 on the result sheet); with frameInterval 50 and MaxRound 5,
        // frame 4 lands at 210.
        if (frameFirst)
        {
            // 一投目の時は、初期座標に生成
            newText.transform.localPosition = originalText.transform.localPosition;
        }
        else
        {
            // １投目以外の時は、フレームの間隔と、最終フレームなら記号分ずらして生成する
            float drawInterval = 0f;
            if (lastThrow)
            {
                drawInterval += addInterval;
            }

            newText.transform.localPosition = new Vector3(
                originalText.transform.localPosition.x + (frameCount * frameInterval) + drawInterval,
                originalText.transform.localPosition.y,
                originalText.transform.localPosition.z
            );
        }

        return newText;
    }

    /// <summary>
    /// フレームのスコアチェックとスコアの計算をまとめたメソッド
    /// </summary>
    /// <param name="frameIsPlayer1">プレイヤーが１かどうか</param>
    /// <param name="frameCount">フレーム数</param>
    /// <param name="throwNumber">投球番号</param>
    /// <param name="pinCount">ここで倒したピンの本数</param>
    public void ScoreCheck(bool frameIsPlayer1, int frameCount, int throwNumber, int pinCount)
    {
        // Stores the pins, rebuilds the whole frame-score list, then redraws; frameCount and
        // throwNumber must point at an existing slot, so throwNumber 2 is valid only in the last
        // frame. The rebuilt list has frameCount + 1 entries and replaces the previous one.
        if (frameIsPlayer1)
        {
            // Player１用
            player1Scores[frameCount][throwNumber] = pinCount;
            player1FrameScore = ScoreMath(player1Scores, frameCount);
            ScoreCheckAction(player1Scores, player1FrameScore, frameCount, frameIsPlayer1);
        }
        else
        {
            // Player2用
            player2Scores[frameCount][throwNumber] = pinCount;
            player2FrameScore = ScoreMath(player2Scores, frameCount);
            ScoreCheckAction(player2Scores, player2FrameScore, frameCount, frameIsPlayer1);
        }
    }

    /// <summary>
    /// スコアチェックのテキスト表示部分
    /// </summary>
    /// <param name="scores">スコア配列</param>
    /// <param name="frameScore">フレームスコアの値</param>
    /// <param name="frameCount">フレーム数</param>
    /// <param name="frameIsPlayer1">どのプレイヤーかどうか</param>
    private void ScoreCheckAction(List<int[]> scores, List<int> frameScore, int frameCount, bool frameIsPlayer1)
    {
        // showScoreNumber is a flat slot index into the text lists, valid because those lists were
        // built in the same frame-and-throw order as the score arrays.
        int showScoreNumber = 0;
        int allScore = 0;

        List<Text> scorePlayerList = throwScorePlayer1List;
        List<Text> frameScorePlayerList = frameScorePlayer1List;
        Text totalScorePlayerText = totalScorePlayer1Text;

        // Only player 2's throw texts, frame texts and total are blanked before redrawing; player
        // 1's texts are overwritten in place.
        if (frameIsPlayer1 == false)
        {
            scorePlayerList = throwScorePlayer2List;
            //  一旦テキストを表示しない
            for (int i = 0; i < scorePlayerList.Count; i++)
            {
                scorePlayerList[i].text = string.Empty;
            }
            frameScorePlayerList = frameScorePlayer2List;
            //  一旦テキストを表示しない
            for (int i = 0; i < frameScorePlayerList.Count; i++)
            {
                frameScorePlayerList[i].text = string.Empty;
            }
            totalScorePlayerText = totalScorePlayer2Text;
            totalScorePlayerText.text = "0";
        }

        for (int i = 0; i < scores.Count; i++)
        {
            if (i <= frameCount)
            {
                //  今まで投球したフレーム分を計算する
                for (int c = 0; c < scores[i].Length; c++)
                {
                    string positionText = string.Empty;
                    // Only non-zero slots get a mark, so unthrown throws keep empty text and their
                    // objects stay hidden.
                    if (scores[i][c] != 0)
                    {
                        positionText = ThrowScoreCheck(scores, i, c, scores[i][c]);
                    }
                    // The bound check stops the index from running past the cloned texts.
                    if (showScoreNumber < scorePlayerList.Count)
                    {
                        if (positionText != string.Empty && !scorePlayerList[showScoreNumber].gameObject.activeSelf)
                        {
                            scorePlayerList[showScoreNumber].gameObject.SetActive(true);
                        }

                        scorePlayerList[showScoreNumber].text = positionText;
                    }
                    showScoreNumber++;
                }
            }
        }

        string frameScoreText = string.Empty;
        showScoreNumber = 0;
        for (int i = 0; i < frameScore.Count; i++)
        {
            if (i <= frameCount)
            {
                // A frame score of 0 means either bonus throws are still pending or the frame was
                // two misses; only the second case is final and shows the unchanged running total.
                if (frameScore[i] == 0)
                {
                    //  フレームスコアが0の場合、スコア配列がどちらもマイナスならば表示する
                    //  それ以外は計算に入れず、スコアの計算もしない
                    if (scores[i][0] < 0 && scores[i][1] < 0)
                    {
                        frameScoreText = allScore.ToString();
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    //  フレームスコアが空ではない場合で、スコア配列が0ではない場合のみ
                    if (scores[i][0] != 10 && scores[i][1] == 0)
                    {
                        // A non-strike frame whose second throw is not made yet is still open, so
                        // its partial pins are left out of the running total.
                        continue;
                    }
                    else
                    {
                        //  今まで投球したフレーム分を計算する
                        allScore += frameScore[i];
                        // Example: frames scoring 17, 7 and 9 show running totals 17, 24 and 33 in
                        // the first three frame texts.
                        frameScoreText = allScore.ToString();
                    }
                }

                if (showScoreNumber < frameScorePlayerList.Count)
                {
                    if (frameScoreText != string.Empty && !frameScorePlayerList[showScoreNumber].gameObject.activeSelf)
                    {
                        frameScorePlayerList[showScoreNumber].gameObject.SetActive(true);
                    }

                    frameScorePlayerList[showScoreNumber].text = frameScoreText;
                }
                showScoreNumber++;
            }
        }

        // The total shows the last running total drawn, or "0" if none has been drawn yet.
        if (string.IsNullOrEmpty(frameScoreText))
        {
            frameScoreText = "0";
        }

        totalScorePlayerText.text = frameScoreText;
    }

    /// <summary>
    /// フレームスコアのリストを返すメソッド
    /// </summary>
    /// <param name="scores">スコア配列</param>
    /// <param name="frameCount">フレーム数</param>
    /// <returns>フレームスコアのリストを返す</returns>
    private List<int> ScoreMath(List<int[]> scores, int frameCount)
    {
        // Scores only frames 0 through frameCount, so the list holds frameCount + 1 entries and
        // later frames are left out.
        List<int> scoreOutputList = new List<int>();

        // スコア配列の個数分計算
        for (int i = 0; i < scores.Count; i++)
        {
            if (i <= frameCount)
            {
                scoreOutputList.Add(FrameScoreCheck(scores, i));
            }
        }

        return scoreOutputList;
    }

    /// <summary>
    /// フレームスコアを求めて返すメソッド
    /// </summary>
    /// <param name="scores">スコア配列</param>
    /// <param name="checkFrame">チェックをするフレーム</param>
    /// <returns>フレームスコアとして加算するスコア（int)</returns>
    private int FrameScoreCheck(List<int[]> scores, int checkFrame)
    {
        // Strike and spare bonuses apply to every frame except the last, whose bonus throw sits in
        // its own third slot and is summed by NormalAddCheck.
        int output = 0;
        // 一投目がストライクかどうか
        if (scores[checkFrame][0] == 10 && checkFrame != scores.Count - 1)
        {
            // 2回分は加算する
            output += AddScoreCheck(scores, checkFrame, 2);
        }
        else
        {
            // The second-slot test catches a miss followed by ten pins: -1 + 10 is 9, so the sum
            // test alone would not see that spare.
            if ((scores[checkFrame][0] + scores[checkFrame][1] == 10 || scores[checkFrame][1] == 10)
            && checkFrame != scores.Count - 1)
            {
                // スペアの場合、1回分加算する
                output += AddScoreCheck(scores, checkFrame, 1);
            }
            else
            {
                // 普通にフレームのピンの数を加算する
                output += NormalAddCheck(scores, checkFrame);
            }
        }

        return output;
    }

    /// <summary>
    /// ストライクかスペアの時のスコア加算処理
    /// </summary>
    /// <param name="scores">スコア配列</param>
    /// <param name="checkFrame">チェックをするフレーム</param>
    /// <param name="addCountMax">足す回数</param>
    /// <returns></returns>
    private int AddScoreCheck(List<int[]> scores, int checkFrame, int addCountMax)
    {
        // Collects the next addCountMax thrown values after checkFrame, crossing frames as needed,
        // including the last frame's third slot; zeros are skipped as unthrown, and a negative
        // miss uses up one bonus throw but adds nothing.
        int outPut = 0;
        // 追加スコアを取った回数を記録
        int getCount = 0;

        // チェックしているフレームの次のフレームから
        for (int i = checkFrame + 1; i < scores.Count; i++)
        {
            // その次のフレーム位置に投球して記録したピンの本数を加算する
            for (int c = 0; c < scores[i].Length; c++)
            {
                // 0 はまだ投球していない位置なので数えない
                if (scores[i][c] != 0 && getCount < addCountMax)
                {
                    getCount++;
                    //  マイナス（ガター）以外は加算する
                    if (scores[i][c] > 0)
                    {
                        outPut += scores[i][c];
                    }
                }
            }

            // Stops scanning once enough bonus throws have been found.
            if (getCount >= addCountMax)
            {
                //  getCountがaddCountMax以上となったら終わる
                break;
            }
        }

        //  追加スコアを取った回数がaddCountMax未満は、本来決められた数より少ないので
        if (getCount < addCountMax)
        {
            //  outPutを0にしておく
            outPut = 0;
        }
        else
        {
            //  フレームの10本分を加算する
            outPut += 10;
        }

        // Returns 0 while bonus throws are missing, which marks the frame as pending, otherwise 10
        // plus the bonus pins. Examples: strike then 3, 4 gives 17; three strikes in a row give 30
        // for the first; strike then a miss and 5 gives 15; strike, strike and nothing after gives
        // 0.
        return outPut;
    }

    /// <summary>
    /// 普通の投球する時のスコア加算処理
    /// </summary>
    /// <param name="scores">スコア配列</param>
    /// <param name="checkFrame">チェックをするフレーム</param>
    /// <returns></returns>
    private int NormalAddCheck(List<int[]> scores, int checkFrame)
    {
        // 最終フレームでスペアかストライクを取り、3投目をまだ投げていない場合0を返す
        if (checkFrame == scores.Count - 1 && scores[checkFrame][0] + scores[checkFrame][1] >= 10
        && scores[checkFrame][2] == 0)
        {
            // A last frame with a strike or spare in its first two throws stays 0 until its third
            // throw; slot 2 is read only when the first test holds, so only on the three-slot last
            // frame.
            return 0;
        }

        int output = 0;
        // Sums positive slots only, so misses add 0: last frame 10, 10, 10 totals 30, an open
        // frame 4, -1 totals 4.
        for (int i = 0; i < scores[checkFrame].Length; i++)
        {
            if (scores[checkFrame][i] > 0)
            {
                output += scores[checkFrame][i];
            }
        }
        return output;
    }

    /// <summary>
    /// ストライクが何回連続で出ているかカウントするメソッド
    /// </summary>
    /// <param name="frameIsPlayer1">プレイヤー判定</param>
    /// <param name="frame">投球したフレーム</param>
    /// <param name="throwNumber">投球したフレーム回数</param>
    /// <returns></returns>
    public int ScoreStatusCheck(bool frameIsPlayer1, int frame, int throwNumber)
    {
        // Reads the throw already stored, so it must be called after ScoreCheck has recorded that
        // throw.
        int output = 0;

        List<int[]> scores = player1Scores;
        int strikeCount = strikeCount1;
        if (!frameIsPlayer1)
        {
            scores = player2Scores;
            strikeCount = strikeCount2;
        }

        string scoreStatus = ThrowScoreCheck(scores, frame, throwNumber, scores[frame][throwNumber]);
        // A strike mark adds one to the streak and a spare mark clears it; numbers, misses and
        // empty slots leave it unchanged, so StrikeCountReset is how a caller ends the streak on
        // an open frame.
        if (scoreStatus == ";")
        {
            strikeCount++;
        }
        else if (scoreStatus == "<")
        {
            strikeCount = 0;
        }

        output = strikeCount;

        if (frameIsPlayer1)
        {
            strikeCount1 = strikeCount;
        }
        else
        {
            strikeCount2 = strikeCount;
        }

        return output;
    }

    /// <summary>
    /// ストライクが狙ったフレーム連続して出なかったとき
    /// 0に戻すメソッド
    /// </summary>
    /// <param name="frameIsPlayer1">プレイヤー判定</param>
    public void StrikeCountReset(bool frameIsPlayer1)
    {
        if (frameIsPlayer1)
        {
            strikeCount1 = 0;
        }
        else
        {
            strikeCount2 = 0;
        }
    }

    /// <summary>
    /// スコアの詳細を求める
    /// </summary>
    /// <returns> # + "_" + # によるスコアの詳細情報 </returns>
    public string GetScoreDetail(bool isPlayer1)
    {
        // Pairs each of this player's frame scores with the opponent's at the same index as
        // "mine_theirs" joined by commas, using 0 where the opponent's list is shorter; mine 17, 7
        // and theirs 9 give "17_9,7_0".
        var myScores = new List<int>();
        var enemyScores = new List<int>();
        if (isPlayer1)
        {
            myScores = player1FrameScore;
            enemyScores = player2FrameScore;
        }
        else
        {
            myScores = player2FrameScore;
            enemyScores = player1FrameScore;
        }
        var detailScores = string.Empty;

        for (var i = 0; i < myScores.Count; i++)
        {
            // _ でつなぐ
            detailScores += myScores[i] + "_" + (i < enemyScores.Count ? enemyScores[i] : 0);
            // 間に , をつかう
            if (i != myScores.Count - 1)
            {
                detailScores += ",";
            }
        }
        return detailScores;
    }

    /// <summary>
    /// 全部のスコアをまとめて計算したものを求める
    /// </summary>
    /// <returns> ゲーム(試合)を終了した時点での自分のスコア </returns>
    public int AllScorePlayer1()
    {
        // Sum of frame scores; pending strike or spare frames still count as 0.
        int resutlScore = 0;
        for (var i = 0; i < player1FrameScore.Count; i++)
        {
            resutlScore += player1FrameScore[i];
        }
        return resutlScore;
    }
    /// <summary>
    /// 全部のスコアをまとめて計算したものを求める
    /// </summary>
    /// <returns> ゲーム(試合)を終了した時点での自分のスコア </returns>
    public int AllScorePlayer2()
    {
        // Same sum for player 2.
        int resutlScore = 0;
        for (var i = 0; i < player2FrameScore.Count; i++)
        {
            resutlScore += player2FrameScore[i];
        }
        return resutlScore;
    }

    /// <summary>
    /// スコアを全て求め、送る
    /// </summary>
    /// <returns> プレイヤー1 と プレイヤー2 のスコアにした文字列  </returns>
    public string SendFrameScores()
    {
        // Same format as GetScoreDetail, always with player 1's score first in each pair.
        var detailScores = string.Empty;

        for (var i = 0; i < player1FrameScore.Count; i++)
        {
            // _ でつなぐ
            detailScores += player1FrameScore[i] + "_" + (i < player2FrameScore.Count ? player2FrameScore[i] : 0);
            // 間に , をつかう
            if (i < player1FrameScore.Count - 1)
            {
                detailScores += ",";
            }
        }
        return detailScores;
    }

    /// <summary>
    /// 勝者を求めて戻す
    /// </summary>
    /// <returns> 0を戻すと player1 、1を戻すと player2 、それ以外は引分け </returns>
    public int WinPlayerCheck()
    {
        // プレイヤー１の得点のほうが 大きいとき player1 勝者
        if (AllScorePlayer1() > AllScorePlayer2())
        {
            // Return codes: 0 means player 1 leads, 1 means player 2 leads, 2 means the totals are
            // equal.
            return 0;
        }
        // プレイヤー２の得点のほうが 大きいとき player2 勝者
        else if (AllScorePlayer1() < AllScorePlayer2())
        {
            return 1;
        }
        // 同点なので引分け
        return 2;
    }

    /// <summary>
    /// プレイヤーの得点状況を見て
    /// とれる可能性のスコアを計算するメソッド
    /// </summary>
    /// <returns> 逆転できる点数を得られた場合、正の数を返す </returns>
    public int ScoreDifferenceDecision(bool isPlayer1, int nowTurn, bool secondThrow)
    {
        // Returns the leader's pin count from WinScoreGetCheck as a positive number, the trailing
        // player's count from LosScoreGetCheck negated, and 0 when the totals are equal.
        int scoreDifference = 0;

        int allScorePlayer1 = AllScorePlayer1();
        int allScorePlayer2 = AllScorePlayer2();
        if (isPlayer1)
        {
            if (allScorePlayer1 > allScorePlayer2)
            {
                scoreDifference = WinScoreGetCheck(isPlayer1, allScorePlayer1, allScorePlayer2, nowTurn, secondThrow);
            }
            else if (allScorePlayer1 < allScorePlayer2)
            {
                scoreDifference = -LosScoreGetCheck(isPlayer1, allScorePlayer1, allScorePlayer2, nowTurn, secondThrow);
            }
        }
        else
        {
            if (allScorePlayer2 > allScorePlayer1)
            {
                scoreDifference = WinScoreGetCheck(isPlayer1, allScorePlayer2, allScorePlayer1, nowTurn, secondThrow);
            }
            else if (allScorePlayer2 < allScorePlayer1)
            {
                scoreDifference = -LosScoreGetCheck(isPlayer1, allScorePlayer2, allScorePlayer1, nowTurn, secondThrow);
            }
        }
        return scoreDifference;
    }

    /// <summary>
    /// 勝っているプレイヤーの獲得スコアを求める
    /// </summary>
    /// <param name="isPlayer1"> プレイヤー1の場合は trueです </param>
    /// <returns></returns>
    public int WinScoreGetCheck(bool isPlayer1,int myScore,int enemyScore,int nowTurn,bool secondThrow = false)
    {
        // The first pass reads the opponent's arrays (player 2's when isPlayer1 is true) to bound
        // how many points they can still add.
        var enemyScores = player1Scores;
        var enemyFrameScores = player1FrameScore;

        if (isPlayer1)
        {
            enemyScores = player2Scores;
            enemyFrameScores = player2FrameScore;
        }
        // ゲームが終了した時点で、考えうる最大のスコアをさがす
        // フレーム数   - 最後にチェックしたフレーム = 残っているフレーム数
        int checkFrame = 0;
        int addScore = 0;
        // チェックするフレームを見つける
        for (var i = 0; i < enemyFrameScores.Count; i++)
        {
            // Scored frames and two-miss frames move checkFrame past them; a pending spare adds 10
            // to addScore and continues without moving checkFrame; an unthrown frame, a pending
            // strike or a frame with only its first throw stops the scan.
            if (enemyFrameScores[i] == 0)
            {
                if ((enemyScores[i][0] + enemyScores[i][1] == 10 && enemyScores[i][0] != 10) || enemyScores[i][1] == 10)
                {
                    //  スコアが確定していないスペアの場合
                    //  得られるスコアが増えます
                    addScore += 10;
                    continue;
                }
                if (enemyScores[i][0] >= 0 && enemyScores[i][1] >= 0)
                {
                    //  まだ投球してスコアを残していないならば終了
                    break;
                }
            }
            else if (enemyScores[i][0] != 10 && enemyScores[i][1] == 0)
            {
                //  なんらかのスコアがあり && 
                //  ストライク以外なら一度しか投球できないので、継続不可
                break;
            }
            // Example: MaxRound 5 with the opponent's first two frames settled gives checkFrame 2,
            // so maxScore is (5 - 2) × 30 = 90, less 10 for each pending spare found.
            checkFrame = i + 1;
        }
        // あと得られるスコアを求める
        int maxScore = (maxRound - checkFrame) * 30 - addScore;
        // 今の得点差を求める
        int subScore = myScore - enemyScore;
        // 相手が勝ちますのでそのスコア 
        int leftScore = maxScore - subScore;

        // 負けていた・・・
        if (leftScore <= 0)
        {
            // 厳しい・・・
            return 0;
        }
        // ボウリングの特性上どうしても計算すると小数点以下がでるので、天井関数で小数点以下を切り上げます

        if (isPlayer1)
        {
            // From here the same variables hold the caller's own arrays, used to find how a bonus
            // from the caller's previous frame multiplies pins thrown now.
            enemyScores = player1Scores;
            enemyFrameScores = player1FrameScore;
        }
        else
        {
            enemyScores = player2Scores;
            enemyFrameScores = player2FrameScore;
        }
        int frame = nowTurn;
        float bonus = 1f;
        // bonus is how many times each pin thrown now will count: a strike last frame doubles it
        // and takes 10 off leftScore, two strikes in a row triple it and take 30 off in all, and a
        // spare doubles it and takes 10 off.
        if (frame != 0)
        {
            if (enemyScores[frame - 1][0] == 10 || enemyScores[frame - 1][1] == 10 || enemyScores[frame - 1][0] + enemyScores[frame - 1][1] == 10)
            {
                if (enemyScores[frame - 1][0] == 10)
                {
                    bonus = 2f;
                    leftScore -= 10;
                    if (frame > 1 && enemyScores[frame - 2][0] == 10)
                    {
                        bonus = 3f;
                        leftScore -= 20;
                    }
                }
                else if (enemyScores[frame - 1][0] + enemyScores[frame - 1][1] == 10 || enemyScores[frame - 1][1] == 10)
                {
                    bonus = 2f;
                    leftScore -= 10;
                }
            }
        }
        // On the second throw the first throw's pins, weighted by bonus, are already earned and
        // come off leftScore; the multiplier then drops by one, not below 1, and not below 2 while
        // the previous frame was a strike, whose bonus covers both throws.
        if (secondThrow)
        {
            var score = enemyScores[frame][0];
            if (score < 0)
            {
                score = 0;
            }
            leftScore -= score * (int)bonus;
            bonus--;
            if (bonus <= 0f)
            {
                bonus = 1f;
            }
            if (bonus < 2f && frame != 0 && enemyScores[frame - 1][0] == 10)
            {
                bonus = 2f;
            }
        }
        if (leftScore < 0)
        {
            // 負けだよ
            return 0;
        }
        // A zero remainder becomes 1 so at least one pin is still asked for.
        if (leftScore == 0)
        {
            leftScore = 1;
        }
        var leftPin = 0;
        // Example: opponent can add 90 and the lead is 20, so leftScore is 70; a strike last frame
        // makes it 60 with bonus 2, and CeilToInt(60 / 2) asks for 30 pins.
        leftPin = Mathf.CeilToInt(leftScore / bonus); //  あと倒す本数を求めてます

        return leftPin;
    }

    /// <summary>
    /// 負けてるプレイヤーの獲得スコアを求める
    /// </summary>
    /// <param name="isPlayer1"> プレイヤー1の場合は trueです </param>
    /// <returns>あまりまだ考慮されてない部分も含んでるので厳しい</returns>
    public int LosScoreGetCheck(bool isPlayer1,int myScore,int enemyScore,int nowTurn,bool secondThrow = false)
    {
        // Scans the opponent's frames, leaving checkFrame at the index of the last frame that
        // passes both stop tests below, or 0.
        var enemyScores = player1Scores;
        var enemyFrameScores = player1FrameScore;

        if (isPlayer1)// 自分が1ならば相手は2
        {
            enemyScores = player2Scores;
            enemyFrameScores = player2FrameScore;
        }
        // チェックするフレーム
        int checkFrame = 0;
        for (var i = 0; i < enemyFrameScores.Count; i++)
        {
            // Stops at a frame scored 0 with no negative slot, which covers unthrown, pending
            // strike and pending spare frames, and at a scored non-strike frame with only a first
            // throw.
            if (enemyFrameScores[i] == 0 && enemyScores[i][0] >= 0 && enemyScores[i][1] >= 0)
            {
                //  どちらも 0 か 投球して スコアを残していない && 
                //  いずれかがスペアかストライクではないならば終了			
                break;
            }
            else if (enemyFrameScores[i] != 0 && enemyScores[i][0] != 10 && enemyScores[i][1] == 0)
            {
                //  なんらかのスコアがあり && 
                //  ストライク以外なら一度しか投球できないので、継続不可
                break;
            }
            checkFrame = i;
        }

        // If that opponent frame is a strike or spare, its expected bonus is added to the
        // opponent's total: 30 after two strikes in a row, otherwise 10; frame 0 gets nothing
        // added.
        if (checkFrame != 0)
        {
            if (enemyScores[checkFrame][0] == 10 || enemyScores[checkFrame][1] == 10 || enemyScores[checkFrame][0] + enemyScores[checkFrame][1] == 10)
            {
                if (enemyScores[checkFrame][0] == 10)
                {
                    if (checkFrame > 1 && enemyScores[checkFrame - 1][0] == 10)
                    {
                        enemyScore += 30;
                    }
                    else
                    {
                        enemyScore += 10;
                    }
                }
                else if (enemyScores[checkFrame][0] + enemyScores[checkFrame][1] == 10 || enemyScores[checkFrame][1] == 10)
                {
                    enemyScore += 10;
                }
            }
        }

        // The caller can gain at most 30 per frame after nowTurn. Example: MaxRound 5 and nowTurn
        // 3 give (5 - 4) × 30 = 30; trailing by 50 leaves leftScore 20, so with no bonus the
        // caller needs 20 pins now.
        int frame = nowTurn;
        //  残りのフレームでとれる最大の点
        int maxScore = (maxRound - (frame + 1)) * 30;
        //  今の点差
        int subScore = enemyScore - myScore;
        //  これを超えると負けます
        int leftScore = subScore - maxScore;

        // 負けていなかった・・・
        if (leftScore <= 0)
        {
            // ふざけんな・・・
            return 0;
        }

        // ボウリングの特性上どうしても計算すると小数点以下がでるので、天井関数で小数点以下を切り上げます

        if (isPlayer1)
        {
            // From here the variables hold the caller's own arrays for the same bonus-multiplier
            // steps as WinScoreGetCheck.
            enemyScores = player1Scores;
            enemyFrameScores = player1FrameScore;
        }
        else
        {
            enemyScores = player2Scores;
            enemyFrameScores = player2FrameScore;
        }

        float bonus = 1f;
        if (frame != 0)
        {
            // Any strike or spare in the previous frame sets bonus to 2 and removes 10; a strike
            // after a strike raises it to 3 and removes 20 more.
            if (enemyScores[frame - 1][0] == 10 || enemyScores[frame - 1][1] == 10 || enemyScores[frame - 1][0] + enemyScores[frame - 1][1] == 10)
            {
                bonus = 2f;
                leftScore -= 10;
                if (enemyScores[frame - 1][0] == 10)
                {
                    if (frame > 1 && enemyScores[frame - 2][0] == 10)
                    {
                        bonus = 3f;
                        leftScore -= 20;
                    }
                }
                else if (enemyScores[frame - 1][0] + enemyScores[frame - 1][1] == 10 || enemyScores[frame - 1][1] == 10)
                {
                    bonus = 2f;
                }
            }
        }
        if (secondThrow)
        {
            var score = enemyScores[frame][0];
            if (score < 0)
            {
                score = 0;
            }
            leftScore -= score * (int)bonus;
            bonus--;
            if (bonus <= 0f)
            {
                bonus = 1f;
            }
            if (bonus < 2f && frame != 0 && enemyScores[frame - 1][0] == 10)
            {
                bonus = 2f;
            }
        }
        // Unlike WinScoreGetCheck, a remainder of 0 returns 0 here; a positive result is negated
        // by ScoreDifferenceDecision.
        if (leftScore <= 0)
        {
            // 負けだよ
            return 0;
        }
        var leftPin = 0;
        leftPin = Mathf.CeilToInt(leftScore / bonus);  //  あと倒す本数を求めてます

        return leftPin;
    }

    /// <summary>
    /// 勝敗がすでに決まっているかどうかを求める
    /// </summary>
    /// <param name="isPlayer1">プレイヤー１の場合は true です</param>
    /// <returns>勝敗が決まっている場合は true, それ以外は false</returns>
    public bool DecisionCheck(bool isPlayer1)
    {
        // Only a strict lead or deficit is checked, so equal totals always return false.
        int allScorePlayer1 = AllScorePlayer1();
        int allScorePlayer2 = AllScorePlayer2();

        // プレイヤー１
        if (isPlayer1)
        {
            // 自分が勝ってたらチェック
            if (allScorePlayer1 > allScorePlayer2 && WinningDecision(isPlayer1, allScorePlayer1, allScorePlayer2))
            {
                return true;
            }
            // 自分が負けていたらチェック
            else if (allScorePlayer1 < allScorePlayer2 && LoseDecision(isPlayer1, allScorePlayer1, allScorePlayer2))
            {
                return true;
            }
        }
        else // プレイヤー２
        {
            // 自分が勝ってたらチェック
            if (allScorePlayer2 > allScorePlayer1 && WinningDecision(isPlayer1, allScorePlayer2, allScorePlayer1))
            {
                return true;
            }
            // 自分が負けていたらチェック
            else if (allScorePlayer2 < allScorePlayer1 && LoseDecision(isPlayer1, allScorePlayer2, allScorePlayer1))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// ゲームが終了した時点での自分と相手のスコアが確定した際に勝つかどうかを求める
    /// </summary>
    /// <param name="isPlayer1">プレイヤー１かどうか</param>
    /// <returns></returns>
    public bool WinningDecision(bool isPlayer1, int myScore, int enemyScore)
    {
        // The same opponent scan as WinScoreGetCheck yields checkFrame and addScore, which bound
        // what the opponent can still add.
        var enemyScores = player1Scores;
        var enemyFrameScores = player1FrameScore;
        if (isPlayer1)
        {
            enemyScores = player2Scores;
            enemyFrameScores = player2FrameScore;
        }
        // ゲームが終了した時点で、考えうる最大のスコアをさがす
        // フレーム数   - 最後にチェックしたフレーム = 残っているフレーム数
        int checkFrame = 0;
        int addScore = 0;
        for (var i = 0; i < enemyFrameScores.Count; i++)
        {
            if (enemyFrameScores[i] == 0)
            {
                if ((enemyScores[i][0] + enemyScores[i][1] == 10 && enemyScores[i][0] != 10) || enemyScores[i][1] == 10)
                {
                    //  スコアが確定していないスペアの場合 → 
                    //  得られるスコアが増えます
                    addScore += 10;
                    continue;
                }
                if (enemyScores[i][0] >= 0 && enemyScores[i][1] >= 0)
                {
                    //  まだ投球してスコアを残していないならば終了
                    break;
                }
            }
            else if (enemyScores[i][0] != 10 && enemyScores[i][1] == 0)
            {
                //  0ではない かつ 
                //  ストライク以外なら一度しか投球できないので、継続不可
                break;
            }
            checkFrame = i + 1;
        }

        if (isPlayer1)
        {
            enemyScores = player1Scores;
            enemyFrameScores = player1FrameScore;
        }
        else
        {
            enemyScores = player2Scores;
            enemyFrameScores = player2FrameScore;
        }
        // nowFrame ends at the last frame of the caller's own arrays whose first slot is thrown
        // and which is not open after one throw.
        var nowFrame = 0;
        for (var i = 0; i < enemyFrameScores.Count; i++)
        {
            if (enemyScores[i][0] == 0 || (enemyScores[i][0] != 10 && enemyScores[i][1] == 0))
            {
                break;
            }
            nowFrame = i;
        }
        // A strike or spare in that frame, except in frame 0 or the last round, adds its expected
        // bonus to the caller's total: 30 after two strikes in a row, otherwise 10.
        if (nowFrame != 0)
        {
            if (enemyScores[nowFrame][0] == 10 || enemyScores[nowFrame][1] == 10 || enemyScores[nowFrame][0] + enemyScores[nowFrame][1] == 10)
            {
                if (nowFrame != MaxRound - 1)
                {
                    if (enemyScores[nowFrame][0] == 10)
                    {
                        if (nowFrame > 0 && enemyScores[nowFrame - 1][0] == 10)
                        {
                            myScore += 30;
                        }
                        else
                        {
                            myScore += 10;
                        }
                    }
                    else if (enemyScores[nowFrame][0] + enemyScores[nowFrame][1] == 10 || enemyScores[nowFrame][1] == 10)
                    {
                        myScore += 10;
                    }
                }
            }
        }

        // あと得られるスコアを求める
        int maxScore = (maxRound - checkFrame) * 30 - addScore;
        // 今の得点差を求める
        int subScore = myScore - enemyScore;
        Debug.Log("相手が" + maxScore + "点とれる、今の差は" + subScore + "点");

        // The match is won only when the lead strictly exceeds everything the opponent could still
        // add; with 60 available to the opponent, a lead of 61 returns true and 60 returns false.
        if (subScore > maxScore)
        {
            //勝ち
            return true;
        }

        return false;
    }
    /// <summary>
    /// ゲームが終了した時点での自分と相手のスコアが確定した際に負けるかどうかを求める
    /// </summary>
    /// <param name="isPlayer1">プレイヤー１かどうか</param>
    /// <returns></returns>
    public bool LoseDecision(bool isPlayer1, int myScore, int enemyScore)
    {
        // Here the first scan reads the caller's own arrays, since isPlayer1 true selects
        // player1Scores, so checkFrame and addScore bound the caller's remaining points.
        var enemyScores = player1Scores;
        var enemyFrameScores = player1FrameScore;
        if (isPlayer1 == false)
        {
            enemyScores = player2Scores;
            enemyFrameScores = player2FrameScore;
        }
        // ゲームが終了した時点で、考えうる最大のスコアをさがす
        // フレーム数   - 最後にチェックしたフレーム = 残っているフレーム数
        int checkFrame = 0;
        int addScore = 0;
        // チェックするフレームを見つける
        for (var i = 0; i < enemyFrameScores.Count; i++)
        {
            if (enemyFrameScores[i] == 0)
            {
                if ((enemyScores[i][0] + enemyScores[i][1] == 10 && enemyScores[i][0] != 10) || enemyScores[i][1] == 10)
                {
                    //  スコアが確定していないスペアの場合 → 
                    //  得られるスコアが増えます
                    addScore += 10;
                    continue;
                }
                if (enemyScores[i][0] >= 0 && enemyScores[i][1] >= 0)
                {
                    //  まだ投球してスコアを残していないならば終了
                    break;
                }
            }
            else if (enemyScores[i][0] != 10 && enemyScores[i][1] == 0)
            {
                //  0ではない かつ 
                //  ストライク以外なら一度しか投球できないので、継続不可
                break;
            }
            checkFrame = i + 1;
        }

        // The second part reads the opponent's arrays to find nowFrame and any pending strike or
        // spare bonus they are owed.
        if (isPlayer1 == false)
        {
            enemyScores = player1Scores;
            enemyFrameScores = player1FrameScore;
        }
        else
        {
            enemyScores = player2Scores;
            enemyFrameScores = player2FrameScore;
        }
        var nowFrame = 0;
        for (var i = 0; i < enemyFrameScores.Count; i++)
        {
            if (enemyScores[i][0] == 0 || (enemyScores[i][0] != 10 && enemyScores[i][1] == 0))
            {
                break;
            }
            nowFrame = i;
        }
        // Frame 0 and the last round get no added bonus.
        if (nowFrame != 0 && nowFrame < maxRound - 1)
        {
            if (enemyScores[nowFrame][0] == 10 || enemyScores[nowFrame][1] == 10 || enemyScores[nowFrame][0] + enemyScores[nowFrame][1] == 10)
            {
                if (enemyScores[nowFrame][0] == 10)
                {
                    if (nowFrame > 0 && enemyScores[nowFrame - 1][0] == 10)
                    {
                        enemyScore += 30;
                    }
                    else
                    {
                        enemyScore += 10;
                    }
                }
                else if (enemyScores[nowFrame][0] + enemyScores[nowFrame][1] == 10 || enemyScores[nowFrame][1] == 10)
                {
                    enemyScore += 10;
                }
            }
        }

        // あと得られるスコアを求める
        int maxScore = Mathf.Clamp((maxRound - checkFrame) * 30 - addScore, 0, maxRound * 30);
        // 今の得点差を求める
        int subScore = enemyScore - myScore;
        Debug.Log("後" + maxScore + "点とれる、相手は" + enemyScore + "点");

        // The caller's remaining maximum is clamped to 0 through maxRound × 30, and a deficit
        // strictly above it means the match is lost; with MaxRound 5 and own checkFrame 3 that
        // maximum is 60, so trailing by 61 returns true.
        if (subScore > maxScore)
        {
            //  負けです
            return true;
        }

        return false;
    }
}
