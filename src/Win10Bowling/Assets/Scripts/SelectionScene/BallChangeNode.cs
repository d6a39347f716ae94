/*
 * One entry in the ball list. It stores a ball's id, list index and level, shows the rarity frame
 * and either the level or a max badge, and sends clicks back to its manager. NodeInsSet must run
 * before SelectButton, because the manager is set only there.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallChangeNode : MonoBehaviour 
{
    private BallChangeManager ballChangeManager;
    [SerializeField]
    private Renderer ballModel = null;
    [SerializeField]
    private Image frameImage = null;
    [SerializeField]
    private Sprite[] frameSprites = null;
    [SerializeField]
    private Image rarityImage = null;
    [SerializeField]
    private Sprite[] raritySprites = null;
    [SerializeField]
    private Image levelImage = null;
    [SerializeField]
    private Text levelText = null;
    [SerializeField]
    private Image levelMaxImage = null;
    [SerializeField]
    private Image selectIcon = null;
    private int nodeNumber;
    private int level;
    private int ballId = 1;

    public Renderer GetBallRenderer { get { return ballModel; } }
    public int GetBallId { get { return ballId; } }

    /// <summary>
    /// rarity indexes both sprite arrays directly, so it must be within each array.
    /// </summary>
    public void NodeInsSet(int ballId,int nodeNumber,int level,int rarity, BallChangeManager ballChangeManager)
    {
        this.ballChangeManager = ballChangeManager;
        this.ballId = ballId;
        this.nodeNumber = nodeNumber;
        this.level = level;

        frameImage.sprite = frameSprites[rarity];
        rarityImage.sprite = raritySprites[rarity];

        // At or above the max level, the number and its background are hidden and the max badge is
        // shown instead.
        if(level >= MstDatas.MaxLevel)
        {
            levelImage.gameObject.SetActive(false);
            levelMaxImage.gameObject.SetActive(true);
            levelText.gameObject.SetActive(false);
        }
        else
        {
            levelMaxImage.gameObject.SetActive(false);
            levelImage.gameObject.SetActive(true);

            levelText.gameObject.SetActive(true);
            levelText.text = level.ToString();
        }
    }

    /// <summary>チェックが入ってるアイコンのオンオフ</summary>
    public void SelectIconActive(bool on)
    {
        selectIcon.gameObject.SetActive(on);
    }

    public void SelectButton()
    {
        // Passes the stored id, index and level so the manager can show this ball's stats.
        ballChangeManager.SelectCheck(ballId, nodeNumber, level);
    }

    /// <summary>
    /// Sets the layer on self and, depth-first, on every descendant object.
    /// </summary>
    public void SetLayerRecursively(GameObject self, int layer)
    {
        self.layer = layer;
        foreach (Transform child in self.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }
}
