using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レアリティのアイコンとテキストを表示するクラス
/// </summary>
public class RarityCheck : MonoBehaviour
{
    /// <summary>
    /// レアリティアイコン
    /// </summary>
    [SerializeField]
    private Image rarityIconImage = null;

    /// <summary>
    /// レアリティごとのスプライト
    /// </summary>
    [SerializeField]
    private Sprite[] raritySprite = null;

    /// <summary>
    /// 数値記載するテキスト
    /// </summary>
    [SerializeField]
    private Text numText = null;

    /// <summary>
    /// レアリティ判定処理
    /// </summary>
    /// <param name="rareNumber"></param>
    public void RarityCheckSet(int rareNumber, int count)
    {
        rarityIconImage.gameObject.SetActive(true);
        // rareNumber indexes raritySprite directly, so it must be in 0..Length-1; the icon is
        // switched on before the sprite is set.
        rarityIconImage.sprite = raritySprite[rareNumber];
        numText.text = count.ToString();
    }
}
