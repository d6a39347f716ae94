/*
 * Turns touch input into a bowling-style throw for one side. Dragging down past a computed line
 * starts the power gauge. How far the finger goes sets throw power, the drag angle sets curve
 * torque, and the sideways offset sets aim, all written into the shared Ball and gauge objects.
 * When no throw is in progress, sideways drags move the ball left or right of where the drag
 * began. Initialize must run PlayerParaSet before PlayerChange, because PlayerChange reads the
 * stat fields PlayerParaSet fills. OperationSendData packs the local input state for the opponent,
 * and ReceiveEnemyPlayer replays it, spotting press and release by comparing the received flags
 * with the local ones.
 */
using System.Globalization;
using UnityEngine;

using UnityEngine.UI;


public class Player : MonoBehaviour
{
    [SerializeField]
    private Camera canvasCamera;

    [SerializeField]
    private GameController gameController;

    [SerializeField]
    private Ball ball;

    [SerializeField]
    private GaugeMove gaugeMove;

    [SerializeField]
    private PunipuniController punipuniController;

    [SerializeField]
    private TutorialManager tutorialManager;
    
    [SerializeField]
    private GameObject cursor;



    //ここからプレイヤー情報


    [SerializeField]
    private bool player1 = true;    //プレイヤー１か２かを指定。バグ防止用。

    /// <summary>
    /// The side this component stands for; compared with operationIsPlayer1 to decide whether local
    /// touches drive it.
    /// </summary>
    public bool Player1
    {
        get { return player1; }
        set { player1 = value; }
    }

    private bool touchStart = false;    //投げるフラグ

    private bool flickStart = false;    //フリックフラグ

    private bool ballMove = false;      //左右移動フラグ

    private bool operationIsPlayer1 = true;  //ボタンを押せるプレイヤー

    public bool OperationIsPlayer1
    {
        set { operationIsPlayer1 = value; }
    }

    [SerializeField]
    private GameObject flickMaxPos;
    //入力開始座標
    private Vector2 touchStartPos = Vector2.zero;

    //ゲージスタート座標
    private Vector2 gageStartPos = Vector2.zero;

    //入力終了座標
    private Vector2 touchEndPos = Vector2.zero;

    //右左移動の入力位置
    private Vector3 worldInputPos = Vector3.zero;
    /// <summary>
    /// World-space anchor of a sideways drag; the ball moves toward whichever side of it
    /// worldInputPos lies on.
    /// </summary>
    private Vector3 moveTouchPos = Vector3.zero;

    //方向固定時の入力位置
    private Vector3 lockInputTouchPos = Vector3.zero;



    //パワーゲージ

    private const float AddPowerMax = 25f;  //Zパワーの最大移動値

    /// <summary>
    /// Extra throw power from the current flick, 0 to AddPowerMax; set back to 0 on each release.
    /// </summary>
    private float addPower = 0f;
    public float GetAddPower
    {
        get { return addPower; }
    }

    /// <summary>
    /// Sideways throw part taken from the aim; DirectionMath scales it by power.
    /// </summary>
    private float xThrowPower = 0f;



    //カーブ
    private float curvePower = 0f;

    [SerializeField]
    private float throwPowerIsPlayer1 = 0f;

    [SerializeField]
    private float curvePowerIsPlayer2 = 0f;

    [SerializeField]
    private float controlIsPlayer2 = 0f;

    /// <summary>
    /// 予想ゲージ移動用のライン情報
    /// </summary>

    [SerializeField]
    private GameObject gaugeGuideArrowU;

    /// <summary>
    /// Seconds since the last input during the player's turn; used to decide when the guide arrow
    /// appears.
    /// </summary>
    private float nonTouchTime = 0f;

    /// <summary>
    /// While set, both DirectionCheck overloads replace the incoming touch with lockInputTouchPos,
    /// which freezes the aim.
    /// </summary>
    private bool directionAngleLock = false;

    public bool DirectionAngleLock
    {
        get { return directionAngleLock; }
        set
        {
            directionAngleLock = value;
        }
    }

    /// <summary>
    /// Tutorial mode in which a release only throws when the tutorial step and gauge timing match.
    /// </summary>
    private bool throwLock = false;

    public bool ThrowLock
    {
        get { return throwLock; }
        set { throwLock = value; }
    }

    //テスト
    [SerializeField]
    private Text touchPosCheckText;

