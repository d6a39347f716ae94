/*
 * Clones an object under a parent, then places it by world position and rotation, while the scale
 * is applied as local scale.
 */
using UnityEngine;

public static class GameObjectUtility
{
    /// <summary>
    /// 複製して親・位置・回転・スケールを設定
    /// </summary>
    public static GameObject GenerateGameObject(GameObject original, Transform parent, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        GameObject obj = Object.Instantiate(original, parent);
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.transform.localScale = scale;
        return obj;
    }
}
