using UnityEngine;

namespace JALNEDOR.Ad {
/// <summary>
/// 広告管理
/// </summary>
[System.Serializable]
public class AdInformation {

    /// <summary>
    /// 広告を使う時の情報
    /// </summary>
    public AdParameter[] adList;

    /// <summary>
    /// Leaves adList null until it is assigned.
    /// </summary>
    public AdInformation() {
    }

    // Use this for initialization
    public AdInformation(AdParameter[] adList) {
        // Stores the array reference, not a copy, so later changes to it show here.
        this.adList = adList;
    }
}
}
