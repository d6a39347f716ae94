/*
 * Moves a camera toward a target each frame. Initialize sets a random or fixed yaw on the parent
 * and records the resting pose, TargetSet starts the following, and TransformReset stops it and
 * restores that pose. Until TargetSet has run, Update does nothing; after that it can sway the
 * parent, turns toward the target at the camera's own height, and advances until it is within
 * waitRange.
 */
using UnityEngine;

public class MotionCamera : MonoBehaviour
{
    public GameObject target;

    Vector3 defaultPos;

    Vector3 defaultRotate;

    float waitRange = 3f;

    float speed = 5f;

    bool isAutoRotate      = false;

    bool started = false;

    bool isHit = true;

    int rotateVecX         = 1;

    int rotateVecY         = 1;

    float rotateRangeMin = 40f;
    /// <summary>
    /// カメラに必要な初期化処理
    /// </summary>
    /// <param name="range">左右のランダムな回転量</param>
    /// <param name="isAutoRotate">左右にゆらゆらと動かすか</param>
    public void Initialize(float range, bool isAutoRotate = false,bool isHit = false)
    {
        //ランダムな回転量を決める
        if (!isHit)
        {
            // Picks a yaw between rotateRangeMin and range and flips its sign half the time; range
            // 0 gives 0. For example, range 60 gives 40 to 60 degrees in either direction.
            float randomY = UnityEngine.Random.Range(rotateRangeMin, range);
            int randomValue = UnityEngine.Random.Range(0, 2);
            //左右
            if (randomValue == 1)
            {
                randomY *= -1;
            }
            if (range == 0)
            {
                randomY = 0;
            }
            //投げているキャラクターの親その親にかける
            transform.parent.localEulerAngles = new Vector3(0, randomY, 0);
        }
        //各値を保持、回転させるのに必要
        defaultPos = transform.localPosition;
        // Recorded after the yaw change, which is applied to the parent, so TransformReset
        // restores only this object's own local pose.
        defaultRotate = transform.localEulerAngles;

        //回転することをtureにする
        this.isAutoRotate = isAutoRotate;

        if (isAutoRotate)
        {
            rotateVecX = 1;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                rotateVecX = -1;
            }

            rotateVecY = 1;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                rotateVecY = -1;
            }
        }
        this.isHit = isHit;
        if (isHit)
        {
            // Hit shots instead pick one of five fixed yaw angles and keep the parent's X and Z
            // rotation.
            int[] hitAngles = { -32, -16, 0, 16, 32 };
            float randomValue = hitAngles[UnityEngine.Random.Range(0, hitAngles.Length)];
            transform.parent.localEulerAngles = new Vector3(transform.parent.localEulerAngles.x, randomValue, transform.parent.localEulerAngles.z);
        }
    }
    /// <summary>
    /// 回転などの数値をセット
    /// </summary>
    /// <param name="目標オブション名" target="対象のオブジェクト"></param>
    /// <param name="速さ" speed="速さ"></param>
    /// <param name="どこまで目標物に近づくか" waitRange="近づける距離"></param>
    public void TargetSet(GameObject target, float speed = 5, float waitRange = 3)
    {
        this.target = target;
        this.waitRange = waitRange;
        this.speed = speed;

        started = true;
        // Runs one Update at once, so the camera moves in the same frame.
        Update();
    }

    /// <summary>
    /// カメラのデフォ値のセット
    /// </summary>
    public void TransformReset()
    {
        started = false;
        transform.transform.localPosition = defaultPos;
        transform.transform.localEulerAngles = defaultRotate;
    }

    void Update()
    {
        if (!started)
        {
            return;
        }

        if(isAutoRotate)
        {
            // Sways the parent by 1 degree per second on X and 10 on Y, in the directions drawn in
            // Initialize.
            float addX = -1 * rotateVecX * Time.deltaTime;
            float addY= -10 * rotateVecY * Time.deltaTime;
            transform.parent.transform.Rotate(new Vector3(addX, addY, 0));
        }

        //  それぞれのVector3に分解
        Vector3 tPos = target.transform.position;
        Vector3 mPos = transform.position;
        Vector3 endPos = new Vector3(tPos.x, mPos.y, tPos.z);

        //目標がリリース線より大きいければ ... 例外はfollowObjのX線
        if (tPos.z <= 19f && !isHit)
        {
            transform.LookAt(endPos);
        }
        // 投げたボールとの距離
        Vector3 dw = (target.transform.position - transform.position);

        //目標までの拡張距離(日本語無理やり)
        float targetDistance = dw.sqrMagnitude;

        // Compares squared distances, so no square root is needed; inside waitRange the camera
        // stops moving.
        if (targetDistance <= waitRange * waitRange)
        {
            return;
        }

        //進む距離
        float step = speed * Time.deltaTime;

        //目標までの距離
        float distance = Vector3.Distance(transform.position, endPos);

        //目標までの距離で補正をかける
        speed = (distance * distance )/ 20f;
        //  MoveTowardsで現座標から、tStepだけ、tPos方向へ余す移動した座標を返し、そこへ向かう
        if (!isHit)
        {
            // step uses the speed from before the recompute above, so the new speed, distance
            // squared over 20, applies from the next frame. For example, at distance 10 with speed
            // 5 and a 0.02 s frame, step is 0.1 and the camera can move up to 1 unit.
            transform.position = Vector3.MoveTowards(transform.position, endPos, step * distance);
        }
        else {            
            //クリッピング
            float clampZ = endPos.z;
            // Hit shots move only along Z, toward a goal clamped to 0 to 16.5. Lerp clamps its
            // factor to 1, so a large step times distance jumps straight to the goal.
            clampZ = Mathf.Clamp(clampZ, 0,16.5f);
            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, clampZ), step * distance*3);
        }
    }

}
