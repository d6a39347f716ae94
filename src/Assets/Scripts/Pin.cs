/*
 * Per-pin behaviour. After PinSet links the ball, PinUpdate frees the pin to physics once the ball
 * is thrown, and when the throw ends it marks the pin dropped if tilted 35 degrees or more, or if
 * it has left the floor. Collision and trigger handlers play sounds only once the ball is past z
 * 15. For sync, GetSendData writes a snapshot string; on the receiving side ReceivePosSet queues
 * snapshots, which ReceiveMoveStart plays back in 0.16-second lerps before handing the pin back to
 * physics. PinPrepare resets all of this before each throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Pin : MonoBehaviour
{
    /// - 汎用物

    private Ball ball = null;

    /// - 呼び出し物

    [SerializeField] private Rigidbody myRD = null;

    /// - 変数

    private bool moveCheck = false;
    private int pinNumber = 0;
    private bool drop = false;
    private int hitCount = 0;
    private bool hitSePlay = false;
    private bool receiveMove = false;
    private float moveTime = 0;
    /// <summary>
    /// While true, neither the tilt check nor leaving the floor marks the pin dropped.
    /// </summary>
    private bool nonHitJudgment = false;
    private Vector3 defaultLocalPosition = Vector3.zero;

    public Vector3 center = new Vector3(0, -0.2f, 0);

    private SoundName.Se[] pinToPinSes = new SoundName.Se[2] { SoundName.Se.SE_crashpin_low, SoundName.Se.SE_crashpin };
    private SoundName.Se[] pinToFloorSes = new SoundName.Se[2] { SoundName.Se.SE_crashfloor_low, SoundName.Se.SE_crashfloor };
    private SoundName.Se[] pinToOtherSes = new SoundName.Se[1] { SoundName.Se.SE_crashothers_low };

    /// -リプレイ用変数
    private Vector3 moveStartPos    = Vector3.zero;
    private Vector3 moveEndPos      = Vector3.zero;
    private Vector3 angleStartPos = Vector3.zero;
    private Vector3 angleEndPos   = Vector3.zero;
    //                      最大時間
    private float maxMoveTime = 0.16f;
    /// <summary>
    /// -1 until ReceiveMoveStart; after that, the index of the snapshot being moved to.
    /// </summary>
    private int receiveNumber = -1;

    private List<Vector3> receivePosList    = new List<Vector3>();
    private List<Vector3> receiveAngleList  = new List<Vector3>();
    private List<Vector3> receiveVelocityList = new List<Vector3>();
    private List<bool>    receiveHitCheckList = new List<bool>();

    /// - 関数

    /// - ピン番号の取得
    /// - public
    public int GetPinNumber { get { return pinNumber; } }
    public bool Drop { get { return drop; } set { drop = value; } }
    public bool HitSePlay { get { return hitSePlay; } set { hitSePlay = value; } }
    public bool SetNonHitJudment { set { nonHitJudgment = value; } }

    private void Awake()
    {
        // Replaces the serialized reference with this object's own Rigidbody.
        myRD = GetComponent<Rigidbody>();
        defaultLocalPosition = transform.localPosition;

        // Applies the public center field, by default 0.2 below the pivot.
        myRD.centerOfMass = center;
    }

    public void PinUpdate()
    {
        if (ball.GetThrow && !moveCheck)										//	自身がセットされているボールが投げられれば
        {
            moveCheck = true;
            myRD.isKinematic = false;
            myRD.useGravity = true;
        }

        // Playback runs only after ReceiveMoveStart has set the index to 0 or more.
        if ( receiveMove && receiveNumber >= 0 ) { ReceiveMove(); }

        if (ball.GetThrowEnd && !drop && !nonHitJudgment)                                        //	自身がセットされているボールが投げられ止まれば
        {
            //  x,zの角度が、３５度以上だったら
            float xCheck = transform.localEulerAngles.x;
            float zCheck = transform.localEulerAngles.z;

            // Converts to signed degrees, so x 350 becomes -10; with z 30 the sum is 40 and the
            // pin counts as dropped.
            if (zCheck > 180) { zCheck -= 360; }
            if (xCheck > 180) { xCheck -= 360; }

            if ( Mathf.Abs(xCheck) + Mathf.Abs(zCheck) >= 35) { drop = true; }
        }
    }

    /// <summary>
    /// Driven from PinUpdate with Time.deltaTime, so progress follows frame time.
    /// </summary>
    private void ReceiveMove()
    {
        //  方向、角度 が移動している
        moveTime += Time.deltaTime;
        float movePercent = moveTime / maxMoveTime;

        //  移動アクション
        transform.position = Vector3.Lerp(moveStartPos, moveEndPos, movePercent);

        // Reaching y 0 also ends the current step early.
        if (movePercent >= 1 || transform.position.y <= 0)
        {
            receiveNumber++;

            // With snapshots exhausted, the pin leaves kinematic mode and keeps the last step's
            // speed: 0.08 units in 0.16 s gives 0.5 per second. This is skipped when the step had
            // no z movement.
            if (receiveNumber < 0 || receivePosList.Count <= receiveNumber)
            {
                myRD.isKinematic = false;

                receiveMove = false;
                moveTime = 0;

                //  フレームごとの計算を秒ごとにして、取る
                float posToSecond = 1.0f / maxMoveTime;

                if ( moveEndPos.z - moveStartPos.z != 0 ) { myRD.velocity = (moveEndPos - moveStartPos) * posToSecond; }
            }
            else
            {
                ReceiveMoveCheck();
            }
        }
    }

    /// <summary>
    /// Queues one snapshot, ignoring hit snapshots once the pin has dropped here. If playback has
    /// begun, ReceiveMoveCheck runs at once, which also resumes playback that had run out of
    /// snapshots.
    /// </summary>
    public void ReceivePosSet(Vector3 pos, Vector3 velocity, Vector3 angle, bool hitCheck)
    {
        if (hitCheck && drop) { return; }

        receivePosList.Add(pos);
        receiveAngleList.Add(angle);
        receiveVelocityList.Add(velocity);
        receiveHitCheckList.Add(hitCheck);

        if (receiveNumber >= 0) { ReceiveMoveCheck(); }
    }

    public void ReceiveMoveStart()
    {
        receiveNumber = 0;
        ReceiveMoveCheck();
    }

    /// <summary>
    /// Starts the step toward snapshot receiveNumber from the current pose, and returns unchanged
    /// when the index is outside the list.
    /// </summary>
    public void ReceiveMoveCheck()
    {
        //  インデックスがリストを超えてないかどうかのチェック
        if ( receiveNumber < 0 || receivePosList.Count <= receiveNumber) { return; }

        moveTime = 0;

        moveStartPos = transform.position;
        moveEndPos   = receivePosList[receiveNumber];

        angleStartPos = transform.eulerAngles;

        Vector3 angle = receiveAngleList[receiveNumber];
        // Converts to signed degrees; any axis within 10 degrees of its current value keeps that
        // value, so small differences do not jolt the rotation.
        if (angle.x >= 180) { angle.x -= 360; }
        if (angle.y >= 180) { angle.y -= 360; }
        if (angle.z >= 180) { angle.z -= 360; }

        float clampRange = 10;
        if (Mathf.Abs(angleStartPos.x - angle.x) <= clampRange) { angle.x = angleStartPos.x; }
        if (Mathf.Abs(angleStartPos.y - angle.y) <= clampRange) { angle.y = angleStartPos.y; }
        if (Mathf.Abs(angleStartPos.z - angle.z) <= clampRange) { angle.z = angleStartPos.z; }

        angleEndPos  = angle;
        
        // Snapshots not flagged as hits take the sent velocity and rotation at once; hit snapshots
        // zero the velocity and leave rotation as is.
        if(!receiveHitCheckList[receiveNumber])
        {
            myRD.velocity = receiveVelocityList[receiveNumber];
            myRD.angularVelocity = Vector3.zero;

            transform.eulerAngles = angle;
        }
        else
        {
            myRD.velocity = Vector3.zero;
        }

        moveTime = 0;
        receiveMove = true;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // No sounds until the ball is past z 15.
        if ( ball.transform.position.z <= 15 ) { return; }

        if (collision.gameObject.tag == "Pin")
        {
            // The first pin-to-pin contact plays the soft sound, and later ones the normal sound.
            int randomMax = 0;
            hitCount++;
            if (hitCount >= 2) { randomMax = 1; }
            if (hitSePlay) { SoundManager.PlaySeOnShot(pinToPinSes[randomMax]); }
        }
        else if (collision.gameObject.tag == "Plane")
        {
            int random = UnityEngine.Random.Range(0, pinToFloorSes.Length);
            if (hitSePlay) { SoundManager.PlaySeOnShot(pinToFloorSes[random]); }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (ball.transform.position.z <= 15) { return; }

        if (other.tag == "Garter")
        {
            int random = UnityEngine.Random.Range(0, pinToOtherSes.Length);
            if (hitSePlay) { SoundManager.PlaySeOnShot(pinToOtherSes[random]); }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        // Leaving the floor after the throw has ended counts as dropped.
        if (collision.gameObject.tag == "Plane" && ball.GetThrowEnd && !drop && !nonHitJudgment) { drop = true; }
    }

    /// - ピン情報をセッティング, pubilc
    public void PinSet(Ball ball, int pinNumber) { this.ball = ball; this.pinNumber = pinNumber; }

    /// <summary>
    /// Returns the pin to its start pose, asleep and kinematic, with sound on and playback cleared,
    /// ready for the next throw.
    /// </summary>
    public void PinPrepare()
    {
        //  変数等
        moveCheck = false;
        drop = false;
        hitSePlay = true;
        hitCount = 0;

        receiveMove = false;
        //  剛体、位置、回転

        myRD.useGravity = false;
        myRD.velocity = Vector3.zero;
        myRD.angularVelocity = Vector3.zero;
        myRD.Sleep();
        transform.localPosition = defaultLocalPosition;
        transform.rotation = Quaternion.identity;

        //  プレイヤーが倒した判定のない時の投球時のピン判定始動フラグ
        nonHitJudgment = false;

        //  リプレイ用
        myRD.isKinematic = true;
        receiveNumber = -1;
    }

    /// - 送信用データ
    public string GetSendData()
    {
        // Format is number_x,y,z_vx,vy,vz_ex,ey,ez_flag in invariant culture, with flag 1 when
        // dropped, as in "3_0.1,0,18_0,0,0_0,0,0_0".
        string result = string.Empty;

        result += pinNumber.ToString() + "_";
        result += transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + transform.position.z.ToString(CultureInfo.InvariantCulture) + "_";

        result += myRD.velocity.x.ToString(CultureInfo.InvariantCulture) + "," + myRD.velocity.y.ToString(CultureInfo.InvariantCulture) + "," + myRD.velocity.z.ToString(CultureInfo.InvariantCulture) + "_";

        result += transform.eulerAngles.x.ToString(CultureInfo.InvariantCulture) + "," + transform.eulerAngles.y.ToString(CultureInfo.InvariantCulture) + "," + transform.eulerAngles.z.ToString(CultureInfo.InvariantCulture) + "_";

        if (drop) { result += "1"; }
        else { result += "0"; }

        return result;
    }
}
