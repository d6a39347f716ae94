/*
 * Fills and shows the detail dialog for one box master row, in one of four panels: choose to
 * unlock, unlock with diamonds from another slot, currently opening with a countdown, or purchase.
 * Each public *Check method stores the row, fills its own panel text, and makes that panel the
 * only one of the four that is active. It then calls BoxStatusSet, which fills the lane, the coin,
 * diamond and card amounts, the two rarity rows, and the box model and effect. While a box is
 * opening, NowOpenUpdateCheck reports true so a caller can keep feeding remaining time to
 * NowUnlockTimeCheck. The button handlers forward to HomeManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoxInformation : MonoBehaviour
{
    private JALNEDOR.BoxMstDto boxMstDto;

    /// <summary>
    /// Filled in Awake with two clones of rarityCheckBase. Index 0 always shows rare1 and index 1
    /// shows rare2, so BoxStatusSet needs Awake to have run first.
    /// </summary>
    private List<RarityCheck> rarityCheckList = new List<RarityCheck>();
    [SerializeField] private HomeManager homeManager;
    [SerializeField] private DialogOpenClose activeChengeObje;
    [SerializeField] private Text laneName;
    [SerializeField] private BoxModel boxModel;
    [SerializeField] private Text getCoinText;
    [SerializeField] private Text getDiamondText;
    [SerializeField] private Text getCardText;
    [SerializeField] private RarityCheck rarityCheckBase;
    [SerializeField] private GameObject nonRarityContents;
    [SerializeField] private GameObject unLockSelect;
    [SerializeField] private Text unLockOpenTimeText;
    [SerializeField] private GameObject otherUnlock;
    [SerializeField] private Text otherUnlockUseDiaText;
    [SerializeField] private GameObject nowOpen;
    [SerializeField] private Text nowOpenTimeText;
    [SerializeField] private Text nowOpenUseDiaText;
    [SerializeField] private Image nowOpenUnlockGage;
    [SerializeField] private GameObject purchase;
    [SerializeField] private Text purcahseUseDiamondText;
    [SerializeField] private GameObject boxEffectParent;
    [SerializeField] private GameObject[] boxEffects;

    /// <summary>
    /// Set only by OtherUnlockCheck and NowOpenCheck. UseDiaUnLock sends whichever slot number was
    /// stored last.
    /// </summary>
    private int useDiaSlotNumber;
    private bool nowOpenUpdateCheck;

    public bool NowOpenUpdateCheck {  get { return nowOpenUpdateCheck; } }

    #region BoxStatus
    private void Awake()
    {
        // The template is activated first because Instantiate copies the active state. The clones
        // therefore start active, and the template is hidden afterwards so only the clones show.
        rarityCheckBase.gameObject.SetActive(true);
        for (int i = 0; i < 2; i++)
        {
            RarityCheck add = Instantiate(rarityCheckBase);
            // Reparenting can change the local scale, so it is reset to one to match the
            // template's layout.
            add.transform.SetParent(rarityCheckBase.transform.parent);
            add.transform.localScale = Vector3.one;
            rarityCheckList.Add(add);
        }
        rarityCheckBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// ボックスの UnLockSelect用の情報の取得
    /// </summary>
    /// <param name="boxMstDto"></param>
    public void UnLockSelectCheck(JALNEDOR.BoxMstDto boxMstDto)
    {
        this.boxMstDto = boxMstDto;

        int openTimeScond = boxMstDto.ot;

        // Splits the seconds into hours, minutes and seconds. For example, 5400 gives h=1 with
        // 1800 left, then m=30 with s=0.
        int h = 0, m = 0;
        int s = openTimeScond;

        if(s >= 60 * 60)
        {
            h = s / (60 * 60);
            s -= h * 60 * 60;
        }
        if(s >= 60)
        {
            m = s / 60;
            s -= m * 60;
        }

        string timeText = string.Empty;
        // Only the largest non-zero unit is shown, so 5400 seconds becomes "1h" and the 30 minutes
        // are dropped; 0 seconds becomes "0s".
        if (h >= 1)
        {
            timeText = h.ToString() + "h";
        }
        else if(m >= 1)
        {
            timeText = m.ToString() + "m";
        }
        else
        {
            timeText = s.ToString() + "s";
        }

        unLockOpenTimeText.text = timeText;

        unLockSelect.SetActive(true);
        otherUnlock.SetActive(false);
        nowOpen .SetActive(false);
        purchase.SetActive(false);

        BoxStatusSet();
    }


    public void OtherUnlockCheck(JALNEDOR.BoxMstDto boxMstDto, int useDiamond,int slotNumber)
    {
        this.boxMstDto = boxMstDto;
        // The diamond cost is shown with a "×" prefix here and in the opening panel, but without
        // one in the purchase panel.
        otherUnlockUseDiaText.text = "×" + useDiamond.ToString();
        unLockSelect.SetActive(false);
        otherUnlock .SetActive(true);
        nowOpen .SetActive(false);
        purchase.SetActive(false);

        useDiaSlotNumber = slotNumber;

        BoxStatusSet();
    }

    public void NowOpenCheck(float openTimeSecond, JALNEDOR.BoxMstDto boxMstDto, int useDiamond, int slotNumber)
    {
        this.boxMstDto = boxMstDto;
        // The total unlock seconds from the master row become the gauge maximum. The caller's
        // openTimeSecond is the remaining time.
        float openSecond = boxMstDto.ot;
        nowOpenUseDiaText.text = "×" + useDiamond.ToString();
        NowUnlockTimeCheck(openTimeSecond, openSecond);
        unLockSelect.SetActive(false);
        otherUnlock.SetActive(false);
        nowOpen.SetActive(true);
        purchase.SetActive(false);

        useDiaSlotNumber = slotNumber;

        // This flag is what NowOpenUpdateCheck reports. It is cleared again by DialogClose, or by
        // NowUnlockTimeCheck when time runs out.
        nowOpenUpdateCheck = true;

        BoxStatusSet();
    }

    public void PurchaseCheck(JALNEDOR.BoxMstDto boxMstDto, int useDiamond)
    {
        this.boxMstDto = boxMstDto;
        purcahseUseDiamondText.text = useDiamond.ToString();
        unLockSelect .SetActive(false);
        otherUnlock  .SetActive(false);
        nowOpen      .SetActive(false);
        purchase     .SetActive(true);

        BoxStatusSet();
    }

    /// <summary>
    /// Reads the boxMstDto field, so a *Check method must have stored a row before this runs.
    /// </summary>
    private void BoxStatusSet()
    {
        BoxModelSet();

        // The lane is zero-based in the data, so r=0 shows as "Lane 1".
        laneName.text = "Lane " + (boxMstDto.r + 1).ToString();

        if (boxMstDto.cmin != boxMstDto.cmax)
        {
            string separator = "～";
            // Large coin amounts get a line break so the range can wrap. For 500 and 1500 the text
            // is "500～\n1500"; for 1200 and 3000 it is "1200\n～3000". Below 1000 on both ends
            // there is no break.
            if(boxMstDto.cmax >= 1000)
            {
                if(boxMstDto.cmin >= 1000)
                {
                    separator = "\n～";
                }
                else
                {
                    separator = separator + "\n";
                }
                
            }
            getCoinText.text = boxMstDto.cmin.ToString() + separator + boxMstDto.cmax.ToString();
        }
        else
        {
            getCoinText.text = boxMstDto.cmin.ToString();
        }

        if(boxMstDto.dmin != boxMstDto.dmax)
        {
            getDiamondText.text = boxMstDto.dmin.ToString() + "～" + boxMstDto.dmax.ToString();
        }
        else
        {
            getDiamondText.text = boxMstDto.dmin.ToString();
        }

        getCardText.text = boxMstDto.card.ToString();

        // If both rates are zero or negative, a placeholder replaces both rows. Otherwise each row
        // shows only when its own rate is positive, and it receives rank 1 or 2 with that rate.
        if (boxMstDto.rare1 <= 0 && boxMstDto.rare2 <= 0)
        {
            rarityCheckList[0].gameObject.SetActive(false);
            rarityCheckList[1].gameObject.SetActive(false);
            nonRarityContents.SetActive(true);
        }
        else
        {
            nonRarityContents.SetActive(false);

            if (boxMstDto.rare1 > 0)
            {
                rarityCheckList[0].gameObject.SetActive(true);
                rarityCheckList[0].RarityCheckSet(1, boxMstDto.rare1);
            }
            else
            {
                rarityCheckList[0].gameObject.SetActive(false);
            }

            if (boxMstDto.rare2 > 0)
            {
                rarityCheckList[1].gameObject.SetActive(true);
                rarityCheckList[1].RarityCheckSet(2, boxMstDto.rare2);
            }
            else
            {
                rarityCheckList[1].gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// 残りの開放時間を計算して表示する
    /// </summary>
    /// <param name="openTimeSecond"></param>
    /// <param name="maxTime"></param>
    public void NowUnlockTimeCheck(float openTimeSecond, float maxTime)
    {
        // A negative remaining time shows "0秒", closes the dialog and clears the update flag. The
        // return skips the countdown text and the gauge.
        if(openTimeSecond < 0)
        {
            nowOpenUpdateCheck = false;
            nowOpenTimeText.text = "0秒";
            DialogClose();
            return;
        }

        int h = 0, m = 0;
        // Adding one rounds the time up, so 0.2 shows "00:00:01" and 59.4 shows "00:01:00". For
        // 3725.0, s becomes 3726, then h=1 leaves 126, then m=2 leaves s=6, giving "01:02:06".
        int s = (int)openTimeSecond + 1;

        if (s >= 60 * 60)
        {
            h = s / (60 * 60);
            s -= h * 60 * 60;
        }
        if (s >= 60)
        {
            m = s / 60;
            s -= m * 60;
        }

        string countDownText = string.Empty;
        countDownText = h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");

        nowOpenTimeText.text = countDownText;

        GaugeAction.GaugeFilAamout(openTimeSecond, maxTime, nowOpenUnlockGage);

    }
    #endregion

    public void BoxModelSet()
    {
        boxModel.Initialize(boxMstDto.bt,false);

        boxEffectParent.SetActive(true);

        for(int i = 0; i < boxEffects.Length; i++)
        {
            // A box type outside the effect array falls back to effect 0. For example, bt=5 with
            // three effects shows the first one, so exactly one effect is active whenever the
            // array is not empty.
            int index = boxMstDto.bt;
            if (index < 0 || index >= boxEffects.Length)
            {
                index = 0;
            }
            boxEffects[i].SetActive(i == index);
        }
    }

    public void UnLockStart()
    {
        homeManager.UnLockStart();
    }

    public void UseDiaUnLock()
    {
        homeManager.UseDiaUnLock(useDiaSlotNumber);
    }

    /// <summary>
    /// Closes through DialogOpenClose.Close and clears the countdown flag, so callers stop feeding
    /// NowUnlockTimeCheck.
    /// </summary>
    public void DialogClose()
    {
        ActiveChenge(false);
        nowOpenUpdateCheck = false;
    }

    /// <summary>
    /// Deactivates the dialog object directly instead of calling Close, and leaves
    /// nowOpenUpdateCheck unchanged.
    /// </summary>
    public void ActiveSoonFalse()
    {
        activeChengeObje.gameObject.SetActive(false);
        boxEffectParent.SetActive(false);
        for(int i = 0; i < boxEffects.Length; i++)
        {
            boxEffects[i].SetActive(false);
        }
    }

    public void ActiveChenge(bool active)
    {
        // Closing also hides every effect. Opening does not restore them; BoxModelSet turns the
        // right one back on.
        if (!active)
        {
            activeChengeObje.Close();
            boxEffectParent.SetActive(false);
            for (int i = 0; i < boxEffects.Length; i++)
            {
                boxEffects[i].SetActive(false);
            }
        }
        else
        {
            activeChengeObje.Open();
        }
    }
}
