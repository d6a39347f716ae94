/*
 * Exposes the scroll content object assigned in the Inspector through a read-only property.
 */
using UnityEngine;

public class ItemScrollParent : MonoBehaviour
{
    //アイテムを表示するスクロールオブジェクト
    [SerializeField]
    GameObject scrollContent;

    //アイテムスクロールオブジェクトを取得する為のプロパティ
    public GameObject GetScrollContent
    {
        get { return scrollContent; }
    }
}
