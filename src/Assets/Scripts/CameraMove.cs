/*
 * Makes a camera follow a ball at the offset captured by Initialize, which must run before Move is
 * called. Move snaps to the target while the ball is thrown and eases toward it otherwise. It
 * clamps the position to a corridor that narrows as the camera nears z 15. Once z reaches 16.5 it
 * sets the ball's CamerStop flag, and from then on the camera stops moving.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    [SerializeField]
    private Ball ball;

    /// <summary>
    /// 補間するかのフラグ
    /// </summary>
    [SerializeField]
    private bool lerpFrag;

    [SerializeField]
    private Camera mainCamera;
    public Camera GetMainCamera => mainCamera;

    private Vector3 offset = Vector3.zero;

    [SerializeField]
    private float moveSpeed = 5.0f;

    public void Initialize()
    {
        offset = transform.position - ball.transform.position;
    }

    public void Move()
    {
        if (ball.GetThrow && lerpFrag)
        {
            lerpFrag = false;
        }
        else if (!ball.GetThrow && !lerpFrag)
        {
            lerpFrag = true;
        }

        if (ball.CamerStop) return;

        // カメラの座標値をVectorで用意
        Vector3 position = transform.position;

        // zの値を調べるよ
        float z = position.z;

        // zの値が15を超えたら15に固定するよ
        if (z >= 15) { z = 15; }

        // This is the half-width of the x corridor: at z 5 the camera may move ±0.5, at z -5 ±1.0,
        // and at z 15 the range is 0, so x is pinned to 0.
        float moveRange = (15 - z) * 5 * 0.01f;

        // カメラのx,yの座標を取得
        // ここで第二引数と第三引数の値はX,Yの座標が移動できる範囲を定めているはずです
        position.x = Mathf.Clamp(ball.transform.position.x + offset.x, -moveRange, moveRange);
        position.y = Mathf.Clamp(ball.transform.position.y + offset.y, 1.1f, 10.0f);
        position.z = Mathf.Clamp(ball.transform.position.z + offset.z, -50.0f, 16.5f);

        // 座標を反映させるらしい
        if (!lerpFrag) transform.position = position;
        else transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * moveSpeed);

        if (transform.position.z >= 16.5f)
        {
            ball.CamerStop = true;
        }
    }

    public void LerpFragChenge(bool frag)
    {
        lerpFrag = frag;
    }
}
