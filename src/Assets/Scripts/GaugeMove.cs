/*
 * Drives the throw aiming gauge. An arrow swings between -maxAngle and +maxAngle, one step each
 * time an outside caller runs GaugeFixedUpdate. Stopping it with GetGaugeDifference grades the
 * arrow-to-cursor angle into timing tiers, snaps the arrow for the better tiers and returns a
 * scaled offset for the throw. The cursor follows the aim direction that GetDirectionAngle sets
 * from a screen point, and ArrowActiveChange switches between aiming and ball positioning by
 * toggling the matching UI. zRotaionCheck is the shared signed arrow angle read by
 * GetDifferenceCheck, TimingNumberGet and GetGaugeDifference, so it must be current before
 * grading.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
public class GaugeMove : MonoBehaviour
{
    /// - リファレンス

    [SerializeField] private Camera canvasCamera = null;
    [SerializeField] private GameObject maskImage = null;															//	表示しない部分
    [SerializeField] private Transform rotationiParentGauge = null;                                                 //	矢印回転親（肩,軸）
    [SerializeField] private GameObject directionImage = null;                                                      //	マッスイートスポット図形
    [SerializeField] private GameObject rotationParentCursor = null;                                                //	ボールガイド回転親
    [SerializeField] private GameObject rotationParentArrow = null;                                                 //	矢印回転親
    [SerializeField] private Transform arrowU = null;                                                               //	矢印内に矢印を回転させないよう補正
    [SerializeField] private GameObject lightEf = null;                                                             //	光パーティクル
    [SerializeField] private GameObject score = null;                                                               //	％表記
    [SerializeField] private GameObject ballLineCursorUI = null;                                                    //	ボール誘導線UI
    [SerializeField] private GameObject ballLineCursorObje = null;                                                  //	軌道maru
    [SerializeField] private Button oilButton = null;                                                               //	オイルボタン
    [SerializeField] private Button pauseButton = null;                                                             //	ポーズボタン
    [SerializeField] private Image timingCursor = null;                                                             //	タイミング速度バー
    [SerializeField] private Sprite timingCursorSprite1 = null;                                                     //	自分のターンの速度バー
    [SerializeField] private Sprite timingCursorSprite2 = null;                                                     //	相手のターンの速度バー
    [SerializeField] private Image ballMoveArrowL = null;                                                           //	ボール移動用左三角
    [SerializeField] private Image ballMoveArrowR = null;                                                           //	ボール移動用右三角
    [SerializeField] private Sprite ballMoveArrowSprite1 = null;                                                    //	自分のターンの三角
    [SerializeField] private Sprite ballMoveArrowSprite2 = null;                                                    //	相手のターンの三角

    [SerializeField] private GameObject[] timingAppeals = null;														//	タイミング演出親
    [SerializeField] private DummyBallModel ballModel = null;                                                       //	構えて移動させるボール
    [SerializeField] private Animator justEf = null;                                                                //	ジャストストップ演出

    [Header("デバッグ")]
    [SerializeField] private Transform[] correctionChecks = null;                                                   //	補正チェック

    /// - 変数

    public Rigidbody GetBallRigid { get { return ballModel.ballModelRigit; } }
    /// <summary>
    /// ArrowActiveChange writes this to restart the swing upward, and GaugeFixedUpdate flips it at
    /// each end.
    /// </summary>
    public bool SetGaugeUp { set { gaugeUp = value; } }
    public int MoveChangeCount { get { return moveChangeCount; } }
    public float MoveSpeed { get { return moveSpeed; } set { moveSpeed = value; } }
    public float SetMoveAddSpeed { set { moveAddSpeed = value; } }
    /// <summary>
    /// Degrees of arrow travel per percent of the full sweep.
    /// </summary>
    public float GetPercentValue { get { return onePercent; } }
    /// <summary>
    /// Captured on each enable; Throw restores it and the scale after BallModelMove has moved and
    /// scaled the ball.
    /// </summary>
    private Vector3 ballDefaultAngle = Vector3.zero;
    private Vector3 ballDefaultScale = Vector3.zero;

    [SerializeField] private float maxAngle = 20.0f;                                                                //	Gaugeの端からの値
    private int moveChangeCount = 0;                                                                                //	動きを変えた回数
    private float moveAddSpeed = 0.0f;

    /// <summary>
    /// Last timing tier seen while swinging. Because it starts at 2, the just effect fires only
    /// once the arrow has left the best band and re-entered it.
    /// </summary>
    private int oldCheckTiming = 2;
    private Vector3 directionDefaultAngle = Vector3.zero;
    private Vector3 arrowDefaultAngle = Vector3.zero;

    private bool gaugeUp = true;                                                                                    //	上昇中か
    private float moveSpeed = 20.0f;
    private float moveSpeedCorrect = 0.025f;                                                                        //	スピードを減らして移動の値に足す
    private float zRotaionCheck = 0.0f;                                                                             //	移動しているz角度
    private float throwAngleCorrect = 0.2f;                                                                        //	投げ方向の角度補正
    /// <summary>
    /// Divisor applied to the graded difference that GetGaugeDifference returns.
    /// </summary>
    private float gaugeThrowCorrection = 5.0f;
    /// <summary>
    /// Recomputed in OnEnable as maxAngle * 2 / 100, because the sweep from -maxAngle to +maxAngle
    /// counts as 100 percent; with 20 this is 0.4 degrees.
    /// </summary>
    private float onePercent = 1.0f;

    /// - 関数

    private void OnEnable()
    {
        onePercent = maxAngle * 2 / 100;
        // Restores the rest rotations captured in Awake, which runs before the first enable, so
        // the defaults already exist.
        rotationiParentGauge.localEulerAngles = directionDefaultAngle;
        arrowU.transform.localEulerAngles = -directionDefaultAngle;
        rotationParentArrow.transform.localEulerAngles = arrowDefaultAngle;
        ballDefaultAngle = ballModel.transform.eulerAngles;
        ballDefaultScale = ballModel.transform.localScale;
    }
    private void Awake()
    {
        // Snapshot of the editor-set rotations; OnEnable and ResetAction return to these values.
        directionDefaultAngle = rotationiParentGauge.localEulerAngles;
        arrowDefaultAngle = rotationParentArrow.transform.localEulerAngles;
        // Raises Unity's default cap on angular speed so spin set through BallModelRigitChange is
        // not cut down.
        ballModel.ballModelRigit.maxAngularVelocity = 100000;
    }

    /// <summary>
    /// Advances the arrow one step per call and does nothing while the arrow root is inactive. With
    /// moveSpeed 20 and moveAddSpeed 0 the step is 0.025 × 20 = 0.5 degrees, so one 40-degree sweep
    /// takes 80 calls.
    /// </summary>
    public void GaugeFixedUpdate()
    {
        if (rotationParentArrow.activeSelf)
        {
            float moveValue = 0.0f;

            if (gaugeUp) { moveValue = moveSpeedCorrect * (moveSpeed + moveAddSpeed); }
            else { moveValue = -(moveSpeedCorrect * (moveSpeed + moveAddSpeed)); }

            // Unity reports 0–360, so an arrow at -5 reads 355. Shifting values of 180 and up lets
            // the clamp against ±maxAngle work.
            zRotaionCheck = rotationParentArrow.transform.localEulerAngles.z;
            if (zRotaionCheck >= 180) { zRotaionCheck -= 360; }
            Vector3 euler = new Vector3(rotationParentArrow.transform.localEulerAngles.x, rotationParentArrow.transform.localEulerAngles.y, Mathf.Clamp(zRotaionCheck + moveValue, -maxAngle, maxAngle));
            rotationParentArrow.transform.localEulerAngles = euler;
            zRotaionCheck = euler.z;

            // The clamp lands exactly on the limit, so these checks reverse direction at either
            // end and count one bounce each time.
            if (zRotaionCheck >= maxAngle)                                                             //	もし入りより大きくなれば
            {
                gaugeUp = false;
                moveChangeCount++;
            }
            else if (zRotaionCheck <= -maxAngle)                                                        //	もし穴より小さくなれば
            {
                gaugeUp = true;
                moveChangeCount++;
            }

            // Grades without tutorial widening. The just effect is disabled and then re-enabled so
            // its animation restarts each time the arrow enters the best band.
            int checkTiming = TimingNumberGet(false);
            if (oldCheckTiming != checkTiming)
            {

                oldCheckTiming = checkTiming;
                if (checkTiming == 2)
                {
                    justEf.gameObject.SetActive(false);
                    justEf.gameObject.SetActive(true);
                }
            }
        }
    }


    /// <summary>
    /// Runs at release: shows the light effect, hides the preview ball and undoes its spin,
    /// rotation and scale so GaugeReset can show it again.
    /// </summary>
    public void Throw()
    {
        lightEf.SetActive(true);																					//	光パーティクル
        GetBallRigid.gameObject.SetActive(false);
        BallModelRigitChange(Vector3.zero);
        ballModel.transform.eulerAngles = ballDefaultAngle;
        ballModel.transform.localScale = ballDefaultScale;
    }

    /// <summary>
    /// True enters aiming (arrow and cursor shown, positioning UI hidden); false returns to ball
    /// positioning. In both cases the arrow is zeroed.
    /// </summary>
    public void ArrowActiveChange(bool cursolActive, bool myTurn = true)
    {
        if (cursolActive)
        {
            //  セットする時の処理
            moveChangeCount = 0;
            SetGaugeUp = true;
            // Copies the world rotation set by GetDirectionAngle so the cursor sits on the chosen
            // direction.
            rotationParentCursor.transform.eulerAngles = rotationiParentGauge.eulerAngles;
            if (GameController.IsDebug) { DebugCorrectionCheck(rotationParentCursor.transform.eulerAngles.z, onePercent); }
        }
        else
        {
            rotationParentCursor.transform.eulerAngles = Vector3.zero;
        }

        //  共通処理
        rotationParentArrow.transform.localEulerAngles = Vector3.zero;
        rotationParentArrow.SetActive(cursolActive);
        rotationParentCursor.SetActive(cursolActive);
        ballLineCursorUI.gameObject.SetActive(!cursolActive);
        ballLineCursorObje.SetActive(!cursolActive);
        ballMoveArrowL.gameObject.SetActive(!cursolActive);
        ballMoveArrowR.gameObject.SetActive(!cursolActive);

        // While the other player aims, the oil and pause buttons and the just effect are left as
        // they are.
        if (cursolActive && !myTurn) { return; }

        // In tutorial and one-person play these buttons never show; otherwise they show only while
        // positioning.
        if (GameController.isTutorial || GameController.isOnePersonPlay)
        {
            oilButton.gameObject.SetActive(false);
            pauseButton.gameObject.SetActive(false);
        }
        else
        {
            oilButton.gameObject.SetActive(!cursolActive);
            pauseButton.gameObject.SetActive(!cursolActive);
        }

        justEf.gameObject.SetActive(false);

    }

    public void GaugeReset()
    {
        lightEf.SetActive(false);
        justEf.gameObject.SetActive(false);
        GetBallRigid.gameObject.SetActive(true);
    }

    /// - ゲージ止め
    /// - public
    public float GetGaugeDifference()
    {
        // Signed arrow-minus-cursor angle from the cached zRotaionCheck, read before the arrow is
        // snapped.
        float difference = GetDifferenceCheck();

        SoundManager.PlaySe(SoundName.Se.SE_stopgauge);

        Vector3 euler = rotationParentArrow.transform.localEulerAngles;
        // In the tutorial the angle is divided by 16 before grading, so stops grade far more
        // leniently. Tier 0 leaves the arrow where it stopped, tier 1 limits the offset to 3
        // percent, tier 2 centres it exactly, and -1 plays no appeal.
        switch (TimingNumberGet(GameController.isTutorial))
        {
            case 0:
                StartCoroutine(TimingAppealSet(0));
                break;
            case 1:
                // With maxAngle 20 the limit is 1.2 degrees, so a 1.8-degree miss becomes 1.2 and
                // the arrow is redrawn 1.2 degrees off the cursor.
                float differenceClamp = onePercent * 3;
                difference = Mathf.Clamp(difference, -differenceClamp, differenceClamp);
                euler.z = rotationParentCursor.transform.localEulerAngles.z + difference;
                StartCoroutine(TimingAppealSet(1));
                break;
            case 2:
                difference = 0;
                euler.z = rotationParentCursor.transform.localEulerAngles.z;
                StartCoroutine(TimingAppealSet(2));
                break;
            default:

                break;
        }
        rotationParentArrow.transform.localEulerAngles = euler;

        // The 1.2 above returns 0.24, and a perfect stop returns 0. A tier 0 stop keeps its full
        // difference, so 3.0 returns 0.6.
        return difference / gaugeThrowCorrection;
    }

    /// <summary>
    /// Bands are 2, 5 and 8 percent of the sweep (0.8, 2.0 and 3.2 degrees at maxAngle 20), giving
    /// 2, 1, 0, and -1 beyond them. With sweetJudge a 12-degree miss becomes 0.75 and still counts
    /// as 2.
    /// </summary>
    public int TimingNumberGet(bool sweetJudge)
    {
        int result = -1;
        float angle = GetDifferenceCheck();
        if (sweetJudge) { angle /= 16; }

        if (Mathf.Abs(angle) <= onePercent * 2) { result = 2; }
        else if (Mathf.Abs(angle) <= onePercent * 5) { result = 1; }
        else if (Mathf.Abs(angle) <= onePercent * 8) { result = 0; }

        return result;
    }

    /// <summary>
    /// Relies on zRotaionCheck already being signed, so only the cursor angle is converted here.
    /// The result is negative when the arrow's z is below the cursor's.
    /// </summary>
    public float GetDifferenceCheck()
    {
        float endAngle = rotationParentCursor.transform.localEulerAngles.z;
        if (endAngle >= 180) { endAngle -= 360; }
        float difference = zRotaionCheck - endAngle;
        return difference;
    }

    /// <summary>
    /// Raw 0–360 local z of the arrow, then of the cursor, joined by a comma. Invariant formatting
    /// keeps the decimal separator a dot, and the order matches ReceiveDifferenceSet's parameters.
    /// </summary>
    public string SendDiffereceGet()
    {
        return rotationParentArrow.transform.localEulerAngles.z.ToString(CultureInfo.InvariantCulture) + "," + rotationParentCursor.transform.localEulerAngles.z.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Rebuilds a stop sent from elsewhere: gauge and cursor take the received cursor angle, aiming
    /// is entered, and the stop is graded to play its sound and effect. The returned difference is
    /// not used.
    /// </summary>
    public void ReceiveDifferenceSet(float getAngle, float cursorAngle)
    {
        rotationParentCursor.transform.localEulerAngles = new Vector3(0, 0, cursorAngle);
        rotationiParentGauge.localEulerAngles = new Vector3(0, 0, cursorAngle);
        arrowU.transform.localEulerAngles = -rotationiParentGauge.localEulerAngles;

        ArrowActiveChange(true, true);
        // Must come after ArrowActiveChange, which zeroes the arrow.
        rotationParentArrow.transform.localEulerAngles = new Vector3(0, 0, getAngle);
        if (GameController.IsDebug) { DebugCorrectionCheck(rotationParentCursor.transform.eulerAngles.z, onePercent); }

        // GetDifferenceCheck reads this cache rather than the transform, so it is set to the
        // signed received angle before grading.
        zRotaionCheck = getAngle;
        if (zRotaionCheck >= 180) { zRotaionCheck -= 360; }
        GetGaugeDifference();
        return;
    }

    /// <summary>
    /// Shows the appeal for the tier and plays its sound, then hides it 1.5 seconds later. It is
    /// called only with 0 to 2, matching the timingAppeals indices.
    /// </summary>
    private IEnumerator TimingAppealSet(int timingNumber)
    {
        timingAppeals[timingNumber].SetActive(true);

        SoundName.Se soundName = SoundName.Se.SE_stopgaugeEx;
        switch (timingNumber)
        {
            case 0:
                soundName = SoundName.Se.SE_stopgaugeGo;
                break;
            case 1:
                soundName = SoundName.Se.SE_stopgaugeGr;
                break;
            case 2:
                soundName = SoundName.Se.SE_stopgaugeEx;
                break;
            default:

                break;
        }
        SoundManager.PlaySe(soundName);

        yield return new WaitForSeconds(1.5f);

        timingAppeals[timingNumber].SetActive(false);
    }

    /// <summary>
    /// Turns the gauge toward a screen point and returns -0.2 times its clamped angle, so a gauge
    /// at 10 degrees yields -2 and one pinned at 20 yields -4.
    /// </summary>
    public float GetDirectionAngle(Vector3 cursorCheckPos)							//	補正付きの投げる方向(Z)を返す
    {
        float returnAngle = 0.0f;
        // Uses the gauge's own z as depth so the point lies in its plane.
        Vector3 computePos = canvasCamera.ScreenToWorldPoint(new Vector3(cursorCheckPos.x, cursorCheckPos.y, rotationiParentGauge.position.z));
        LookAt2D(rotationiParentGauge, computePos, out returnAngle);
        arrowU.transform.localEulerAngles = -rotationiParentGauge.localEulerAngles;                                                     //	回転の固定
        float returnFloat = -returnAngle * throwAngleCorrect;
        return returnFloat;
    }

    private void LookAt2D(Transform rotationTrans, Vector3 target, out float returnAngle)
    {
        Vector3 dir = target - rotationTrans.position;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;                                                                //	指定の地点までの角度算出
        // Subtracting 90 makes a target straight above the gauge read as 0 degrees.
        rotationTrans.rotation = Quaternion.AngleAxis(angle - 90.0f, Vector3.forward);                                           //	回転させる

        // The rotation is set in world space, but the local z is the value read and clamped, so a
        // rotated parent shifts the result.
        float resultAngle = rotationTrans.localEulerAngles.z;                                                                   //	クランプ
        if (resultAngle >= 180) { resultAngle -= 360; };
        resultAngle = Mathf.Clamp(resultAngle, -maxAngle, maxAngle);
        rotationTrans.localEulerAngles = new Vector3(rotationTrans.localEulerAngles.x, rotationTrans.localEulerAngles.y, resultAngle);

        returnAngle = resultAngle;
    }
    /// <summary>
    /// Returns gauge, counter-rotation and arrow to the Awake rest rotations, as OnEnable does.
    /// </summary>
    public void ResetAction()
    {
        rotationiParentGauge.localEulerAngles = directionDefaultAngle;
        arrowU.transform.localEulerAngles = -directionDefaultAngle;
        rotationParentArrow.transform.localEulerAngles = arrowDefaultAngle;
    }

    /// <summary>
    /// Places the preview ball under a touch: converts with touchPos.z as depth, moves it to z 10
    /// and keeps y between -10 and the direction image's height. Power is clamped to 0–1 and
    /// enlarges the ball, so 0.5 gives 1.5 times the default scale.
    /// </summary>
    public void BallModelMove(Vector3 touchPos, float power)
    {
        //  空間に寄せる
        Vector3 pos = canvasCamera.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, touchPos.z));

        //  フリックしている位置を100%として
        pos = new Vector3(pos.x, pos.y, 10);
        pos.y = Mathf.Clamp(pos.y, -10, directionImage.transform.position.y);

        //  位置を当てはめて
        ballModel.transform.position = pos;

        //  力のサイズを当てはめる
        power = Mathf.Clamp(power, 0, 1);
        ballModel.transform.localScale = ballDefaultScale * (1 + power);
    }

    public void BallModelRigitChange(Vector3 angularVelocity)
    {
        ballModel.ballModelRigit.angularVelocity = angularVelocity;
    }

    /// <summary>
    /// Unlike Throw, this leaves rotation alone and returns the ball to its parent's origin.
    /// </summary>
    public void BallModelReset()									//	miniball初期化
    {
        ballModel.transform.localPosition = Vector3.zero;
        ballModel.transform.localScale = ballDefaultScale;
        ballModel.ballModelRigit.angularVelocity = Vector3.zero;
    }

    /// <summary>
    /// Swaps the cursor and triangle sprites to the set for whose turn it is, then recolours the
    /// preview ball.
    /// </summary>
    public void PlayerChange(bool myTurn)
    {
        Sprite cursorSprite = timingCursorSprite1;
        Sprite arrowSprite = ballMoveArrowSprite1;
        if (!myTurn)
        {
            cursorSprite = timingCursorSprite2;
            arrowSprite = ballMoveArrowSprite2;
        }
        timingCursor.sprite = cursorSprite;
        ballMoveArrowL.sprite = arrowSprite;
        ballMoveArrowR.sprite = arrowSprite;

        GaugeBallChange(myTurn);
    }

    #region 設定ボールをゲージに反映

    public void GaugeBallChange(bool myTurn)
    {
        int ballNumber = 0;
        // Subtracts 1 to turn the stored ball ID into the material index, so ID 1 becomes 0.
        if (myTurn) { ballNumber = PlayerParameter.MyBallID - 1; }                                          //  ボールの種類取り出し
        else { ballNumber = PlayerParameter.EnemyBallID - 1; }

        ModelInformation.BallMaterialChange(ballModel.meshRenderer, ballNumber);                            //  設定ボール設定
    }
    #endregion

    /// - デバッグ用関数

    /// - ViewCom
    private void DebugCorrectionCheck(float directionRottationCheck, float onePercent)
    {
        //  ここからは見る用
        //  compareCheckRightLong
        correctionChecks[0].localEulerAngles = new Vector3(0, 0, directionRottationCheck + (onePercent * 2));
        //  compareCheckLeftLong
        correctionChecks[1].localEulerAngles = new Vector3(0, 0, directionRottationCheck - (onePercent * 2));
        //  compareCheckRightNormal
        correctionChecks[2].localEulerAngles = new Vector3(0, 0, directionRottationCheck + (onePercent * 5));
        //  compareCheckLeftNormal
        correctionChecks[3].localEulerAngles = new Vector3(0, 0, directionRottationCheck - (onePercent * 5));
        //  compareCheckRightShort
        correctionChecks[4].localEulerAngles = new Vector3(0, 0, directionRottationCheck + (onePercent * 8));
        //  compareCheckLeftShort
        correctionChecks[5].localEulerAngles = new Vector3(0, 0, directionRottationCheck - (onePercent * 8));
    }
}
