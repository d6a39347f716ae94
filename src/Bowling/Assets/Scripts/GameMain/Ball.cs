/*
 * Moves the bowling ball along a predicted path. Before a throw, aiming input shifts the ball
 * sideways, and PredictionPosCheck rebuilds checkPosCount points from the throw power, sideways
 * power, spin and lane oil, drawing the visible part as a line. Throw then steps the ball between
 * consecutive points by lerping in BallFixedUpdate while spinning the model. This continues until
 * the last point, or until a pin, slope or gutter contact hands motion over to physics through
 * CollisionAction. BallUpdate and BallFixedUpdate are not Unity messages, so they run only when
 * called from outside, and BallPrepare resets everything for the next throw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ball : MonoBehaviour
{
    [SerializeField]
    private Rigidbody myRD = null;
    [SerializeField]
    private DummyBallModel ballModel = null;
    private GameController gameController;
    private bool gutter = false;
    public bool GetGutter { get { return gutter; } }
    private bool pinHit = false;
    public bool GetPinHit { get { return pinHit; } }

    private Vector3 defaultPosition = Vector3.zero;
    private Vector3 defaultAngle = Vector3.zero;
    private BallMst[] balMasts;

    public Renderer BallModel { get { return ballModel.meshRenderer; } }

    /// <summary>
    /// Multiplier on YTorque for the model's initial z spin in Throw.
    /// </summary>
    private float ytorqueAnguler = 6.0f;
    private float throwAnguler = 3.0f;
    /// <summary>
    /// Cap on the model's x spin during a throw; Throw sets it from ThrowPower.
    /// </summary>
    private float throwMaxAnguler = 0;

    [SerializeField]
    private GameObject positionCheckObjeParent = null;
    [SerializeField]
    private GameObject positionCheckObje;
    [SerializeField]
    private LineRenderer ballLineRenderer;
    public LineRenderer BallLineRenderer { get { return ballLineRenderer; } }
    [SerializeField]
    private float linePosY = 0.1f;
    [SerializeField]
    private Material lineRendererMat1;
    [SerializeField]
    private Material lineRendererMat2;
    [SerializeField]
    private GameObject ballLineCursor;

    private List<GameObject> positionChecks = new List<GameObject>();
    private List<Vector3> movePositonList = new List<Vector3>();
    /// <summary>
    /// Number of predicted points, which also sizes movePositonList and the line.
    /// </summary>
    private int checkPosCount = 30;
    /// <summary>
    /// Used both as the time step between predicted points and as the step count in RigitPosCheck.
    /// </summary>
    private float frameCheck = 5f;
    /// <summary>
    /// Scales how fast the curve force grows with time in RigitPosCheck.
    /// </summary>
    private float massRotaionCheck = 0.1f;

    /// <summary>
    /// Predicted points with z beyond this are not drawn.
    /// </summary>
    private float invisibleDistance = 19;
    public float InvisibleDistance { get { return invisibleDistance; } set { invisibleDistance = value; } }
    /// <summary>
    /// Highest predicted index with z at or below 17.5; GetHitTime turns it into seconds.
    /// </summary>
    private int ArrivalCount = 0;
    public bool MoveSkip { get { return moveSkip; } set { moveSkip = value; } }
    /// <summary>
    /// Highest predicted index with z under 10; MovePosCheck jumps there once when MoveSkip is set.
    /// </summary>
    private int skipNumber = 0;
    private bool moveSkip = false;

    private float throwPowerDefault = 50f;
    public float ThrowPowerDefault { get { return throwPowerDefault; } set { throwPowerDefault = value; } }
    [SerializeField]
    private float throwPower = 50f;
    public float ThrowPower { get { return throwPower; } set { throwPower = value; } }

    private float xthrowPower = 0f;
    public float XthrowPower { get { return xthrowPower; } set { xthrowPower = value; } }
    private float xTorque = 0f;
    public float XTorque { get { return xTorque; } set { xTorque = value; } }
    private float yTorque = 0f;
    public float YTorque { get { return yTorque; } set { yTorque = value; } }

    private bool throwCheck = false;
    public bool GetThrow { get { return throwCheck; } }
    private bool throwEnd = false;
    public bool GetThrowEnd { get { return throwEnd; } }
    private bool cameraStop = false;
    public bool CamerStop { get { return cameraStop; } set { cameraStop = value; } }

    private Vector3 moveStartPos = Vector3.zero;
    private Vector3 moveEndPos = Vector3.zero;
    private bool rightMoveCheck = false;
    private bool leftMoveCheck = false;
    private float moveTime = 0;
    [SerializeField]
    private float moveEndTime = 3.5f;
    private float moveCheckTime = 0;
    private int movePosNumber = 0;
    private bool addVelocity = false;
    private float oil = 0f;
    private bool moveLock = false;
    public bool MoveLock { get { return moveLock; } set { moveLock = value; } }

    private bool planeHitCheck = false;
    private bool pinSeCheck = false;
    private bool gutterFallSeCheck = false;

    private void Awake()
    {
        MoveLock = false;
        // Prefills the list and the line with zero points, because PredictionPosCheck writes by
        // index and never adds.
        for (int i = 0; i < checkPosCount; i++)
        {
            movePositonList.Add(new Vector3(0, 0, 0));

            ballLineRenderer.positionCount = checkPosCount;
            ballLineRenderer.SetPosition(i, new Vector3(0, 0, 0));
        }

        defaultPosition = transform.position;
        defaultAngle = transform.localEulerAngles;
        balMasts = MstDatas.BallMsts;

        // Raised so the spins set in Throw and BallFixedUpdate are not clamped by the default
        // limit.
        ballModel.ballModelRigit.maxAngularVelocity = 100000f;
    }

    public void Initialize(GameController gameController)
    {
        this.gameController = gameController;
    }

    public void BallFixedUpdate()
    {
        if(throwCheck == true)
        {
            moveTime += Time.deltaTime;

            // Lerps x and z between the segment ends but keeps the current y; the fraction reaches
            // 1 after moveCheckTime.
            transform.position = Vector3.Lerp(new Vector3(moveStartPos.x, transform.position.y, moveStartPos.z), new Vector3(moveEndPos.x, transform.position.y, moveEndPos.z), moveTime / moveCheckTime);
            // At the end of a segment the timer restarts and the next segment loads; the overshoot
            // time is dropped.
            if(moveTime > moveCheckTime)
            {
                moveTime = 0;
                MovePosCheck();
            }

            // Spin grows toward throwMaxAnguler in steps scaled by the oil at the current spot;
            // e.g. a cap of 50 with oil 4.5 adds 25 per step. With oil 0 it never grows.
            if(ballModel.ballModelRigit.angularVelocity.x < throwMaxAnguler)
            {
                var angularVelocity = ballModel.ballModelRigit.angularVelocity;
                var nowOil = OilArea.OilCheck(transform.position);
                angularVelocity.x += throwMaxAnguler * (nowOil / 9);
                if (angularVelocity.x > throwMaxAnguler) angularVelocity.x = throwMaxAnguler;

                ballModel.ballModelRigit.angularVelocity = angularVelocity;
            }
        }
    }

    public void BallUpdate()
    {
        // Sideways speed of 0.3 local units per second.
        float moveCheck = 0.3f * Time.deltaTime;

        if (moveLock == false)
        {
            // Right wins when both directions are active; x stays within ±0.4, and the path is
            // re-predicted after each step.
            if (Input.GetKey(KeyCode.RightArrow) || rightMoveCheck == true)
            {
                var value = Mathf.Clamp(transform.localPosition.x + moveCheck, -0.4f, 0.4f);
                transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
                PredictionPosCheck();
            }
            else if (Input.GetKey(KeyCode.LeftArrow) || leftMoveCheck == true)
            {
                var value = Mathf.Clamp(transform.localPosition.x - moveCheck, -0.4f, 0.4f);
                transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
                PredictionPosCheck();
            }
        }

        // The cursor spins at 100 degrees per second even while movement is locked.
        ballLineCursor.transform.Rotate(new Vector3(0, 100 * Time.deltaTime, 0));
    }

    /// <summary>
    /// Pin and slope contacts end the scripted move; the first plane contact since Throw plays the
    /// landing and rolling sounds.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Pin")
        {
            CollisionAction();

            pinHit = true;

            // The crash sound and the delayed PinHitCount happen once per throw, until BallPrepare
            // clears pinSeCheck.
            if (pinSeCheck == false)
            {
                StartCoroutine(PlaySEPin());
                pinSeCheck = true;

                SoundManager.PlaySe(SoundName.Se.SE_crashpin);
            }
        }

        if (collision.gameObject.tag == "Slope")
        {
            CollisionAction();
        }

        if (collision.gameObject.tag == "Plane")
        {
            if (planeHitCheck == false)
            {
                planeHitCheck = true;

                SoundManager.PlaySe(SoundName.Se.SE_ballonlane);
                SoundManager.PlaySe(SoundName.Se.SE_ballroll);
            }
        }
    }

    /// <summary>
    /// Reports the pin hit to the controller one second after the first pin contact, so Initialize
    /// must have run.
    /// </summary>
    IEnumerator PlaySEPin()
    {
        yield return new WaitForSeconds(1f);

        gameController.PinHitCount();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Garter")
        {
            CollisionAction();

            gutter = true;
            cameraStop = true;

            // Entries past z 18 play the fall sound once, and only at z 19 or more. Entries at z
            // 18 or less play the in-gutter sound every time.
            if(transform.position.z > 18)
            {
                if (gutterFallSeCheck == false)
                {
                    if (transform.position.z >= 19)
                    {
                        gutterFallSeCheck = true;

                        SoundManager.PlaySe(SoundName.Se.SE_gutter);
                    }
                }
            }
            else
            {
                SoundManager.PlaySe(SoundName.Se.SE_ballingutter);
            }
        }
    }

    /// <summary>
    /// Ends the scripted move and, once per throw, frees the model and gives the body the current
    /// segment's speed, so physics carries on from there.
    /// </summary>
    private void CollisionAction()
    {
        throwCheck = false;
        throwEnd = true;

        // Later contacts after the first leave velocity alone until BallPrepare clears
        // addVelocity.
        if (addVelocity == true) return;

        ballModel.ballModelRigit.isKinematic = false;
        addVelocity = true;
        // Segment vector times 1/moveCheckTime is the scripted speed; e.g. a 0.35 z segment over
        // about 0.117 s gives about 3 units per second.
        var playTime = 1.0f / moveCheckTime;
        // If the segment has no z change, the body's velocity is left as it is.
        if (moveEndPos.z - moveStartPos.z != 0)
        {
            myRD.velocity = (moveEndPos - moveStartPos) * playTime;
        }

        SoundManager.StopSe(SoundName.Se.SE_ballroll.ToString());
    }

    IEnumerator GutterCheck()
    {
        yield return new WaitForSeconds(3f);

        gutter = true;
    }

    public void Throw()
    {
        // Ignored while a throw is already running.
        if (throwCheck == true) return;

        // Re-predicts first, so the path matches the latest power and spin values.
        PredictionPosCheck();

        planeHitCheck = false;

        myRD.useGravity = true;

        moveTime = 0;
        movePosNumber = 0;
        // moveEndTime is split evenly by point count; e.g. 3.5 s over 30 points gives about 0.117
        // s per segment.
        moveCheckTime = moveEndTime / movePositonList.Count;

        // Loads the first segment before throwCheck lets BallFixedUpdate move the ball.
        MovePosCheck();

        throwCheck = true;
        ballModel.gameObject.SetActive(true);

        // Initial spin is about z from YTorque; x spin is added later in BallFixedUpdate, up to
        // ThrowPower.
        ballModel.ballModelRigit.angularVelocity = new Vector3(0, 0, YTorque * ytorqueAnguler);
        throwMaxAnguler = ThrowPower;
    }

    public void BallLineOff()
    {
        ballLineRenderer.gameObject.SetActive(false);
    }

    private void MovePosCheck()
    {
        // Reaching the last point ends the scripted move just as a collision would.
        if (movePosNumber >= movePositonList.Count - 1)
        {
            CollisionAction();
            return;
        }

        if (moveSkip == true)
        {
            movePosNumber = skipNumber;
            moveSkip = false;
        }

        moveStartPos = movePositonList[movePosNumber];

        movePosNumber++;

        moveEndPos = movePositonList[movePosNumber];
    }

    public void PredictionPosCheck()
    {
        Vector3 pos = Vector3.zero;
        Vector3 visiblePos = Vector3.zero;
        float cursorX = 0f;
        oil = 0;

        // Each point builds on point i - 1, so the order matters. Point 0 gets no displacement and
        // sits at the ball's x and z.
        for (int i = 0; i < checkPosCount; i++)
        {
            pos = RigitPosCheck(new Vector3(XthrowPower, 0.0f, ThrowPower), -YTorque, myRD.mass, i * frameCheck, transform.position, i - 1);

            // The line is cut to i + 1 positions and drawn at linePosY only for points within
            // InvisibleDistance.
            if(pos.z <= InvisibleDistance)
            {
                visiblePos = pos;

                if(ballLineRenderer.positionCount != i + 1)
                {
                    ballLineRenderer.positionCount = i + 1;
                }

                ballLineRenderer.SetPosition(i, new Vector3(visiblePos.x, linePosY, visiblePos.z));
            }

            if (pos.z <= 17.5f) ArrivalCount = i;

            movePositonList[i] = pos;

            if (pos.z < 10)
            {
                skipNumber = i;
            }

            // The cursor follows point 0, which is the ball's current x.
            if(i == 0)
            {
                cursorX = visiblePos.x;
            }
        }

        ballLineCursor.transform.position = new Vector3(cursorX, ballLineCursor.transform.position.y, ballLineCursor.transform.position.z);
    }

    /// <summary>
    /// Predicts one point as the previous point plus (force, with an oil-scaled curve added to x) /
    /// mass * fixedDeltaTime * frameCheck; e.g. z force 50, mass 7, fixedDeltaTime 0.02 and step 5
    /// advance z by about 0.714. The oil total builds across calls, so this relies on
    /// PredictionPosCheck resetting it and calling in order.
    /// </summary>
    public Vector3 RigitPosCheck(Vector3 force, float torque, float mass, float time, Vector3 startPosition, int oneBeforeNumber)
    {
        var v = transform.position;
        var force2 = force;
        float count = 0;

        if (oneBeforeNumber >= 0)
        {
            v = movePositonList[oneBeforeNumber];

            var beforeOil = OilArea.OilCheck(movePositonList[oneBeforeNumber]);

            // Each earlier point adds a tenth of its oil, so the curve keeps growing along the
            // path.
            oil += beforeOil / 10;
            var curve = torque * oil;
            // time is i * frameCheck, so later points bend more.
            force2 = force + new Vector3(curve, 0, 0) * (time * massRotaionCheck);
            count = frameCheck;
        }

        var p = (force2) / mass * Time.fixedDeltaTime;
        var add = p * count;
        var p2 = v + add;
        p2.y = 0.385f;

        return p2;
    }

    /// <summary>
    /// Maps ArrivalCount out of 30 onto 3.5 s; e.g. index 24 gives 2.8 s.
    /// </summary>
    public float GetHitTime()
    {
        float time = 0;

        float getWeight = (float)ArrivalCount / 30;

        time = 3.5f * getWeight;

        return time;
    }

    /// <summary>
    /// Starts are refused during a throw, but the matching End methods always clear the flags.
    /// </summary>
    public void RightMoveStart()
    {
        if (throwCheck == true) return;

        rightMoveCheck = true;
    }
    public void RightMoveEnd()
    {
        rightMoveCheck = false;
    }
    public void LeftMoveStart()
    {
        if (throwCheck == true) return;
        leftMoveCheck = true;
    }
    public void LeftMoveEnd()
    {
        leftMoveCheck = false;
    }

    public void XPosSet(float xPos)
    {
        transform.position = new Vector3(xPos, transform.position.y, transform.position.z);
    }

    public float XPosCheck()
    {
        return transform.position.x;
    }

    /// <summary>
    /// Clears the per-throw flags, physics state and transform, hides the model and shows the line
    /// after 0.1 s.
    /// </summary>
    public void BallPrepare()
    {
        SoundManager.StopSe(SoundName.Se.SE_ballingutter.ToString());
        pinSeCheck = false;
        gutterFallSeCheck = false;

        MoveLock = false;

        moveSkip = false;

        pinHit = false;

        myRD.useGravity = false;
        gutter = false;
        throwCheck = false;
        throwEnd = false;
        addVelocity = false;
        ballModel.ballModelRigit.isKinematic = false;
        ballModel.ballModelRigit.angularVelocity = Vector3.zero;

        ballModel.transform.localEulerAngles = Vector3.zero;

        myRD.velocity = Vector3.zero;
        myRD.angularVelocity = Vector3.zero;
        // Power and spin are reset before PredictionPosCheck, so the new line uses default values.
        ThrowPower = ThrowPowerDefault;
        XthrowPower = 0f;
        XTorque = 0f;
        YTorque = 0f;
        transform.position = defaultPosition;
        transform.localEulerAngles = defaultAngle;

        StartCoroutine(BallLineRendererRoutine());

        PredictionPosCheck();

        ballModel.gameObject.SetActive(false);

        cameraStop = false;
    }

    IEnumerator BallLineRendererRoutine()
    {
        yield return new WaitForSeconds(0.1f);
        ballLineRenderer.gameObject.SetActive(true);
    }

    public void BallChange(bool isPlayer1)
    {
        // Ball ids are 1-based; master index is id - 1.
        var ballId = PlayerParameter.Player1BallID - 1;
        if (isPlayer1 == false) ballId = PlayerParameter.Player2BallID - 1;

        transform.localScale = new Vector3(balMasts[ballId].size, balMasts[ballId].size, balMasts[ballId].size);
        // Mass is pond * 0.453592; e.g. 14 gives about 6.35.
        myRD.mass = balMasts[ballId].pond * 0.453592f;

        ModelInformation.BallMaterialChange(ballModel.meshRenderer, ballId);
    }

    public void BallLineRendererChange(bool myTurn)
    {
        // Material 1 on the player's own turn, material 2 otherwise.
        var mat = lineRendererMat1;
        if (myTurn == false) mat = lineRendererMat2;

        ballLineRenderer.material = mat;
    }
}
