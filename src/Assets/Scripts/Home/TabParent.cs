/*
 * Animates the three bottom tabs. The selected tab sits at 1.2 times the default width and the
 * others at 0.9 times, and selection images and icons switch at once. TabChenge records the
 * previous and new index and starts a short width tween, which TabUpdate advances each frame.
 * GetTabMove reports whether the tween is still running.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabParent : MonoBehaviour
{
   

    //按钮
    [SerializeField]
    private Image[] tabs = null;

    //按钮选择的图片
    [SerializeField]
    private Image[] tabSelectImages = null;


    //按钮图标 常规图标
    [SerializeField]
    private Image[] tabIcons = null;


    //选择后按钮图标
    [SerializeField]
    private Image[] tabSelectIcons = null;


    private int selectNumber = 0;

    private int oldhomeSelectNumber = 0;


    /// <summary>
    /// Base width, so a selected tab is 180 wide and an unselected one 135.
    /// </summary>
    private float tabDefaultSizeX = 150;

    /// <summary>
    /// Progress grows by deltaTime times this value, so the tween lasts about 0.1 seconds.
    /// </summary>
    private float tabMoveSpeed = 10;

    private float tabMoveTime = 0;

    private bool tabMove = false;

    public bool GetTabMove { get { return tabMove; } }
    public void Initialize(int startSelectNumber)
    {
      
        // Only tabs 0 to 2 are sized here, so tabs needs at least three entries, and no tween runs
        // at start.
        tabs[0].rectTransform.sizeDelta = new Vector2(tabDefaultSizeX * (startSelectNumber == 0 ? 1.2f : 0.9f), tabs[0].rectTransform.sizeDelta.y);
        tabs[1].rectTransform.sizeDelta = new Vector2(tabDefaultSizeX * (startSelectNumber == 1 ? 1.2f : 0.9f), tabs[1].rectTransform.sizeDelta.y);
        tabs[2].rectTransform.sizeDelta = new Vector2(tabDefaultSizeX * (startSelectNumber == 2 ? 1.2f : 0.9f), tabs[2].rectTransform.sizeDelta.y);

        selectNumber = startSelectNumber;
        ChengeAction();
    }


    public void TabUpdate()
    {
        if(tabMove)
        {
            HomeChengeUpdate();
        }
    }

    public void TabChenge(int selectNumber)
    {
        oldhomeSelectNumber = this.selectNumber;
        this.selectNumber = selectNumber;

        ChengeAction();

        // Reselecting the current tab updates the images but starts no tween.
        if (oldhomeSelectNumber != selectNumber)
        {
            // A change during a tween restarts progress. Both widths then start from the fixed end
            // sizes, not from the current ones.
            tabMoveTime = 0;
            tabMove = true;
        }
    }
    /// <summary>
    /// 底部按钮设置
    /// </summary>
    public void ChengeAction()
    {

        // The selection image and selected icon show only on the chosen tab, whose normal icon is
        // hidden.
        for (int i = 0; i < tabSelectImages.Length; i++)
        {
            if (i == selectNumber)
            {
                tabSelectImages[i].gameObject.SetActive(true);
            }
            else
            {
                tabSelectImages[i].gameObject.SetActive(false);
            }
        }


        for (int i = 0; i < tabSelectIcons.Length; i++)
        {
            if (i == selectNumber)
            {
                tabSelectIcons[i].gameObject.SetActive(true);
            }
            else
            {
                tabSelectIcons[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < tabIcons.Length; i++)
        {
            if (i == selectNumber)
            {
                tabIcons[i].gameObject.SetActive(false);
            }
            else
            {
                tabIcons[i].gameObject.SetActive(true);
            }
        }


    }


    /// <summary>
    /// 选中按钮的尺寸动画
    /// </summary>
    private void HomeChengeUpdate()
    {

        tabMoveTime += Time.deltaTime * tabMoveSpeed;

        // Mathf.Lerp clamps its factor, so a last frame that overshoots 1 still gives exactly 180
        // and 135.
        tabs[selectNumber].rectTransform.sizeDelta = new Vector2(Mathf.Lerp(tabDefaultSizeX * 0.9f, tabDefaultSizeX * 1.2f, tabMoveTime), tabs[selectNumber].rectTransform.sizeDelta.y);

        tabs[oldhomeSelectNumber].rectTransform.sizeDelta = new Vector2(Mathf.Lerp(tabDefaultSizeX * 1.2f, tabDefaultSizeX * 0.9f, tabMoveTime), tabs[oldhomeSelectNumber].rectTransform.sizeDelta.y);

        if (tabMoveTime >= 1)
        {

            tabs[selectNumber].rectTransform.sizeDelta = new Vector2(tabDefaultSizeX * 1.2f, tabs[selectNumber].rectTransform.sizeDelta.y);


            // Clearing the flag makes TabUpdate skip the tween until the next change.
            tabMove = false;
            tabMoveTime = 0;
        }

    }
}
