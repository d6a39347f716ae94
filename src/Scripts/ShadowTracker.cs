/*
 * Keeps this object under a target by copying the target's x and z each frame while holding the y
 * it had at start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ターゲットを追跡するスクリプト
/// </summary>
public class ShadowTracker : MonoBehaviour
{
    [SerializeField]
    [Header("プレイヤーの送信されたトランスフォーム格納")]
    private GameObject targetGameObject;

    /// <summary>最初のポジションデータ</summary>
    private Vector3 defaultPos = new Vector3();

    /// <summary>
    /// 初めてUpdateが走る前に呼ばれる
    /// </summary>
    void Start()
    {
        defaultPos = transform.position;
        if (targetGameObject == null)
        {
            Debug.Log("ターゲットが空");
        }
        else
        {
            // Runs Update once so the object snaps under the target before the first frame.
            Update();
        }
    }

    /// <summary>
    /// フレーム更新処理
    /// </summary>
    private void Update()
    {
        if (targetGameObject == null)
        {
            return;
        }

        //ターゲットのトランスフォーム座標で位置を更新する
        Vector3 targetPos = targetGameObject.transform.position;
        transform.position = new Vector3(targetPos.x, defaultPos.y, targetPos.z);
    }
}
