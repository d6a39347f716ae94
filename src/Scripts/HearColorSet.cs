#region ヘアーカラー変更のクラス
using UnityEngine;

/// <summary>
/// ヘアーカラー変更のクラス
/// </summary>
public class HearColorSet : MonoBehaviour 
{
	[SerializeField]
	private EquipmentManager equipmentManager;
	[SerializeField]
	private int colorNumber;
	[SerializeField]
	private GameObject selectFrame;

	#region 色を変更してみる
	/// <summary>
	/// 色を変更してみる
	/// </summary>
	public void ColorChange()
	{
		equipmentManager.HearColorChenge (colorNumber);
		// This turns on only this button's frame. Other frames are switched through SelectChange.
		selectFrame.SetActive (true);
	}
    #endregion

    #region 選択化
    /// <summary>
    /// 選択化
    /// </summary>
    /// <param name="active">If set to <c>true</c> active.</param>
    public void SelectChange(bool active)
    {
        selectFrame.SetActive(active);
    }
    #endregion

}
#endregion
