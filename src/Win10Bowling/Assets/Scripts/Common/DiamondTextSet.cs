/*
 * Shows the saved coin count, diamond count or rate, chosen by itemType, in a Text label, and
 * moves the shown number toward the saved value each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondTextSet : MonoBehaviour {

    public enum ItemType {
        Coin,
        Diamond,
        Rate
    }

    public ItemType itemType;

    [SerializeField]
    private Text uILabel;
    private float nowDiamon;

    /// <summary>
    /// In the editor, fills the label from the same object if it is unset.
    /// </summary>
    void OnValidate()
    {
        if (uILabel == null)
            uILabel = gameObject.GetComponent<Text>();
    }

    void OnEnable () {
        if (uILabel == null)
            uILabel = gameObject.GetComponent<Text>();

        if (uILabel != null)
        {
            uILabel.text = HaveNum().ToString();
        }

        nowDiamon = HaveNum();
    }

    void Update(){
        if (uILabel != null) CoinCheck();
	}

    private void CoinCheck(){
        if(nowDiamon < HaveNum())
        {
            // Step is 1 plus a tenth of the gap; e.g. shown 0 and target 100 gives 11, then 20.9.
            // It is clamped so it never overshoots.
            nowDiamon += 1 + Mathf.Abs(Mathf.Abs(HaveNum()) - Mathf.Abs(nowDiamon)) / 10;

            if (nowDiamon > HaveNum())
            {
                nowDiamon = HaveNum();
            }
        }

        if(nowDiamon > HaveNum())
        {
            nowDiamon -= 1 + Mathf.Abs(Mathf.Abs(HaveNum()) - Mathf.Abs(nowDiamon)) / 10;

            if(nowDiamon < HaveNum())
            {
                nowDiamon = HaveNum();
            }
        }

        uILabel.text = ((int)nowDiamon).ToString();
    }

    /// <summary>
    /// Any type other than Coin or Diamond falls through to the rate.
    /// </summary>
    private int HaveNum(){
        if(itemType == ItemType.Coin)
        {
            return SaveData.CoinCount;
        }

        if(itemType == ItemType.Diamond)
        {
            return SaveData.Diamond;
        }

        return SaveData.AllRate;
    }

}
