/*
 * Walks the hierarchy below root depth first, each parent before its children, collecting objects
 * whose name matches; root itself is never included, and a null or empty name collects every
 * descendant.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子孫オブジェクトを名前で探す (名前が空なら全て)
/// </summary>
public static class GetAllChildren
{
    public static List<GameObject> GetAll(GameObject root, string name)
    {
        List<GameObject> list = new List<GameObject>();
        Add(root.transform, name, list);
        return list;
    }

    private static void Add(Transform parent, string name, List<GameObject> list)
    {
        foreach (Transform child in parent)
        {
            if (string.IsNullOrEmpty(name) || child.name == name)
            {
                list.Add(child.gameObject);
            }
            Add(child, name, list);
        }
    }
}