    /// <summary>
    /// プレイヤー初期化処理
    /// </summary>
    public void Initialize()
    {
        // Stats must be loaded before PlayerChange works out throw power, curve and gauge speed
        // from them.
        DirectionAngleLock = false;
        PlayerParaSet();
        PlayerChange();
        gaugeGuideArrowU.SetActive(false);
    }


    /// <summary>
    /// インプットのvector3を受け取ってボール左右移動・投げる時の方向指定の今の座標取得
    /// </summary>
    /// <param name="touchPos">タッチ座標</param>
    public void PlayerUpdate(Vector3 touchPos, bool isBOT, bool myTurn)
    {
        // Runs every frame before movement so the throw state is current.
        DirectionChange(touchPos, isBOT);

        //左右移動の入力確認

        if (ballMove)
        {
            // Only the side whose turn it is reads the raw touch; otherwise worldInputPos comes
            // from BotBallMoveUpdate or ReceiveEnemyPlayer.
            if(operationIsPlayer1 == player1)
            {
                worldInputPos = canvasCamera.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0f));
            }

            // Left of the anchor moves left, right of it moves right, and exactly on it stops both
            // directions.
            if (worldInputPos.x < moveTouchPos.x)
            {
                ball.LeftMoveStart();
                ball.RightMoveEnd();
            }
            else if (moveTouchPos.x < worldInputPos.x)
            {
                ball.LeftMoveEnd();
                ball.RightMoveStart();
            }
            else
            {
                ball.LeftMoveEnd();
                ball.RightMoveEnd();
            }
        }
        else if (myTurn && !touchStart)    // ターン中に一定間隔入力されないとガイドを表示、ガイド表示中じゃなければ時間加算
        {
            // Counts only while neither moving nor throwing; BallMoveCheck and DirectionCheck
            // reset it.
            nonTouchTime += Time.deltaTime;

            if(nonTouchTime >= gaugeGuideWaitTime && !gaugeGuideArrowU.activeSelf && !GameController.isTutorial)
            {
                gaugeGuideArrowU.SetActive(true);
            }
        }

    }

    [SerializeField]
    private float gaugeGuideWaitTime = 5f; // 一定時間下記処理を入力しないと表示

    /// <summary>
    /// Starts or re-anchors a throw: records the start point, works out the gauge line and marks
    /// the touch as started.
    /// </summary>
    public void DirectionCheck(Vector2 touchPos)
    {
        if (directionAngleLock)
        {
            touchPos = lockInputTouchPos;
        }

        //投げるポジションの始点座標を代入
        touchStartPos = touchPos;

        // Fallback world point used when no flick-max object is assigned.
        Vector3 GageStartPosVecPos = new Vector3(-25, -5, 10);

        if(flickMaxPos != null)
        {
            GageStartPosVecPos = flickMaxPos.transform.position;
        }

        // The gauge line lies four fifths of the way from this screen point to the touch start.
        // Example: start y 500 and point y 100 give (500-100)/5*4+100 = 420, so the gauge starts
        // once the finger drops 80 pixels.
        Vector2 gaugStartPos01 = canvasCamera.WorldToScreenPoint(GageStartPosVecPos);

        //ゲージがスタートする位置を計算式で求める。
        gageStartPos = (touchStartPos - gaugStartPos01) / 5 * 4 + gaugStartPos01;

        //終了座標は入力した座標
        touchEndPos = touchStartPos;

        //投げるフラグをオン
        touchStart = true;

        nonTouchTime = 0f;

        if (gaugeGuideArrowU.activeSelf) gaugeGuideArrowU.SetActive(false);
    }

    /// <summary>
    /// Per-frame throw handling: updates the end point, works out power and curve once the gauge
    /// runs, moves the ball model and squish effect, then starts or cancels the gauge depending on
    /// which side of the line the finger is.
    /// </summary>
    public void DirectionChange(Vector3 touchPos, bool isBOT)
    {
        if (touchStart)
        {
            touchEndPos = touchPos;

            // Power and curve are only worked out while the finger is below the gauge line.
            if(flickStart == true && touchEndPos.y <= gageStartPos.y)
            {
                DirectionMath();
            }
            else if (flickStart == false)
            {
                punipuniController.PuniSet(PunipuniController.PuniType.Start, gaugeMove.GetBallRigid.transform.position, gaugeMove.GetBallRigid.transform.position, addPower / AddPowerMax);
            }
            
            Vector3 tochEndWorldPos = canvasCamera.ScreenToWorldPoint(touchEndPos);
            Vector3 touchWorldStartPos = canvasCamera.ScreenToWorldPoint(touchStartPos);
            float flickMaxPosVec = flickMaxPos.transform.position.y;
            // Drag distance in world units, scaled so the whole start-to-flick-max distance equals
            // AddPowerMax; then divided by AddPowerMax to give BallModelMove a ratio from 0 to 1.
            float backPlayerMoveSpeed = (touchWorldStartPos.y - tochEndWorldPos.y) / Mathf.Abs(((flickMaxPosVec - touchWorldStartPos.y) / AddPowerMax));
            backPlayerMoveSpeed = Mathf.Clamp(backPlayerMoveSpeed, 0f, AddPowerMax);

            gaugeMove.BallModelMove(touchPos, backPlayerMoveSpeed / AddPowerMax);

            ball.PredictionPosCheck();
            punipuniController.PuniSet(PunipuniController.PuniType.Update, cursor.transform.position, gaugeMove.GetBallRigid.transform.position, addPower / AddPowerMax);
        }

        //ゲージを始める
        if (touchEndPos.y < touchStartPos.y && flickStart == false && touchStart == true)
        {
            // Going below the line starts the gauge; above it, the horizontal start follows the
            // finger unless the aim is locked.
            if(touchEndPos.y < gageStartPos.y)
            {
                flickStart = true;       //ゲージスタート
                gameController.FlickGageStart();
                punipuniController.PuniSet(PunipuniController.PuniType.Start, cursor.transform.position, gaugeMove.GetBallRigid.transform.position, addPower / AddPowerMax);
            }
            else if(!DirectionAngleLock)
            {
                touchStartPos.x = touchPos.x;
            }
        }
        else if (touchEndPos.y >= gageStartPos.y && flickStart == true && !isBOT)
        {
            ThrowCancel(touchPos);
            gaugeMove.BallModelRigitChange(Vector3.zero);
        }

        // A Vector3 argument picks the aiming overload, which updates the sideways aim only while
        // the gauge has not started.
        DirectionCheck(touchPos);
    }

    /// <summary>
    /// Returns to the state before the gauge started but keeps touchStart, so the player can drag
    /// down again without lifting the finger.
    /// </summary>
    public void ThrowCancel(Vector3 touchPos)
    {
        flickStart = false;

        Vector3 startPos = touchPos;

        // Setting y to the start height makes the aim depend only on the sideways offset.
        startPos.y = touchStartPos.y;

        xThrowPower = gaugeMove.GetDirectionAngle(startPos);

        ball.XthrowPower = xThrowPower;
        // Power and curve go back to defaults, so a cancelled flick leaves nothing behind.
        ball.ThrowPower = ball.ThrowPowerDefault;
        ball.YTorque = 0f;
        gameController.FlickGageCancel();
        punipuniController.PuniSet(PunipuniController.PuniType.End, cursor.transform.position, gaugeMove.GetBallRigid.transform.position, addPower / AddPowerMax);
    }

    /// <summary>
    /// Also clears touchStart, which ends the whole throw and not just the gauge.
    /// </summary>
    public void ThrowCancelDirect(Vector3 touchPos)
    {
        touchStart = false;

        gaugeGuideArrowU.SetActive(false);

        ThrowCancel(touchPos);
    }

    private void DirectionMath()
    {
        // Angle of the drag in screen space, used for the curve below. Example: curvePower 16 and
        // a 45° down-left drag (angle -135°, tangent 1) give torque 1.6 / 1 = 1.6, and the model
        // gets 9.6; a straight-down drag has a huge tangent and gives almost no curve.
        float touchAngle = Mathf.Atan2(touchEndPos.y - touchStartPos.y,
                                       touchEndPos.x - touchStartPos.x);
        float checkGauge = touchEndPos.y - gageStartPos.y;

        // Power changes only while the finger is below the gauge line.
        if (Mathf.Sign(checkGauge) == -1f)
        {
            Vector3 tochEndWorldPos = canvasCamera.ScreenToWorldPoint(touchEndPos);
            Vector3 gageStartWorldPos = canvasCamera.ScreenToWorldPoint(gageStartPos);

            //Zパワーをタッチしているy座標の量で決める

            float flickMaxPosVec = flickMaxPos.transform.position.y;

            // Distance below the line, scaled so reaching the flick-max height equals AddPowerMax.
            // Example: line at world y 0, flick-max at y -10 and finger at y -4 give |-4 /
            // (-10/25)| = 10.
            addPower = Mathf.Abs((tochEndWorldPos.y - gageStartWorldPos.y) / ((flickMaxPosVec - gageStartWorldPos.y)  / AddPowerMax));

            addPower = Mathf.Clamp(addPower, 0f, AddPowerMax);
            //ゲージがMAXより大きくならないように制限する

            ball.ThrowPower = ball.ThrowPowerDefault + addPower;

            // Keeps the aim direction as power grows: the x power rises by the same ratio as the
            // total power.
            ball.XthrowPower = xThrowPower * (ball.ThrowPower / ball.ThrowPowerDefault);

                //ZpowerとXpowerの計算。初期化後、足すという形。

            gaugeMove.SetMoveAddSpeed = addPower;
        }

        //zから見たxの比率 * zの量
        ball.YTorque = (curvePower / 10) / Mathf.Tan(touchAngle);
                        //変化球の演算。

        gaugeMove.BallModelRigitChange(new Vector3(0f,0f,ball.YTorque * 6));

    }

    /// <summary>
    /// Pressing down starts a new throw: the gauge is marked stopped, its move speed is set to 0,
    /// and the Vector2 overload of DirectionCheck re-anchors the start.
    /// </summary>
    public void FlickThrowDown(Vector2 touchPos,bool revieve = false)
    {
        flickStart = false;
        gaugeMove.SetMoveAddSpeed = 0f;
        DirectionCheck(touchPos);
    }

    public void FlickThrowUp(bool receive = false)
    {

        touchStart = false;

        gaugeGuideArrowU.SetActive(false);

        gaugeMove.SetMoveAddSpeed = 0f;

        // A normal release only throws if the gauge was running; received releases and tutorial
        // locks take other paths.
        if (flickStart && !receive && !throwLock)
        {
            float checkValue = gaugeMove.GetGaugeDifference();

            gameController.FlickDetermine(checkValue);

            DirectionAngleLock = false;
        }

        else if(throwLock)
        {
            // In the locked tutorial, only step 4 with timing result 2 counts as a throw; anything
            // else tells the tutorial to step back and resets the ball and aim.
            if(tutorialManager.GetProgressNumber == 4 && gaugeMove.TimingNumberGet(true) == 2)
            {
                tutorialManager.TimingClearCheck = true;

                float checkValue = gaugeMove.GetGaugeDifference();

                gameController.FlickDetermine(checkValue);

                DirectionAngleLock = false;

            }
            else
            {
                tutorialManager.TutorialBackCheck = true;

                DirectionChange(lockInputTouchPos, false);
                gaugeMove.BallModelReset();
                ThrowCancel(lockInputTouchPos);
            }

        }

        // This cleanup runs on every release path; the squish end still uses addPower before it is
        // set to 0.
        flickStart = false;

        //punipuni無効化
        punipuniController.PuniSet(PunipuniController.PuniType.End, cursor.transform.position, gaugeMove.GetBallRigid.transform.position, addPower / AddPowerMax);

        gaugeMove.BallModelReset();
        addPower = 0f;
    }

    /// <summary>
    /// Moves the curve torque by 0.1 per call, kept within ±2; LeftCurve does the same in the other
    /// direction.
    /// </summary>
    public void RightCurve()
    {
        float curvePowerCheck = ball.YTorque;

        curvePowerCheck += 0.1f;

        if (curvePowerCheck > 2f) curvePowerCheck = 2f;

        ball.YTorque = curvePowerCheck;
    }

    public void LeftCurve()
    {
        float curvePowerCheck = ball.YTorque;

        curvePowerCheck -= 0.1f;

        if (curvePowerCheck < -2f) curvePowerCheck = -2f;

        ball.YTorque = curvePowerCheck;
    }


    /// <summary>
    /// Aiming overload: while the gauge has not started, saves the touch as lockInputTouchPos and
    /// turns its sideways offset into xThrowPower.
    /// </summary>
    public void DirectionCheck(Vector3 inputTouch)
    {
        if (directionAngleLock) {
            inputTouch = lockInputTouchPos;
        }

        if (flickStart == false && touchStart)
        {
            Vector3 startPos = inputTouch;

            lockInputTouchPos = inputTouch;

            startPos.y = touchStartPos.y;

            xThrowPower = gaugeMove.GetDirectionAngle(startPos);

            ball.XthrowPower = xThrowPower;
        }
    }

    /// <summary>
    /// Three modes: stop moving and hide the guide; start a local drag anchored at the touch; or,
    /// for received data, take the packed values, where x is the current position and y the anchor,
    /// matching the pair OperationSendData writes for number 1.
    /// </summary>
    public void BallMoveCheck(bool moveCheck, Vector3 touchPos, bool receive = false)
    {
        ballMove = moveCheck;
        if (!moveCheck)
        {
            ball.LeftMoveEnd();
            ball.RightMoveEnd();

            nonTouchTime = 0f;
            if (gaugeGuideArrowU.activeSelf) gaugeGuideArrowU.SetActive(false);
        }
        else if (!receive) {
            worldInputPos = canvasCamera.ScreenToWorldPoint(new Vector3(touchPos.x,touchPos.y));
            moveTouchPos = worldInputPos;

            nonTouchTime = 0f;
            if (gaugeGuideArrowU.activeSelf) gaugeGuideArrowU.SetActive(false);
        }
        else
        {
            moveTouchPos.x = touchPos.y;
            worldInputPos.x = touchPos.x;
        }
    }

    public void BotBallMoveUpdate(Vector3 worldPos)
    {
        worldInputPos = worldPos;
    }

    public void RightMoveStart()
    {
        ball.RightMoveStart();
    }

    public void RightMoveEnd()
    {
        ball.RightMoveEnd();
    }

    public void LeftMoveStart()
    {
        ball.LeftMoveStart();
    }

    public void LeftMoveEnd()
    {
        ball.LeftMoveEnd();
    }

    /// <summary>
    /// ゲーム開始時に必要な処理
    /// </summary>
    public void PlayerChange()
    {
        // Uses the operating side's stats. Example: power 15 gives 38+15 = 53 default throw power;
        // control 10 gives gauge speed 25-10 = 15, so more control slows the gauge.
        nonTouchTime = 0f;
        gaugeGuideArrowU.SetActive(false);

        if (operationIsPlayer1)
        {
            ball.ThrowPowerDefault = defaultThrowPower + throwPowerIsPlayer1;
            curvePower = defaultCurve + curvePowerIsPlayer1;
            gaugeMove.MoveSpeed = defaultControl - controlIsPlayer1;
        }
        else
        {
            ball.ThrowPowerDefault = defaultThrowPower + throwPowerIsPlayer2;
            curvePower = defaultCurve + curvePowerIsPlayer2;
            gaugeMove.MoveSpeed = defaultControl - controlIsPlayer2;
        }

    }
    public void PlayerParaSet()
    {
        // Both arrays need at least four entries, in the order power, curve, control, imagination.
        float[] player1Parameter = PlayerParameter.Player1Parameter;
        float[] player2Parameter = PlayerParameter.Player2Parameter;

        throwPowerIsPlayer1 = player1Parameter[0];
        curvePowerIsPlayer1 = player1Parameter[1];
        controlIsPlayer1 = player1Parameter[2];
        imaginationPlayer1 = player1Parameter[3];

        throwPowerIsPlayer2 = player2Parameter[0];
        curvePowerIsPlayer2 = player2Parameter[1];
        controlIsPlayer2 = player2Parameter[2];
        imaginationPlayer2 = player2Parameter[3];


        // The tutorial replaces only player 1's stats with fixed values.
        if (GameController.isTutorial)
        {
            throwPowerIsPlayer1 = 0f;
            curvePowerIsPlayer1 = 15f;
            controlIsPlayer1 = 15f;
            imaginationPlayer1 = 15f;
        }

    }

    private float defaultThrowPower = 38;
    private float defaultCurve = 1;
    private float defaultControl = 25;
    private float defaultImagination = 5;

    [SerializeField]
    private float curvePowerIsPlayer1 = 15;
    [SerializeField]
    private float controlIsPlayer1 = 10;
    [SerializeField]
    private float imaginationPlayer1 = 8;

    [SerializeField]
    private float throwPowerIsPlayer2 = 15;
    [SerializeField]
    private float imaginationPlayer2 = 15; 


    // 通信用
    public string OperationSendData(Vector2 inputTouchPos,int sendNumber)
    {
        // Produces "a,b_touch_move_number_", plus a gauge-difference section for number 0. Number
        // 0 sends the touch as a fraction of the screen size, 1 sends the sideways pair, 2 to 6
        // send the ball position, and any other number sends "0,0".
        string sendString = string.Empty;

        // 送る座標
        if(sendNumber == 0)
        {
            float touchPosX = inputTouchPos.x / Screen.width;
            float touchPosY = inputTouchPos.y / Screen.height;
            sendString += touchPosX.ToString(CultureInfo.InvariantCulture) + "," + touchPosY.ToString(CultureInfo.InvariantCulture) + "_";
        }
        else if(sendNumber == 1)
        {
            sendString += worldInputPos.x.ToString(CultureInfo.InvariantCulture) + "," + moveTouchPos.x.ToString(CultureInfo.InvariantCulture) + "_";
        }
        else if(sendNumber == 2)
        {
            sendString += ball.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + ball.transform.position.y.ToString(CultureInfo.InvariantCulture) + "_";
        }
        else if(3 <= sendNumber && sendNumber <= 6)
        {
            sendString += ball.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + ball.transform.position.y.ToString(CultureInfo.InvariantCulture) + "_";
        }
        else
        {
            sendString += "0,0_";
        }

        // 投げる送信（送信確認用フラグ）

        if (touchStart)
        {
            // These flags let the receiver spot press and release by comparing them with its own
            // touchStart and ballMove.
            sendString += "1_";
        }
        else {
            sendString += "0_";
        }

        // 左右移動送信（送信確認用フラグ）

        if (ballMove)
        {
            sendString += "1_";
        }
        else
        {
             sendString += "0_";
        }

        //何を送ってるか？

        sendString += sendNumber.ToString() + "_";

        if(sendNumber == 0)
        {
            string sendGaugeDifferece = gaugeMove.SendDiffereceGet();

            sendString += sendGaugeDifferece + "_";
        }

        return sendString;
    }
    /// <summary>
    /// 通信時に必要な変数を受け取って相手に反映させる処理
    /// </summary>
    /// <param name="checkPos">座標</param>
    /// <param name="touchCheck">投げる入力</param>
    /// <param name="ballMoveCheck">左右ボールの移動入力</param>
    /// <param name="operationNumber">送った事の識別</param>
    public void ReceiveEnemyPlayer(Vector2 checkPos, bool touchCheck, bool ballMoveCheck, int operationNumber)
    {

        // Case 0 replays press and release; 1 replays the start, stop or position of a sideways
        // drag; 2 sets the ball position after a move; 3 to 6 start or end a move, and 4 and 6
        // also set the position.
        switch (operationNumber) {

            case 0:
                if(touchStart == false && touchCheck == true)
                {
                    gameController.ReceiveTouchStart();
                    FlickThrowDown(checkPos, true);
                }
                else if(touchStart == true && touchCheck == false)
                {
                    flickStart = false;
                    FlickThrowUp(true);
                }
                break;
            case 1:
                if(ballMove == true && ballMoveCheck == false)
                {
                    gameController.ReceiveTouchStart();
                    BallMoveCheck(ballMoveCheck, checkPos,true);
                }
                else if(ballMove == false && ballMoveCheck == true)
                {
                    BallMoveCheck(ballMoveCheck, checkPos,true);
                }
                else if(ballMoveCheck == true)
                {
                    worldInputPos.x = checkPos.x;
                }
                break;
            case 2:
                gameController.ReceiveTouchStart();
                BallMoveCheck(ballMoveCheck, Vector2.zero, true);

                ball.transform.position = new Vector3(checkPos.x, checkPos.y,ball.transform.position.z);
                break;
            case 3:
                ball.RightMoveStart();
                break;
            case 4:
                ball.RightMoveEnd();

                ball.transform.position = new Vector3(checkPos.x, checkPos.y, ball.transform.position.z);
                break;
            case 5:
                ball.LeftMoveStart();
                break;
            case 6:
                ball.LeftMoveEnd();
                ball.transform.position = new Vector3(checkPos.x, checkPos.y, ball.transform.position.z);
                break;
        }

        // Any change of position or movement refreshes the landing prediction.
        if(2 <= operationNumber && operationNumber <= 6)
        {
            ball.PredictionPosCheck();
        }

        
        // Stored last, so the comparisons above see the previous state.
        ballMove = ballMoveCheck;
    }

}
