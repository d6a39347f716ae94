/*
 * Drives one treasure-box slot from a box master entry and an open state. BoxStateUIChenge either
 * hides the box and shows the empty-slot icons, or looks up the entry by a one-based id (box 1
 * reads BoxMstList[0]). It then lets LockInformation, UnLockInformation or OpenInformation switch
 * the icon groups and back frame, and finally sets the box sprite, animator and particle.
 * UnLockTimeCount is called separately to write a countdown as hh:mm:ss into the unlock text.
 */
using UnityEngine;
using UnityEngine.UI;

///<summary>宝箱UIの管理をするクラス</summary>
public class BoxSlot : MonoBehaviour
{
    /// <summary>
    /// 宝箱画像
    /// </summary>
    [SerializeField]
    private Image boxImage = null;

    /// <summary>
    /// 宝箱アニメーター
    /// </summary>
    [SerializeField]
    private Animator boxAnimator = null;

    /// <summary>
    /// 宝箱リワード演出
    /// </summary>
    [SerializeField]
    private GameObject unLockWaitParticle = null;

    /// <summary>
    /// 宝箱の親となるゲームオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject boxParent = null;

    /// <summary>
    /// 宝箱の画像
    /// </summary>
    [SerializeField]
    private Sprite[] boxSprites = null;

    /// <summary>
    /// 宝箱の背景
    /// </summary>
    [SerializeField]
    private Sprite[] backFrameSprite = null;

    /// <summary>
    /// 宝箱背景
    /// </summary>
    [SerializeField]
    private Image backFrame = null;

    /// <summary>
    /// 宝箱レアリティ
    /// </summary>
    [SerializeField]
    private Text boxRank = null;

    /// <summary>
    /// ロック時間テキスト
    /// </summary>
    [SerializeField]
    private Text lockTimeText = null;

    /// <summary>
    /// アンロック時間テキスト
    /// </summary>
    [SerializeField]
    private Text unLockTimeText = null;

    /// <summary>
    /// ロック時のアイコン
    /// </summary>
    [SerializeField]
    private GameObject lockIcons = null;

    /// <summary>
    /// アンロック時のアイコン
    /// </summary>
    [SerializeField]
    private GameObject unLockIcons = null;

    /// <summary>
    /// 開封時のアイコン
    /// </summary>
    [SerializeField]
    private GameObject openIcons = null;

    /// <summary>
    /// 空スロット時のアイコン
    /// </summary>
    [SerializeField]
    private GameObject emptyIcons = null;

    /// <summary>
    /// 宝箱の状態によって宝箱のUIを管理するメソッド
    /// </summary>
    /// <param name="openType"></param>
    public void BoxStateUIChenge(int boxId, int openType, bool isEmpty = false)
    {
        //空スロットの時は宝箱を出さない
        if ( isEmpty )
        {
            // With isEmpty set, the method returns before the master lookup, so boxId is never
            // read and may be any value.
            boxParent.gameObject.SetActive(false);
            EmptyActive();
            return;
        }
        else
        {
            boxParent.gameObject.SetActive(true);
        }    

        //宝箱コンテンツ
        JALNEDOR.BoxMstDto boxMstDto = MstDatas.BoxMstList[boxId - 1];

        // openType 0, 1 and 2 pick the locked, unlocked and opening layouts. Any other value
        // leaves the icon groups and back frame as they were, but still updates the sprite,
        // animator and particle below.
        switch (openType)
        {
            //ロック状態(非演出開始)
            case 0:
                LockInformation(boxMstDto);
                break;
            //ロック解除状態(非演出開始)
            case 1:
                UnLockInformation();
                break;
            //演出開始
            case 2:
                OpenInformation();
                break;
            default:
                break;
        }


        //宝箱の画像変更
        var boxType = boxMstDto.bt;
        // A bt value outside the sprite array falls back to sprite 0; for example, bt of -1 shows
        // boxSprites[0].
        if ( boxType < 0 || boxType >= boxSprites.Length )
        {
            boxType = 0;
        }
        boxImage.sprite = boxSprites[boxType];
        boxImage.gameObject.SetActive(true);
        // The image is re-shown and recentred on every non-empty call. The animator and the reward
        // particle that follow are enabled only when openType is 2.
        boxImage.transform.localPosition = new Vector2(0, 0);

        //演出中のみアニメーターを使う
        boxAnimator.enabled = openType == 2 ? true : false;

        //宝箱の演出
        unLockWaitParticle.SetActive(openType == 2);
    }

