/*
 * Slides a row of stage pages: Init lays the children out pageWidth apart, and each
 * PageControllerUpdate follows the finger while dragging, turns a long enough swipe into a stage
 * change and eases toward the page of SaveData.StageSelect.
 */
using UnityEngine;

/// <summary>
/// ステージ選択のページ送り (子オブジェクトを1ページとして横に並べ、スワイプで切り替える)
/// </summary>
public class PageController : MonoBehaviour
{
    //1ページの幅
    [SerializeField]
    private float pageWidth = 720f;

    //ページを送るスワイプ量
    private const float FlickLength = 100f;

    //ページへ寄せる速さ
    private const float MoveSpeed = 10f;

    private int pageCount = 0;
    private int nowPage = 0;
    private bool moveSoon = false;
    private bool drag = false;
    private float dragStartX = 0;
    private float dragX = 0;

    public void Init()
    {
        // pageCount is set only here, so a JumpPage before Init clamps every page to 0.
        pageCount = transform.childCount;
        for (int i = 0; i < pageCount; i++)
        {
            Transform page = transform.GetChild(i);
            page.localPosition = new Vector3(i * pageWidth, page.localPosition.y, page.localPosition.z);
        }
        drag = false;
        dragX = 0;
    }

    public void JumpPage(int page, bool soon)
    {
        nowPage = Mathf.Clamp(page, 0, Mathf.Max(pageCount - 1, 0));
        moveSoon = soon;
    }

    public void MoveObj()
    {
        Vector3 pos = transform.localPosition;
        // With pageWidth 720, page 2 and a 50-pixel leftward drag, the target x is -1440 - 50 =
        // -1490.
        float target = -nowPage * pageWidth + dragX;
        // The lerp factor deltaTime × 10 is clamped to 1, so a long frame lands exactly on the
        // target; a requested jump snaps once and is then cleared.
        pos.x = moveSoon ? target : Mathf.Lerp(pos.x, target, Mathf.Clamp01(Time.deltaTime * MoveSpeed));
        transform.localPosition = pos;
        moveSoon = false;
    }

    public void PageControllerUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            drag = true;
            dragStartX = Input.mousePosition.x;
        }
        dragX = drag ? Input.mousePosition.x - dragStartX : 0;

        if (drag && Input.GetMouseButtonUp(0))
        {
            //左へスワイプで次のステージ
            if (Mathf.Abs(dragX) >= FlickLength && HomeManager.Instance != null)
            {
                HomeManager.Instance.StageSelectChange(dragX < 0);
            }
            drag = false;
            dragX = 0;
        }

        // The page shown follows SaveData.StageSelect rather than the swipe itself, so a swipe
        // moves the pages only once that value changes.
        if (SaveData.StageSelect != nowPage)
        {
            JumpPage(SaveData.StageSelect, false);
        }
        MoveObj();
    }
}
