/*
 * Runs the ball selection dialog. On opening it sums the player's equipment stats and, the first
 * time only, builds one node per ball with a saved level above 0. It then marks the ball in use
 * and shows its name, weight slot, stat gauges, model material and rarity particle. Clicking a
 * node calls SelectCheck, which moves the check mark and shows that ball's stats for its level.
 * BallSet passes the chosen id to the game controller and closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BallChangeManager : MonoBehaviour
{
    [SerializeField]
    private GameController gameController = null;
    [SerializeField]
    private DialogOpenClose ballChangeParent = null;
    [SerializeField]
    private Renderer ballModel = null;
    [SerializeField]
    private Shader stencilModel = null;
    [SerializeField]
    private Shader stencilModelCharacter = null;
    [SerializeField]
    private BallChangeNode ballChangeNodeOriginal = null;
    [SerializeField]
    private Text ballNameText = null;
    [SerializeField]
    private Image[] pondFrame = null;
    [SerializeField]
    private Image[] pondFilters = null;
    [SerializeField]
    private Image powerGauge = null;
    [SerializeField]
    private Image curveGauge = null;
    [SerializeField]
    private Image controlGauge = null;
    [SerializeField]
    private Image powerGaugeNonBall = null;
    [SerializeField]
    private Image curveGaugeNonBall = null;
    [SerializeField]
    private Image controlGaugeNonBall = null;
    [SerializeField]
    private GameObject usualPaticleParent = null;
    [SerializeField]
    private GameObject[] rarityParticles = null;

    private BallMst[] ballMsts;
    private List<BallChangeNode> ballChangeNodeList = new List<BallChangeNode>();
    private float powerParameter = 0;
    private float curveParameter = 0;
    private float controlParameter = 0;
    private int selectNodeNumber = 0;

    private void Awake()
    {
        ballMsts = MstDatas.BallMsts;
    }

    /// <summary>ボール選択画面の開始時にInactiveからActiveにしたときに呼ばれる</summary>
    public void ActiveOn()
    {
        // Glove, accessory and shoes values are summed per stat and passed to each gauge alongside
        // the ball's own stat in ParaSet.
        powerParameter = PlayerParameter.GlovePower + PlayerParameter.AccessoryPower + PlayerParameter.ShoesPower;
        curveParameter = PlayerParameter.GloveCurve + PlayerParameter.AccessoryCurve + PlayerParameter.ShoesCurve;
        controlParameter = PlayerParameter.GloveControl + PlayerParameter.AccessoryControl + PlayerParameter.ShoesControl;

        usualPaticleParent.SetActive(true);

        ballChangeParent.Open();

        // Nodes are built only once; a non-empty list only needs the selection refreshed.
        if(ballChangeNodeList.Count > 0)
        {
            InformationCheck();
        }
        else
        {
            BallListIns();
        }
    }

    /// <summary>現在所持しているボールをNodeオジェクトとして左側に表示する</summary>
    public void BallListIns()
    {
        // The template is enabled so its clones start active; InformationCheck hides it again
        // afterwards.
        ballChangeNodeOriginal.gameObject.SetActive(true);

        for (int i = 0; i < ballMsts.Length; i++)
        {
            var ballId = ballMsts[i].id;
            var level = SaveData.BallLevelLoad(ballId);
            // Balls with a saved level of 0 get no node.
            if (level == 0) continue;

            var node = Instantiate<BallChangeNode>(ballChangeNodeOriginal);
            node.transform.SetParent(ballChangeNodeOriginal.transform.parent);
            node.transform.localScale = Vector3.one;
            node.transform.localPosition = Vector3.zero;

            // The material is picked by master index i, while other code reaches master data by id
            // - 1.
            ModelInformation.BallMaterialChange(node.GetBallRenderer, i);

            Material[] ballMats = node.GetBallRenderer.materials;
            ballMats[0].shader = stencilModel;

            // The node's number is the count before Add, so it matches its index in
            // ballChangeNodeList.
            node.NodeInsSet(ballId, ballChangeNodeList.Count, level, ballMsts[i].rarity, this);
            ballChangeNodeList.Add(node);
        }

        InformationCheck();
    }

    /// <summary>現在使用しているボールにチェックを入れる</summary>
    private void InformationCheck()
    {
        int myBallId = PlayerParameter.MyBallID;

        // These defaults remain if no node matches MyBallID: weight 12, so slot 0, and an empty
        // name.
        int pond = 12;
        string ballName = string.Empty;

        for (int i = 0; i < ballChangeNodeList.Count; i++)
        {
            var id = ballChangeNodeList[i].GetBallId;
            var active = (id == myBallId);
            if (active)
            {
                selectNodeNumber = i;
                pond = ballMsts[id - 1].pond;
                ballName = ballMsts[id - 1].nameJpn;
                if (Language.NowLanguage == Language.LANGUAGE.English)
                {
                    ballName = ballMsts[id - 1].nameEng;
                }
            }
            ballChangeNodeList[i].SelectIconActive(active);
        }

        ballChangeNodeOriginal.gameObject.SetActive(false);

        // Weights 12 to 16 map to slots 0 to 4; e.g. 14 gives slot 2, and 20 is clamped to 4.
        var pondNumber = pond - 12;
        pondNumber = Mathf.Clamp(pondNumber, 0, 4);
        // The ball in use shows stats from PlayerParameter, while SelectCheck reads them from
        // master data by level.
        ParaSet(myBallId, ballName, pondNumber, PlayerParameter.BallPower, PlayerParameter.BallCurve, PlayerParameter.BallControl);
    }

    /// <summary>ボールのステータスを各UIに反映する</summary>
    private void ParaSet(int ballId, string ballName,int pondNumber, float ballPower,float ballCurve,float ballControl)
    {
        ballNameText.text = ballName;

        // The slot at pondNumber shows its frame and every other slot shows its filter; pondFrame
        // must be at least as long as pondFilters.
        for (int i = 0; i < pondFilters.Length; i++)
        {
            var flag = (i != pondNumber);
            pondFrame[i].gameObject.SetActive(!flag);
            pondFilters[i].gameObject.SetActive(flag);
        }

        GaugeAction.StatusDifferenceGauge(powerParameter, ballPower, 15, powerGaugeNonBall, powerGauge);
        GaugeAction.StatusDifferenceGauge(curveParameter, ballCurve, 15, curveGaugeNonBall, curveGauge);
        GaugeAction.StatusDifferenceGauge(controlParameter, ballControl, 15, controlGaugeNonBall, controlGauge);

        ModelInformation.BallMaterialChange(ballModel, ballId - 1);
        for (int i = 0; i < rarityParticles.Length; i++)
        {
            // Only the particle whose index equals the ball's rarity is turned on.
            rarityParticles[i].SetActive((i == ballMsts[ballId - 1].rarity));
        }
    }

    /// <summary>ボールを選択しなおしたときにステータスを表示する関数</summary>
    public void SelectCheck(int ballId, int nodeNumber, int level)
    {
        // Clears the previous node's check before selectNodeNumber moves.
        ballChangeNodeList[selectNodeNumber].SelectIconActive(false);

        BallMst ballMst = ballMsts[ballId - 1];
        var pondNumber = ballMst.pond - 12;
        pondNumber = Mathf.Clamp(pondNumber, 0, 4);
        string name = ballMst.nameJpn;
        if (Language.NowLanguage == Language.LANGUAGE.English)
        {
            name = ballMst.nameEng;
        }

        // Stats are comma-separated per level, with level 1 reading element 0; e.g. power
        // "10,12,15" at level 2 gives 12. A level outside the list leaves that stat at 0.
        var index = level - 1;
        var powerArray = ballMst.power.Split(',');
        var power = 0f;
        if (index >= 0 && index < powerArray.Length)
        {
            power = float.Parse(powerArray[index]);
        }
        var curveArray = ballMst.curve.Split(',');
        var curve = 0f;
        if (index >= 0 && index < curveArray.Length)
        {
            curve = float.Parse(curveArray[index]);
        }
        var controlArray = ballMst.control.Split(',');
        var control = 0f;
        if (index >= 0 && index < controlArray.Length)
        {
            control = float.Parse(controlArray[index]);
        }

        ParaSet(ballId, name, pondNumber, power, curve, control);
        selectNodeNumber = nodeNumber;

        ballChangeNodeList[selectNodeNumber].SelectIconActive(true);
    }

    public void BallSet()
    {
        // Uses the node last clicked, or the one marked when the dialog opened.
        gameController.BallChange(ballChangeNodeList[selectNodeNumber].GetBallId);

        DialogClose();
    }

    public void DialogClose()
    {
        // Turns every particle off so none stays visible after closing.
        usualPaticleParent.SetActive(false);
        for (int i = 0; i < rarityParticles.Length; i++)
        {
            rarityParticles[i].SetActive(false);
        }    

        ballChangeParent.Close();
    }
}
