/*
 * Holds nine transforms assigned in the Inspector, one per item slot: body, head, clothing, glove,
 * shoes, ball and three accessories. Six read-only properties return the single-slot transforms,
 * and AcceSample picks one of the three accessory transforms by index.
 */
using UnityEngine;

public class ModelInsSamples : MonoBehaviour
{
    //胴体アイテムのヒエラルキー
    [SerializeField]
    Transform bodyItem;
    //頭アイテムのヒエラルキー
    [SerializeField]
    Transform head;
    //服アイテムのヒエラルキー
    [SerializeField]
    Transform clothing;
    //手袋アイテムのヒエラルキー
    [SerializeField]
    Transform glove;
    //靴アイテムのヒエラルキー
    [SerializeField]
    Transform shoes;
    //弾アイテムのヒエラルキー
    [SerializeField]
    Transform ball;

    //独自アイテム１のヒエラルキー
    [SerializeField]
    Transform accessory1;
    //独自アイテム２のヒエラルキー
    [SerializeField]
    Transform accessory2;
    //独自アイテム３のヒエラルキー
    [SerializeField]
    Transform accessory3;

    /// <summary>
    /// 胴体アイテムの座標を返します。
    /// </summary>
    public Transform BodySample
    {
        get { return bodyItem; }
    }

    /// <summary>
    /// 頭アイテムの座標を返します。
    /// </summary>
    public Transform HeadSample
    {
        get { return head; }
    }

    /// <summary>
    /// 服アイテムの座標を返します。
    /// </summary>
    public Transform ClothingSample
    {
        get { return clothing; }
    }

    /// <summary>
    /// 手袋アイテムの座標を返します。
    /// </summary>
    public Transform GloveSample
    {
        get { return glove; }
    }

    /// <summary>
    /// 靴アイテムの座標を返します。
    /// </summary>
    public Transform ShoesSample
    {
        get { return shoes; }
    }

    /// <summary>
    /// 弾アイテムの座標を返します。
    /// </summary>
    public Transform BallSample
    {
        get { return ball; }
    }

    /// <summary>
    /// 独自アイテムの座標を返します。
    /// </summary>
    public Transform AcceSample(int acceType)
    {
        // Maps 0, 1 and 2 to the first, second and third accessory transforms. Any other value,
        // such as 3 or -1, falls through to the default case and returns null, so callers get no
        // transform for an index outside that range.
        Transform samp = null;
        switch (acceType)
        {
            case 0:
                samp = accessory1;
                break;

            case 1:
                samp = accessory2;
                break;

            case 2:
                samp = accessory3;
                break;

            default:
                break;
        }

        return samp;
    }
}