    /// <summary>
    /// 宝箱の鍵が閉まってる間の情報を記載したメソッド
    /// </summary>
    private void LockInformation(JALNEDOR.BoxMstDto boxMstDto)
    {
        var laneId = boxMstDto.r;
        // The lane label is one-based: an r value of 0 shows "Lane 1".
        boxRank.text = "Lane " + (laneId + 1).ToString();
        // ot is shown in its largest unit: 7200 gives "2h", 120 gives "2min" and 45 gives "45s".
        if ( boxMstDto.ot >= 3600 )
        {
            lockTimeText.text = (boxMstDto.ot / 3600).ToString() + "h";
        }
        else if ( boxMstDto.ot >= 60 )
        {
            lockTimeText.text = (boxMstDto.ot / 60).ToString() + "min";
        }
        else
        {
            lockTimeText.text = boxMstDto.ot.ToString() + "s";
        }
        lockIcons.SetActive(true);
        unLockIcons.SetActive(false);
        openIcons.SetActive(false);
        emptyIcons.gameObject.SetActive(false);
        // backFrameSprite is indexed 0 to 3 by the locked, unlocked, opening and empty layouts, so
        // it needs at least four entries.
        backFrame.sprite = backFrameSprite[0];
    }

    /// <summary>
    /// 宝箱の鍵が開いている間の情報を記載したメソッド
    /// </summary>
    private void UnLockInformation()
    {
        lockIcons.SetActive(false);
        unLockIcons.SetActive(true);
        openIcons.SetActive(false);
        emptyIcons.gameObject.SetActive(false);
        backFrame.sprite = backFrameSprite[1];
    }

    /// <summary>
    /// 宝箱を開けた後の情報を記載したメソッド
    /// </summary>
    private void OpenInformation()
    {
        lockIcons.SetActive(false);
        unLockIcons.SetActive(false);
        openIcons.SetActive(true);
        emptyIcons.gameObject.SetActive(false);
        backFrame.sprite = backFrameSprite[2];
    }

    /// <summary>
    /// 宝箱が空の時
    /// </summary>
    private void EmptyActive()
    {
        lockIcons.SetActive(false);
        unLockIcons.SetActive(false);
        openIcons.SetActive(false);
        emptyIcons.gameObject.SetActive(true);
        backFrame.sprite = backFrameSprite[3];
    }

    /// <summary>
    /// アンロックまでのタイムのテキスト変更処理
    /// </summary>
    /// <param name="openTimeSecond"></param>
    public void UnLockTimeCount(float openTimeSecond)
    {
        int h = 0;
        int m = 0;
        // The seconds are truncated and then raised by one. So 59.3 shows as 00:01:00, and any
        // value from 0 up to just under 1 shows 00:00:01 rather than zero.
        int s = (int)openTimeSecond + 1;

        // For example, 3725.5 becomes 3726 seconds, giving h 1 with 126 left, then m 2 with 6
        // left, so the text reads 01:02:06. Hours above 99 print with more digits.
        if ( s >= 3600 )
        {
            h = s / 3600;
            s -= h * 3600;
        }
        if ( s >= 60 )
        {
            m = s / 60;
            s -= m * 60;
        }

        string str = string.Empty;

        str = h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");

        unLockTimeText.text = str;
    }
}
