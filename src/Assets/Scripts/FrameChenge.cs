/*
 * Drives the turn-change presentation: which player's frame is lit, the ball and gauge colours,
 * and the short animations for your turn, the enemy turn and no input. Each animation is shown by
 * activating its object, and OffTurnCheck hides it again once WaitForAnimation completes. GameEnd
 * sets a flag that makes later FrameChengeAction and TurnCheck calls do nothing, and it hides both
 * turn banners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ターン切り替え
/// </summary>
public class FrameChenge : MonoBehaviour
{
    /// <summary>
    /// プレイヤー1の枠
    /// </summary>
    [SerializeField]
    private GameObject player1FrameCheck;

    /// <summary>
    /// プレイヤー2の枠
    /// </summary>
    [SerializeField]
    private GameObject player2FrameCheck;

    /// <summary>
    /// 自分のターン
    /// </summary>
    [SerializeField]
    private Animator myTurnText;

    /// <summary>
    /// 敵のターン
    /// </summary>
    [SerializeField]
    private Animator enemyTurnText;

    /// <summary>
    /// 入力できないというエフェクト
    /// </summary>
    [SerializeField]
    private Animator nonTouchEffect;

    /// <summary>
    /// ボール
    /// </summary>
    [SerializeField]
    private Ball ball;

    /// <summary>
    /// ゲージ
    /// </summary>
    [SerializeField]
    private GaugeMove gaugeMove;

    private bool isGameEnd;

    /// <summary>
    /// 各ターンチェンジ
    /// </summary>
    /// <param name="frameIsPlayer"></param>
    public void FrameChengeAction(bool frameIsPlayer)
    {
        if (isGameEnd) return;

        // プレイヤーの時はProfile1を有効、無効化はProfile2にする
        if (frameIsPlayer)
        {
            player1FrameCheck.SetActive(true);
            player2FrameCheck.SetActive(false);
        }
        //　プレイヤー2の時はProfile2を有効、無効化はProfile1にする
        else
        {
            player1FrameCheck.SetActive(false);
            player2FrameCheck.SetActive(true);
        }
        ball.BallChange(frameIsPlayer);
    }

    /// <summary>
    /// ターンチェンジのボールとゲージの色変更
    /// </summary>
    /// <param name="myTurn"></param>
    public void TurnCheckChange(bool myTurn)
    {
        ball.BallLineRendererChange(myTurn);
        gaugeMove.PlayerChange(myTurn);
    }

    /// <summary>
    /// ターン変更時の演出
    /// </summary>
    /// <param name="myTurn"></param>
    public void TurnCheck(bool myTurn)
    {
        if (isGameEnd) return;
        // All overlays are hidden first, so a banner still playing from an earlier call can't stay
        // on screen beside the new one.
        nonTouchEffect.gameObject.SetActive(false);
        myTurnText.gameObject.SetActive(false);
        enemyTurnText.gameObject.SetActive(false);

        TurnCheckChange(myTurn);
        // Single-player still gets the colour change but no turn banner.
        if (GameController.isOnePersonPlay) return;


        /// 表示
        if (myTurn)
        {
            myTurnText.gameObject.SetActive(true);
            // Playing from normalized time 0 restarts the animation even if it was already
            // running.
            myTurnText.Play("Turn Frame Animation", 0, 0.0f);
            StartCoroutine(OffTurnCheck(myTurnText));
        }
        else
        {
            enemyTurnText.gameObject.SetActive(true);
            enemyTurnText.Play("Turn Frame Animation", 0, 0.0f);
            StartCoroutine(OffTurnCheck(enemyTurnText));
        }
    }

    /// <summary>
    /// タッチ不可演出
    /// </summary>
    public void EnemyTurnPuch()
    {
        // This is ignored while the effect is still showing, so repeated taps don't restart it or
        // start extra coroutines; isGameEnd does not block it.
        if (nonTouchEffect.gameObject.activeSelf) return;
        myTurnText.gameObject.SetActive(false);
        enemyTurnText.gameObject.SetActive(false);
        
        nonTouchEffect.gameObject.SetActive(true);
        StartCoroutine(OffTurnCheck(nonTouchEffect));
    }

    private IEnumerator OffTurnCheck(Animator turnCheckText)
    {
        // The object is deactivated only after this wait completes.
        yield return new WaitForAnimation(turnCheckText);

        turnCheckText.gameObject.SetActive(false);
    }

    public void GameEnd()
    {
        isGameEnd = true;
        myTurnText.gameObject.SetActive(false);
        enemyTurnText.gameObject.SetActive(false);
    }
}
