/*
 * One button in the parts selection row. Clicking it passes its part type as an int to
 * EquipmentManager.ItemListButton, and FrameColorChange turns the frame white when the button is
 * selected and offColor when it is not.
 */
using UnityEngine;
using UnityEngine.UI;

//スキン選択画面、パーツ選択のボタン段の管理クラス
public class PartsListButton : MonoBehaviour
{
    [SerializeField]
    private EquipmentManager equipmentManager;

    [SerializeField]
    private Image myFrameImage;

    [SerializeField]
    private ItemType partsType;
    public ItemType PartsType
    {
        get { return partsType; }
        set { partsType = value; }
    }

    [SerializeField]
    private Color offColor = Color.white;

    //onはアルファの関係で必要なし

    public void ItemListButton()
    {
        equipmentManager.ItemListButton((int)PartsType);
    }

    public void FrameColorChange(bool isSelect)
    {
        Color myColor = offColor;
        if (isSelect)
        {
            myColor = Color.white;
        }
        myFrameImage.color = myColor;
    }
}
