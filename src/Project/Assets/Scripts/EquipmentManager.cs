/*
 * Runs the equipment screen. It sorts master-data IDs into seven category lists (head, face, body,
 * glove, accessory, shoes, ball) and builds each category's scroll of nodes, each with its own
 * preview model, the first time that category opens. A tapped node's ID goes to SaveData and to
 * the live model. EquipmentAwake must run before EquipmentInitialize, because the master arrays it
 * caches are indexed later. Every later call uses one category number both as an index into
 * idListArray and nodeListArray and, cast, as an ItemType. A level-up reads comma-separated
 * per-level costs and stats, charges coins, saves the new level and starts a performance; a
 * coroutine then refreshes nodes, re-equips and updates the status preview.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UnityEngine.Networking;
using Firebase;
using Firebase.Analytics;

/// <summary>
/// Holds the parallel per-category ID and node lists and the category now shown (selectNumber),
/// which PartsSet, the debug level tools and the experience tools all read.
/// </summary>
public class EquipmentManager : MonoBehaviour
{
    // パーツ達
    [SerializeField]
    PartsModelOriginalList partsModelOriginalList;

    // モデルチェック
    [SerializeField]
    ModelCheck modelCheck;

    // キャラクター情報
    CharacterMst[] characterMsts;

    // 装備情報
    EquipmentsMst[] equipmentsMsts;

    // 表示ボタン
    [SerializeField]
    PartsListButton[] partsListButtons;

    // アイテムスクロール
    [SerializeField]
    ItemScrollParent[] itemSelectParents;

    // ステータス表示一時文字変更
    [SerializeField]
    PlayerStatusCheck playerStatusCheck;

    // ステンシルシェーダー
    [SerializeField]
    Shader stensilModel;
    /// <summary>
    /// Put on every material of character and equipment previews by MskShaderSet, while
    /// stensilModel above goes only on a ball's first material.
    /// </summary>
    [SerializeField]
    Shader stensilModelCharacter;

    /// <summary>
    /// Guards the one-time filling of the ID lists and creation of both list arrays, so calling
    /// EquipmentInitialize again does not append duplicate IDs.
    /// </summary>
    bool idSet = false;
    bool firstSet = false;

    // 現在選択
    int selectNumber;

    // 目の色選択パーツ
    [SerializeField]
    HearColorSet[] hearColorSets;

    // 各リスト
    List<int>[] idListArray;

    // ノード複製元
    [SerializeField]
    ItemSelectNode nodeOriginal;

    // ノードリスト
    List<ItemSelectNode>[] nodeListArray;

    // 現在の顔表情
    ModelInformation.FaceType faceType;

    // 古い装備持つのに表示名情報を切る
    [NonSerialized]
    public GameObject oldItemCheckBalloon;

    // 装備登録
    [SerializeField]
    ModelInsSamples modelInsSamples;

    // アイテム情報ダイアログ
    [SerializeField]
    ItemInformationDialog itemInformationDialog;

    // ホーム管理
    [SerializeField]
    HomeManager homeManager;

    // 装備パフォーマンス
    [SerializeField]
    LevelUpPerformance levelUpPerformance;

    // デバッグ用
    [Header("デバッグ用")]
    public GameObject equipmentDebugParent;

    [SerializeField]
    Text[] idCheckText;



    // 取得関数
    public List<int>[] GetIDListArray { get { return idListArray; } }
    /// <summary>
    /// Returns the ball node list itself; it stays empty until the ball category is first opened
    /// through ItemListButton.
    /// </summary>
    public List<ItemSelectNode> GetBallNodeList { get { return ballNodeList; } }

    // 前のレベルアップ
    int oldSelectNumber = -1;

    // リスト
    List<int> headIDs = new List<int>();
    List<int> faceIDs = new List<int>();
    List<int> bodyIDs = new List<int>();
    List<int> gloveIDs = new List<int>();
    List<int> acceIDs = new List<int>();
    List<int> shoesIDs = new List<int>();
    List<int> ballIDs = new List<int>();

    // ノードリスト
    List<ItemSelectNode> headNodeList = new List<ItemSelectNode>();
    List<ItemSelectNode> faceNodeList = new List<ItemSelectNode>();
    List<ItemSelectNode> bodyNodeList = new List<ItemSelectNode>();
    List<ItemSelectNode> gloveNodeList = new List<ItemSelectNode>();
    List<ItemSelectNode> acceNodeList = new List<ItemSelectNode>();
    List<ItemSelectNode> shoesNodeList = new List<ItemSelectNode>();
    List<ItemSelectNode> ballNodeList = new List<ItemSelectNode>();

    void OnEnable()
    {
    }

    /// <summary>
    /// Caches the character and equipment master arrays; EquipmentInitialize and ModelIns index
    /// them by ID minus one, so this must run first.
    /// </summary>
    public void EquipmentAwake()
    {
        characterMsts = MstDatas.CharacterMsts;
        equipmentsMsts = MstDatas.EquipmentsMsts;
    }

    /// <summary>
    /// Fills the ID lists once, then opens category 0 (head) as the default view, closes any open
    /// balloon and refreshes the head nodes. On a repeat call the head nodes already exist, so
    /// ItemListButton refreshes them and NodeInformationUpdate(0) refreshes and sorts them a second
    /// time.
    /// </summary>
    public void EquipmentInitialize()
    {
        if (!idSet)
        {
            BallMst[] ballsMst = MstDatas.BallMsts;
            // idのリスト保持
            for (int i = 0; i < characterMsts.Length; i++)
            {
                // Character rows are split by itemType into head, face and body, and any other
                // type is skipped. IDs keep master order, which becomes each node's index.
                switch (characterMsts[i].itemType)
                {
                    case ItemType.Head: headIDs.Add(characterMsts[i].id); break;
                    case ItemType.Face: faceIDs.Add(characterMsts[i].id); break;
                    case ItemType.Body: bodyIDs.Add(characterMsts[i].id); break;
                }
            }
            for (int i = 0; i < equipmentsMsts.Length; i++)
            {
                // Only glove, accessory and shoes rows of the equipment master are kept.
                switch (equipmentsMsts[i].itemType)
                {
                    case ItemType.Glove: gloveIDs.Add(equipmentsMsts[i].id); break;
                    case ItemType.Accessory: acceIDs.Add(equipmentsMsts[i].id); break;
                    case ItemType.Shoes: shoesIDs.Add(equipmentsMsts[i].id); break;
                }
            }
            // Every ball master row becomes a ball ID, with no type filter.
            for (int i = 0; i < ballsMst.Length; i++)
            {
                ballIDs.Add(ballsMst[i].id);
            }
            // Callers pass a category number that is both an index here and cast to ItemType, so
            // the code relies on this order matching ItemType; index 3 is gloveIDs and is treated
            // as ItemType.Glove.
            idListArray = new List<int>[7] { headIDs, faceIDs, bodyIDs, gloveIDs, acceIDs, shoesIDs, ballIDs };
            // リスト生成
            nodeListArray = new List<ItemSelectNode>[7] { headNodeList, faceNodeList, bodyNodeList, gloveNodeList, acceNodeList, shoesNodeList, ballNodeList };
        }
        idSet = true;

        // 初期登録
        ItemListButton(0);

        firstSet = true;

        OldItemCheckBalloonOff();

        // Refreshes the owned state and order of the head nodes that ItemListButton(0) has just
        // built or refreshed.
        NodeInformationUpdate(0);
    }

    public void EquipmentUpdate()
    {

    }

    // listNumber → アイテム選択ボタンで押したカテゴリー
    public void ItemListButton(int listNumber)
    {
        // Only the scroll at listNumber stays active; itemSelectParents is indexed by category in
        // the same order as the ID lists.
        for (int i = 0; i < itemSelectParents.Length; i++)
        {
            if (i == listNumber)
            {
                itemSelectParents[i].gameObject.SetActive(true);
            }
            else
            {
                itemSelectParents[i].gameObject.SetActive(false);
            }
        }
        // Each category button shows its selected frame only when its index matches listNumber.
        for (int i = 0; i < partsListButtons.Length; i++)
        {
            partsListButtons[i].FrameColorChange(i == listNumber);
        }

        // リストにリストされてなければ、生成登録
        NodeIns(listNumber);

        // Switching tabs closes any balloon left open in the previous category.
        OldItemCheckBalloonOff();

        // ステータスに反映
        ItemType itemType = (ItemType)listNumber;
        // The status preview uses the item equipped in this category, read through GetSaveID;
        // head, face and body fall through to the full status display.
        StatusDialogCheck(itemType, GetSaveID(itemType));

        // Stored last, so PartsSet and the debug tools see the new category only after its nodes
        // exist.
        selectNumber = listNumber;
    }

    /// <summary>
    /// On the first visit to a category this builds one node per ID in that category; on later
    /// visits it refreshes the nodes. Because the nodes are built in ID order, a node's index
    /// equals the index of its ID.
    /// </summary>
    void NodeIns(int listNumber)
    {
        ItemType itemType = (ItemType)listNumber;
        // ID saved as equipped for this category; the node holding it starts marked active and
        // every other node starts inactive.
        int getId = GetSaveID(itemType);

        // なければリストに追加する
        if (nodeListArray[listNumber].Count == 0)
        {
            // The template is switched on only while cloning so the clones start active, and
            // switched off again after the loop.
            nodeOriginal.gameObject.SetActive(true);
            for (int u = 0; u < idListArray[listNumber].Count; u++)
            {
                ItemSelectNode insNode = Instantiate(nodeOriginal);
                // 親設定、ローカルポジションゼロ化
                insNode.transform.SetParent(itemSelectParents[listNumber].GetScrollContent.transform);
                // SetParent keeps the world transform by default, so scale and position are reset
                // afterwards to sit the node neatly in the scroll content.
                insNode.transform.localScale = Vector3.one;
                insNode.transform.localPosition = Vector3.zero;

                // u is stored as the node's number; PartsSet later receives that number and
                // indexes both lists with it.
                insNode.ItemNodeSet(itemType, idListArray[listNumber][u], u);

                // 装備IDをチェックして、このノードが装備しているかどうか
                if (idListArray[listNumber][u] != getId)
                {
                    insNode.SetActiveChange(false);
                }
                else
                {
                    insNode.SetActiveChange(true);
                }
                nodeListArray[listNumber].Add(insNode);

                // 専用モデル登録
                GameObject insObje;
                // Master arrays are zero-based while IDs start at 1, hence the minus one; for
                // balls ModelIns passes this index straight to BallMaterialChange. The created
                // object is not kept here and stays under the node's model parent.
                ModelIns(itemType, idListArray[listNumber][u] - 1, insNode.GetObjeParent.transform, out insObje);
            }

            // 入手順に並び変える
            NodeGetSort(listNumber);

            // ノードを非表示
            nodeOriginal.gameObject.SetActive(false);
        }
        else
        {
            // パラメータアップデート
            NodeInformationUpdate(listNumber);
        }
    }

    // モデルの専用専用IDに装着させる処理
    // 初期化時にIdがおかしくなるためここで生成処理
    public void ModelIns(ItemType itemType, int mstNumber, Transform parent, out GameObject insObje, bool shaderSet = true)
    {
        Renderer rend = null;
        // クローン生成
        GameObject insResultObje = null;

        Renderer maskRenderer = null;
        // Each case clones a preview for one category and leaves rend on the renderer that
        // receives the stencil shader at the end; the row's subID minus one selects the variant,
        // so subID 3 picks variant 2.
        switch (itemType)
        {
            case ItemType.Head:
                // A head preview clones the head model picked by the character row's subID minus
                // one and places it at a fixed offset under parent.
                GameObject copyHead = ClonObjeIns(ModelInformation.GetHeadModel(characterMsts[mstNumber].subID - 1),
                    modelInsSamples.HeadSample.localScale, modelInsSamples.HeadSample.rotation,
                    new Vector2(0, -150), parent);

                // 素体を生成
                modelInsSamples.BodySample.gameObject.SetActive(true);
                // A body clone from the sample is attached under the head so the head sits on a
                // body; the sample is switched on only for the copy and switched off again
                // afterwards.
                GameObject copyBody = ClonObjeIns(modelInsSamples.BodySample.gameObject,
                    modelInsSamples.BodySample.transform.localScale, modelInsSamples.BodySample.transform.rotation,
                    new Vector2(0, -0.04f), copyHead.transform);
                rend = partsModelOriginalList.RendererCheck(copyHead);
                maskRenderer = partsModelOriginalList.RendererCheck(copyBody);
                modelInsSamples.BodySample.gameObject.SetActive(false);
                // The body gets the stencil shader here because the final MskShaderSet call only
                // reaches rend.
                MskShaderSet(maskRenderer, itemType);

                insResultObje = copyHead;

                // If the head clone has no renderer, the method returns early and skips the face
                // setup and the final shader step.
                if (rend == null)
                {
                    insObje = copyHead;
                    return;
                }

                // 通常顔
                ModelInformation.HeadChange(rend, characterMsts[mstNumber].subID - 1, 0, 0, ModelInformation.FaceType.Normal);
                break;
            case ItemType.Face:
                // プレイヤーの頭部生成
                GameObject createHead = ClonObjeIns(ModelInformation.GetHeadModel(0),
                    modelInsSamples.HeadSample.localScale, modelInsSamples.HeadSample.rotation,
                    new Vector2(0, -150), parent);

                // 素体を生成
                modelInsSamples.BodySample.gameObject.SetActive(true);
                GameObject createBody = ClonObjeIns(modelInsSamples.BodySample.gameObject,
                    modelInsSamples.BodySample.transform.localScale, modelInsSamples.BodySample.transform.rotation,
                    new Vector2(0, -0.04f), createHead.transform);
                rend = partsModelOriginalList.RendererCheck(createHead);
                maskRenderer = partsModelOriginalList.RendererCheck(createBody);
                MskShaderSet(maskRenderer, itemType);
                modelInsSamples.BodySample.gameObject.SetActive(false);
                insResultObje = createHead;

                // As with heads, a missing renderer returns early and skips the face, eye-colour
                // and shader steps.
                if (rend == null)
                {
                    insObje = insResultObje;
                    return;
                }

                // 通常顔
                ModelInformation.FaceChange(rend, characterMsts[mstNumber].subID - 1, ModelInformation.FaceType.Normal);
                // 目の色
                ModelInformation.HearColorSet(rend, 0);

                break;
            case ItemType.Body:
                // Body, glove and shoes previews clone a single original renderer and then apply
                // the variant given by subID minus one.
                rend = ClonRendererIns(partsModelOriginalList.BodyOriginal,
                    modelInsSamples.ClothingSample.localScale, modelInsSamples.ClothingSample.rotation,
                    new Vector2(-1.5f, -25), parent);
                ModelInformation.BodyChange(rend, characterMsts[mstNumber].subID - 1, false);
                insResultObje = rend.gameObject;
                break;
            case ItemType.Glove:
                rend = ClonRendererIns(partsModelOriginalList.GloveOriginal,
                    modelInsSamples.GloveSample.localScale, modelInsSamples.GloveSample.rotation,
                    new Vector2(0, -7.6f), parent);
                ModelInformation.GloveChange(rend, equipmentsMsts[mstNumber].subID - 1, false);
                insResultObje = rend.gameObject;
                break;
            case ItemType.Accessory:
                // パターン
                int accType = equipmentsMsts[mstNumber].accessoryType;
                // An accessory's model is chosen by both subID and accessoryType. The returned
                // object is placed with CloneTransformSet without a further Instantiate here, and
                // type 0 gets its own fixed offset.
                GameObject pattenObje = ModelInformation.GetAcceModel(equipmentsMsts[mstNumber].subID - 1, accType);
                Vector2 pos = new Vector2(13.5f, 33.5f);
                if (accType == 0)
                {
                    pos = new Vector2(70, 60);
                }
                CloneTransformSet(pattenObje.transform, modelInsSamples.AcceSample(accType).localScale, modelInsSamples.AcceSample(accType).rotation, pos, parent);
                insResultObje = pattenObje.gameObject;
                rend = partsModelOriginalList.RendererCheck(pattenObje);
                break;
            case ItemType.Shoes:
                rend = ClonRendererIns(partsModelOriginalList.ShoesOriginal,
                    modelInsSamples.ShoesSample.localScale, modelInsSamples.ShoesSample.rotation,
                    new Vector2(0, 0), parent);
                ModelInformation.ShoesChange(rend, equipmentsMsts[mstNumber].subID - 1, false);
                insResultObje = rend.gameObject;
                break;
            // Ball previews pass mstNumber unchanged to BallMaterialChange; ItemSetID passes id
            // minus one in the same way, so both use the zero-based position.
            case ItemType.Ball:
                rend = ClonRendererIns(
                    partsModelOriginalList.BallOriginal,
                    modelInsSamples.BallSample.localScale, modelInsSamples.BallSample.rotation,
                    new Vector2(0, 0), parent);
                ModelInformation.BallMaterialChange(rend, mstNumber);
                insResultObje = rend.gameObject;
                break;
        }
        insObje = insResultObje;
        // shaderSet defaults to true; a caller passing false keeps the clone's original shaders.
        // For head and face, rend is the head renderer, so both the head and its body end with the
        // stencil shader.
        if (shaderSet)
        {
            MskShaderSet(rend, itemType);
        }
    }

    // 装備の所持情報などを刷新
    void NodeInformationUpdate(int listNumber)
    {
        // Each node reloads its own state first, and the order is then rebuilt, so an item that is
        // newly opened or levelled moves within the scroll.
        for (int i = 0; i < nodeListArray[listNumber].Count; i++)
        {
            nodeListArray[listNumber][i].NodeInformationRefresh();
        }

        // 入手順に並び変える
        NodeGetSort(listNumber);
    }

    // 入手順に並び変える
    void NodeGetSort(int listNumber)
    {
        // s counts the opened nodes placed so far: opened nodes are packed to the front in list
        // order and the others are moved to the end. For nodes A (open), B (closed), C (open), A
        // goes to 0, B to last and C to 1, giving A, C, B.
        int s = 0;
        for (int i = 0; i < nodeListArray[listNumber].Count; i++)
        {
            if (nodeListArray[listNumber][i].GetOpenCheck)
            {
                nodeListArray[listNumber][i].transform.SetSiblingIndex(s);
                s++;
            }
            else
            {
                // Each closed node moved to the last place lands after closed nodes moved earlier,
                // so the closed ones also keep list order; this relies on the content holding only
                // these nodes.
                nodeListArray[listNumber][i].transform.SetSiblingIndex(nodeListArray[listNumber].Count - 1);
            }
        }
    }

    // ステンシルシェーダーの変更処理
    void MskShaderSet(Renderer setRenderer, ItemType itemType)
    {
        // A null renderer is ignored, which covers head and face previews whose clone had no
        // renderer.
        if (setRenderer == null) { return; }
        // Reading materials gives this renderer its own material instances, so the shader change
        // does not reach other objects that share the source materials.
        Material[] mat = setRenderer.materials;
        // Balls change only their first material, to stensilModel; every other category changes
        // all of its materials to stensilModelCharacter.
        if(itemType == ItemType.Ball)
        {
            mat[0].shader = stensilModel;
        }
        else
        {
            for (int u = 0; u < mat.Length; u++)
            {
                mat[u].shader = stensilModelCharacter;
            }
        }
        setRenderer.materials = mat;
    }

    // クローン生成
    Renderer ClonRendererIns(Renderer insRenderer, Vector3 scale, Quaternion angle, Vector2 pos2D, Transform parent)
    {
        // Instantiating a Renderer component clones its whole GameObject and returns the matching
        // renderer on the copy.
        Renderer clonRend = Instantiate(insRenderer);
        CloneTransformSet(clonRend.transform, scale, angle, pos2D, parent);
        return clonRend;
    }
    GameObject ClonObjeIns(GameObject insObje, Vector3 scale, Quaternion angle, Vector2 pos2D, Transform parent)
    {
        GameObject clonRend = Instantiate(insObje);
        CloneTransformSet(clonRend.transform, scale, angle, pos2D, parent);
        return clonRend;
    }

    /// <summary>
    /// Because SetParent keeps the world transform, the given scale and rotation end up as the
    /// clone's world values, taken from the sample objects. pos2D is applied afterwards as a local
    /// position with z set to 0.
    /// </summary>
    void CloneTransformSet(Transform cloneTransform, Vector3 scale, Quaternion angle, Vector2 pos2D, Transform parent)
    {
        cloneTransform.localScale = scale;
        cloneTransform.rotation = angle;
        cloneTransform.SetParent(parent);
        cloneTransform.localPosition = new Vector3(pos2D.x,pos2D.y,0);
    }

    // 装備変更、リストノードをタップしたら変更
    public void PartsSet(int nodeNumber)
    {
        // ノードのオンオフ
        for (int i = 0; i < nodeListArray[selectNumber].Count; i++)
        {
            // Every node in the current category is switched off first, so after the next line
            // exactly one node is selected.
            nodeListArray[selectNumber][i].SetActiveChange(false);
        }
        nodeListArray[selectNumber][nodeNumber].SetActiveChange(true);

        // nodeNumber is the index stored by ItemNodeSet, so it maps to the same position in
        // idListArray.
        int id = idListArray[selectNumber][nodeNumber];

        // initializeSet is left false, so the choice is written to SaveData and PlayerParameter as
        // well as applied.
        ItemSetID(selectNumber, id);

        // ステータスダイアログ非アクティブ化
        itemInformationDialog.ActiveFalse(false);

        OldItemCheckBalloonOff();

        // UI更新
        homeManager.EquipRefresh();
    }

    /// <summary>
    /// Toggles a node's balloon. Tapping the open balloon closes it, and tapping another closes the
    /// old one and opens the new one. A null argument only closes whatever balloon is open.
    /// </summary>
    public void ItemBalloonCheckButton(GameObject balloon)
    {
        bool check = false;
        // The comparison must happen before OldItemCheckBalloonOff clears the field.
        if (oldItemCheckBalloon == balloon)
        {
            check = true;
        }
        OldItemCheckBalloonOff();
        if (check)
        {
            return;
        }
        if (balloon != null)
        {
            balloon.SetActive(true);
        }
        oldItemCheckBalloon = balloon;
    }

    /// <summary>
    /// Hides the balloon that is open and forgets it; a second call does nothing because the field
    /// is already null.
    /// </summary>
    void OldItemCheckBalloonOff()
    {
        if (oldItemCheckBalloon != null)
        {
            oldItemCheckBalloon.SetActive(false);
            oldItemCheckBalloon = null;
        }
    }

    // 初期セット
    // itemTypeよる、SaveDataを登録 
    public void ItemSetID(int selectNumber, int id, bool initializeSet = false)
    {
        OldItemCheckBalloonOff();

        ItemType itemType = (ItemType)selectNumber;
        // With initializeSet true, neither SaveData nor PlayerParameter is written; only the ball
        // material and EquipSet are updated.
        if (!initializeSet)
        {
            // MyCharacterID is indexed by category number for the six non-ball categories, so the
            // ball ID is kept out of it.
            if (itemType != ItemType.Ball)
            {
                // キャラID取得
                PlayerParameter.MyCharacterID[selectNumber] = id;
            }
            switch (itemType)
            {
                case ItemType.Head: SaveData.CharacterHeadID = id; break;
                case ItemType.Face: SaveData.CharacterFaceID = id; break;
                case ItemType.Body: SaveData.CharacterBodyID = id; break;
                case ItemType.Glove: SaveData.GloveID = id; break;
                case ItemType.Accessory: SaveData.AccessoryID = id; break;
                case ItemType.Shoes: SaveData.ShoesID = id; break;
                // The ball choice is also copied to PlayerParameter.MyBallID.
                case ItemType.Ball: SaveData.BallID = id; PlayerParameter.MyBallID = id; break;
            }
        }
        if (itemType == ItemType.Ball)
        {
            // Only balls get their material changed here, using id minus one as the zero-based
            // index; the other categories are left to EquipSet.ItemSet.
            ModelInformation.BallMaterialChange(modelCheck.BallModelRenderer(), id - 1);
        }

        EquipSet.ItemSet(itemType, id);


    }



    // 目の色切り替え
    public void HearColorChenge(int colorNumber)
    {
        // The previously saved colour is read before it is overwritten so that its selector can be
        // switched off; both it and colorNumber index hearColorSets.
        int selectBefore = SaveData.HearColorNumber;
        hearColorSets[selectBefore].SelectChange(false);
        hearColorSets[colorNumber].SelectChange(true);
        ModelInformation.HearColorSet(modelCheck.HeadModelRenderer(), colorNumber);
        SaveData.HearColorNumber = colorNumber;
        PlayerParameter.MyHearColor = colorNumber;
        // UI更新
        homeManager.EquipRefresh();
    }

    // 目の切り替え
    public void FaceTypeChange()
    {
        // Cycles through the face types but skips the last enum value. With five values the
        // sequence runs 0, 1, 2, 3 and wraps to 0 when it would reach 4; faceType starts at the
        // enum's default value 0.
        int chenge = (int)faceType;
        chenge++;
        // 最後の表情は切り替え対象外
        if (chenge >= Enum.GetValues(typeof(ModelInformation.FaceType)).Length - 1)
        {
            chenge = 0;
        }
        faceType = (ModelInformation.FaceType)chenge;
        homeManager.FaceEmotionCheck(faceType);
    }

    // アイテム情報ボタン
    public void ItemInformationCheck(int id, int partsNumber, ItemType itemType, int level, bool levelUpCheck, int nodeNumber, int needMoreCount = 0)
    {
        itemInformationDialog.InformationEquipSet(id, partsNumber, itemType, level, levelUpCheck, nodeNumber, needMoreCount);
    }

    // レベルアップ
    public void ItemLevelUp(int partsNumber, int id)
    {
        // 経験値
        int exp = 0;
        // 使用するカード枚数
        int useCard = 100;
        // 使用するコイン数
        int useCoin = 0;
        // 現在のレベル
        int level = 0;
        string[] useCardStr = null;
        string[] useCoinStr = null;

        // levelSub turns the one-based level into the index of the cost of reaching the next
        // level; level 3 reads index 2, the third comma-separated entry.
        int levelSub = 0;
        int categoryNumber = 0;

        // 装備かボールかで、マスタ参照を分ける
        if (partsNumber == 1)
        {
            // partsNumber 1 selects the equipment tables, and any other value is treated as a
            // ball.
            exp = SaveData.EquipmentExpLoad(id);
            level = SaveData.EquipmentLevelLoad(id);
            levelSub = level - 1;
            EquipmentsMst equipmentsMst = MstDatas.EquipmentsMsts[id - 1];
            // 使用するカード
            useCardStr = equipmentsMst.nextLevelCard.Split(',');
            // An empty entry keeps the default of 100 cards. For nextLevelCard "10,,30" at level
            // 2, levelSub is 1, the entry is empty, and useCard stays 100.
            if (!string.IsNullOrEmpty(useCardStr[levelSub]))
            {
                useCard = int.Parse(useCardStr[levelSub]);
            }
            // Coin costs are read only up to level 9; from level 10 useCoin stays 0 and no coins
            // are charged.
            if (level <= 9)
            {
                useCoinStr = equipmentsMst.nextLevelCoin.Split(',');
                if (!string.IsNullOrEmpty(useCoinStr[levelSub]))
                {
                    useCoin = int.Parse(useCoinStr[levelSub]);
                }
            }
            // The equipment row's own itemType becomes the category, which later picks the
            // max-parameter table and the node list to refresh.
            categoryNumber = (int)equipmentsMst.itemType;
        }
        else
        {
            exp = SaveData.BallExpLoad(id);
            level = SaveData.BallLevelLoad(id);
            levelSub = level - 1;
            BallMst ballMst = MstDatas.BallMsts[id - 1];
            // 使用するカード
            useCardStr = ballMst.nextLevelCard.Split(',');
            if (!string.IsNullOrEmpty(useCardStr[levelSub]))
            {
                useCard = int.Parse(useCardStr[levelSub]);
            }
            if (level <= 9)
            {
                useCoinStr = ballMst.nextLevelCoin.Split(',');
                if (!string.IsNullOrEmpty(useCoinStr[levelSub]))
                {
                    useCoin = int.Parse(useCoinStr[levelSub]);
                }
            }
            categoryNumber = (int)ItemType.Ball;
        }

        // Coins are checked before anything is written. On failure the home manager gets the
        // needed amount and the dialog closes, and no level or experience changes.
        if (SaveData.CoinCount < useCoin)
        {
            // コインが足りない
            homeManager.CoinFailuer(useCoin);
            // ステータスダイアログ非アクティブ化
            itemInformationDialog.ActiveFalse(false);
            return;
        }
        // useCard is passed as the amount of experience to subtract.
        LevelUpAction(id, level, exp, useCard, useCoin, partsNumber, categoryNumber);
    }

    // レベルアップ動作
    void LevelUpAction(int id, int level, int exp, int useExp, int useCoin, int partsNumber, int selectItemNumber, bool skipCheck = false)
    {
        // アイテムレベルを最大まで行っていた場合は処理を行わない
        if (level >= MstDatas.MaxLevel)
        {
            // At the maximum level the method returns before saving, charging or showing anything.
            return;
        }

        // 書き換え前のレベル
        int levelBefore = level - 1;
        // levelBefore is the zero-based index of the current level's stats, clamped at 0, and
        // levelAfter is the index for the new level. Level 3 gives levelBefore 2; level then
        // becomes 4 and levelAfter 3.
        if (levelBefore < 0) { levelBefore = 0; }
        // レベル追加記入
        level++;
        // 使用した経験値減算
        exp = exp - useExp;
        // 書き換え後のレベル
        int levelAfter = level - 1;
        // 文字列
        string name = string.Empty;
        // レアリティ
        int rarity = 0;
        // 上がるのに必要な経験値量
        string[] nextLevel = null;
        // 攻撃力のパロメータが上がるかどうか
        bool attackUpCheck = false;
        // カーブのパロメータが上がるかどうか
        bool curveUpCheck = false;
        // コントロールのパロメータがあがるかどうか
        bool controlUpCheck = false;
        // 攻撃力の文字列
        string[] powerStr = null;
        // カーブの文字列
        string[] curveStr = null;
        // コントロールの文字列
        string[] controlStr = null;
        // パロメータの差
        float attackBefore = 0;
        float attackAfter = 0;
        float curveBefore = 0;
        float curveAfter = 0;
        float controlBefore = 0;
        float controlAfter = 0;

        // 装備かボールかで、マスタ参照を分ける
        if (partsNumber == 1)
        {
            // Experience and level are saved before coins are deducted and stats compared.
            SaveData.EquipmentExpRecord(id, exp);
            SaveData.EquipmentLevelRecord(id, level);
            EquipmentsMst equipmentsMst = MstDatas.EquipmentsMsts[id - 1];
            name = equipmentsMst.nameJpn;
            if(Language.NowLanguage == Language.LANGUAGE.English)
            {
                name = equipmentsMst.nameEng;
            }
            rarity = equipmentsMst.rarity;
            nextLevel = equipmentsMst.nextLevelCard.Split(',');
            // 攻撃力
            powerStr = equipmentsMst.power.Split(',');
            // カーブ
            curveStr = equipmentsMst.curve.Split(',');
            // コントロール
            controlStr = equipmentsMst.control.Split(',');
        }
        else
        {
            SaveData.BallExpRecord(id, exp);
            SaveData.BallLevelRecord(id, level);
            BallMst ballMst = MstDatas.BallMsts[id - 1];
            name = ballMst.nameJpn;
            if (Language.NowLanguage == Language.LANGUAGE.English)
            {
                name = ballMst.nameEng;
            }
            rarity = ballMst.rarity;
            nextLevel = ballMst.nextLevelCard.Split(',');
            // 攻撃力
            powerStr = ballMst.power.Split(',');
            // カーブ
            curveStr = ballMst.curve.Split(',');
            // コントロール
            controlStr = ballMst.control.Split(',');
        }
        // A useExp of 0, as the debug path passes, is replaced by the card cost listed for the
        // current level so that the performance shows a value. The experience already saved was
        // computed with 0, so it is unchanged.
        if (useExp == 0)
        {
            useExp = int.Parse(nextLevel[levelBefore]);
        }

        // Coins are deducted and PlayerPrefs.Save writes preferences to disk before the history
        // entry and the performance.
        SaveData.CoinCount -= useCoin;
        PlayerPrefs.Save();
        // The history entry is recorded only when the performance is not skipped.
        if (!skipCheck)
        {
            // カードを使用、パフォーマンス後、レベルアップ
            JALNEDOR.GameHistory.InsertLevelUp(selectItemNumber, id, level, rarity, useCoin, SaveData.CoinCount, null, null);
        }

        // 所得パロメータにたして上がるかどうかより異なる
        if (!string.IsNullOrEmpty(powerStr[levelAfter]))
        {
            // Before and after values are read only when the new level has a non-empty entry, and
            // the up flag is set only on a strict increase. For power "10,12,12", going from level
            // 2 to 3 reads 12 and 12, so attackUpCheck stays false.
            attackAfter = float.Parse(powerStr[levelAfter]);
            attackBefore = float.Parse(powerStr[levelBefore]);
            if (attackAfter > attackBefore) { attackUpCheck = true; }
        }
        if (!string.IsNullOrEmpty(curveStr[levelAfter]))
        {
            curveAfter = float.Parse(curveStr[levelAfter]);
            curveBefore = float.Parse(curveStr[levelBefore]);
            if (curveAfter > curveBefore) { curveUpCheck = true; }
        }
        if (!string.IsNullOrEmpty(controlStr[levelAfter]))
        {
            controlAfter = float.Parse(controlStr[levelAfter]);
            controlBefore = float.Parse(controlStr[levelBefore]);
            if (controlAfter > controlBefore) { controlUpCheck = true; }
        }

        // ステータスダイアログ非アクティブ化
        itemInformationDialog.ActiveFalse(true);

        //ダイアログのオブジェクト格納
        GameObject dialogParent = itemInformationDialog.GetObjeParent;

        // スキップ時は演出をカット
        if (!skipCheck)
        {
            // ダイアログを複製
            GameObject copyDialog = Instantiate(dialogParent);
            // The copy is placed under the same parent with the same local transform, so it sits
            // exactly where the dialog is.
            copyDialog.transform.SetParent(dialogParent.transform.parent);
            copyDialog.transform.localPosition = dialogParent.transform.localPosition;
            copyDialog.transform.localEulerAngles = dialogParent.transform.localEulerAngles;
            copyDialog.transform.localScale = dialogParent.transform.localScale;

            // カテゴリー比較
            float maxParaAttack = 0, maxParaCurve = 0, maxParaControl = 0;
            // The max values for each category scale the performance's stat display; head, face
            // and body have no case and keep 0.
            switch ((ItemType)selectItemNumber)
            {
                case ItemType.Glove:
                    maxParaAttack = MstDatas.GloveParaMax[0];
                    maxParaCurve = MstDatas.GloveParaMax[1];
                    maxParaControl = MstDatas.GloveParaMax[2];
                    break;
                case ItemType.Accessory:
                    // パターン
                    EquipmentsMst accessoryMst = MstDatas.EquipmentsMsts[id - 1];

                    // Accessories get an extra parent object at a fixed depth chosen by
                    // accessoryType, and that parent replaces dialogParent as the transform given
                    // to the performance.
                    GameObject parentObj = new GameObject();
                    parentObj.transform.SetParent(copyDialog.transform.parent);
                    parentObj.transform.localScale = Vector3.one;
                    if (accessoryMst.accessoryType == 0)
                    {
                        parentObj.transform.localPosition = new Vector3(0, copyDialog.transform.localPosition.y, -300);
                    }
                    else
                    {
                        parentObj.transform.localPosition = new Vector3(0, copyDialog.transform.localPosition.y, -200);
                    }
                    copyDialog.transform.SetParent(parentObj.transform);
                    dialogParent = parentObj;

                    maxParaAttack = MstDatas.AccesoryParaMax[0];
                    maxParaCurve = MstDatas.AccesoryParaMax[1];
                    maxParaControl = MstDatas.AccesoryParaMax[2];
                    break;
                case ItemType.Shoes:
                    maxParaAttack = MstDatas.ShoesParaMax[0];
                    maxParaCurve = MstDatas.ShoesParaMax[1];
                    maxParaControl = MstDatas.ShoesParaMax[2];
                    break;
                case ItemType.Ball:
                    maxParaAttack = MstDatas.BallParaMax[0];
                    maxParaCurve = MstDatas.BallParaMax[1];
                    maxParaControl = MstDatas.BallParaMax[2];
                    break;
            }

            // 経験値上がるパフォーマンススタート
            levelUpPerformance.PeformanceStart(name, rarity, level, dialogParent.transform, useExp,
                attackBefore, attackAfter, maxParaAttack,
                curveBefore, curveAfter, maxParaCurve,
                controlBefore, controlAfter, maxParaControl,
                attackUpCheck, curveUpCheck, controlUpCheck);

            // コピーしたオブジェクト削除
            Destroy(copyDialog.gameObject);
            // The copy, and for accessories the extra parent holding it, are destroyed after
            // PeformanceStart returns; Destroy takes effect at the end of the frame.
            if ((ItemType)selectItemNumber == ItemType.Accessory) { Destroy(dialogParent); }
        }

        // Node refresh, re-equip and the status update run in a coroutine so that they can wait
        // briefly after the performance starts.
        StartCoroutine(LevelUpWaitAction(selectItemNumber, id, skipCheck));
    }

    /// <summary>
    /// Waits 0.2 seconds unless skipping. It then closes the balloon, refreshes and re-sorts the
    /// category's nodes, re-applies the item to the player if it is the equipped one, and updates
    /// the status preview for that item.
    /// </summary>
    IEnumerator LevelUpWaitAction(int selectItemNumber, int id, bool skipCheck)
    {
        if (!skipCheck)
        {
            yield return new WaitForSeconds(0.2f);
        }

        OldItemCheckBalloonOff();

        // ノード更新
        NodeInformationUpdate(selectItemNumber);

        // 装備しているなら、再装備で反映
        ItemType itemType = (ItemType)selectItemNumber;
        bool setItem = false;
        // Only the equipped item's new level is pushed to PlayerSetting; other items change in
        // SaveData alone.
        if (GetSaveID(itemType) == id)
        {
            setItem = true;
        }

        if (setItem)
        {
            // 再装備で反映
            if (itemType == ItemType.Ball)
            {
                PlayerSetting.BallSet(id, SaveData.BallLevelLoad(id));
            }
            else
            {
                PlayerSetting.EquipmentSet(id, SaveData.EquipmentLevelLoad(id));
            }
        }

        // The preview shows the levelled item even when it is not the equipped one.
        StatusDialogCheck(itemType, id);
    }

    // 一時ステータスチェック
    public void StatusDialogCheck(ItemType itemType, int itemId)
    {
        // 装備切り替え時に、テストステータスバーにアタリメモリ
        if (itemType == ItemType.Ball)
        {
            // Balls, the three equipment categories and the character parts each take a different
            // preview path.
            BallStatusCheck(itemId);
        }
        else if (itemType == ItemType.Glove || itemType == ItemType.Accessory || itemType == ItemType.Shoes)
        {
            EquipStatusCheck(itemType, itemId);
        }
        else
        {
            // Head, face, body and any other type show the full current status.
            AllStatusCheck();
        }
    }

    // 現在のものをそのまま表示
    void AllStatusCheck()
    {
        playerStatusCheck.AllCheck();
    }

    // 装備用追加分割だか
    void EquipStatusCheck(ItemType itemType, int itemId)
    {
        // レベル+追加分
        EquipmentsMst equipes = MstDatas.EquipmentsMsts[itemId - 1];
        string name = equipes.nameJpn;
        if (Language.NowLanguage == Language.LANGUAGE.English)
        {
            name = equipes.nameEng;
        }
        // Saved levels are one-based, so minus one gives the index into the comma-separated stat
        // lists.
        int level = SaveData.EquipmentLevelLoad(itemId) - 1;
        // 攻撃力
        string[] attackStrs = equipes.power.Split(',');

        float attack = 0;

        // An index out of range, including -1 from level 0, leaves the stat at 0 instead of
        // throwing.
        if (0 <= level && level < attackStrs.Length)
        {
            attack = float.Parse(attackStrs[level]);
        }

        // カーブ
        string[] curveStrs = equipes.curve.Split(',');

        float curve = 0;
        if (0 <= level && level < curveStrs.Length)
        {
            curve = float.Parse(curveStrs[level]);
        }
        // コントロール
        string[] controlStrs = equipes.control.Split(',');

        float controll = 0;
        if (0 <= level && level < controlStrs.Length)
        {
            controll = float.Parse(controlStrs[level]);
        }
        // Only glove, accessory and shoes have preview calls; any other type does nothing, and
        // StatusDialogCheck sends only those three here.
        switch (itemType)
        {
            case ItemType.Glove:
                playerStatusCheck.GloveSelectParaCheck(attack, curve, controll);
                break;
            case ItemType.Accessory:
                playerStatusCheck.AcceSelectParaCheck(attack, curve, controll);
                break;
            case ItemType.Shoes:
                playerStatusCheck.ShoesSelectParaCheck(attack, curve, controll);
                break;
            default:
                break;
        }
    }

    // ボール
    void BallStatusCheck(int itemId)
    {
        BallMst ballMst = MstDatas.BallMsts[itemId - 1];
        // pond minus 12, clamped to 0 through 4; pond 14 gives 2, and pond 20 gives 4.
        int pondClass = ballMst.pond - 12;
        pondClass = Mathf.Clamp(pondClass, 0, 4);
        string name = ballMst.nameJpn;
        if (Language.NowLanguage == Language.LANGUAGE.English)
        {
            name = ballMst.nameEng;
        }
        int level = SaveData.BallLevelLoad(itemId) - 1;
        // 攻撃力
        string[] attackStrs = ballMst.power.Split(',');

        float attack = 0;

        if (0 <= level && level < attackStrs.Length)
        {
            attack = float.Parse(attackStrs[level]);
        }

        // カーブ
        string[] curveStrs = ballMst.curve.Split(',');

        float curve = 0;
        if (0 <= level && level < curveStrs.Length)
        {
            curve = float.Parse(curveStrs[level]);
        }
        // コントロール
        string[] controlStrs = ballMst.control.Split(',');

        float controll = 0;
        if (0 <= level && level < controlStrs.Length)
        {
            controll = float.Parse(controlStrs[level]);
        }
        // The raw pond value is passed on with the three stats, which were read the same way as in
        // EquipStatusCheck.
        playerStatusCheck.BallSelectParaCheck(attack, curve, controll, ballMst.pond);
    }

    // SaveDataのIDを返す（ユーザーがセットしている装備のID）
    public int GetSaveID(ItemType itemType)
    {
        int saveID = 0;
        switch (itemType)
        {
            case ItemType.Head: saveID = SaveData.CharacterHeadID; break;
            case ItemType.Face: saveID = SaveData.CharacterFaceID; break;
            case ItemType.Body: saveID = SaveData.CharacterBodyID; break;
            case ItemType.Glove: saveID = SaveData.GloveID; break;
            case ItemType.Accessory: saveID = SaveData.AccessoryID; break;
            case ItemType.Shoes: saveID = SaveData.ShoesID; break;
            case ItemType.Ball: saveID = SaveData.BallID; break;
            // Types outside the seven categories return 1.
            default: saveID = 1; break;
        }
        return saveID;
    }

    /// <summary>
    /// Runs the debug level change with the performance; ForcedLevelChangeSkip passes true, which
    /// skips the history entry, the performance and the 0.2-second wait.
    /// </summary>
    public void ForcedLevelChange(bool up)
    {
        DebugLevelUpAction(up, false);
    }

    public void ForcedLevelChangeSkip(bool up)
    {
        DebugLevelUpAction(up, true);
    }

    // レベル変更（デバッグ）
    // false=レベルダウン、true=レベルアップ
    public void DebugLevelUpAction(bool up, bool performanceSkip)
    {
        // キャラクターパーツは対象外
        if (this.selectNumber <= 2) { return; }
        // Copied into a local that shadows the field, so the coroutine receives the category as it
        // was at the time of the call.
        int selectNumber = this.selectNumber;
        // アイテムId
        int itemId = 0;
        // 経験値
        int exp = 0;
        // 選択しているカテゴリー
        int category = 0;
        // 現在のレベル
        int level = 0;
        // The last node whose SelectCheck is true supplies the item; if none is selected, itemId
        // stays 0.
        List<ItemSelectNode> nodeList = nodeListArray[selectNumber];
        for (int i = 0; i < nodeList.Count; i++)
        {
            if (nodeList[i].SelectCheck())
            {
                itemId = nodeList[i].GetItemId;
            }
        }
        // category 1 makes LevelUpAction use the equipment tables, and 2 makes it use the ball
        // tables.
        if (selectNumber != (int)ItemType.Ball)
        {
            category = 1;
            exp = SaveData.EquipmentExpLoad(itemId);
            level = SaveData.EquipmentLevelLoad(itemId);
        }
        else
        {
            category = 2;
            exp = SaveData.BallExpLoad(itemId);
            level = SaveData.BallLevelLoad(itemId);
        }

        // アイテムレベルが上限・下限の場合は処理を行わない
        if ((up && level >= MstDatas.MaxLevel)
            ||
            (!up && level <= 1))
        {
            return;
        }

        if (!up)
        {
            // A level-down moves the level back by two and lets LevelUpAction add one, for a net
            // change of minus one. Level 5 becomes 3 here and is saved as 4, with stats compared
            // at indices 2 and 3.
            level -= 2;
        }
        if (level >= MstDatas.MaxLevel) { return; }

        // ステータス表示更新のため
        itemInformationDialog.ModelIns(itemId - 1, (ItemType)selectNumber);
        StartCoroutine(DebugLevelUpAction(itemId, level, exp, category, selectNumber, performanceSkip));
    }

    /// <summary>
    /// Waits one frame, then runs LevelUpAction with zero cards and zero coins, so nothing is
    /// charged and experience stays as it is.
    /// </summary>
    IEnumerator DebugLevelUpAction(int id, int level, int exp, int partsNumber, int selectItemNumber, bool skipCheck)
    {
        yield return null;
        LevelUpAction(id, level, exp, 0, 0, partsNumber, selectItemNumber, skipCheck);
    }

    /// <summary>
    /// Adds or removes a rarity-based amount of experience for the selected item: rarity 0 moves
    /// 300, rarity 1 moves 100 and any other rarity moves 10. Removal stops at 0, and character
    /// parts are skipped.
    /// </summary>
    public void ExpChange(bool up)
    {
        // キャラクターパーツは対象外
        if (this.selectNumber <= 2) { return; }
        int selectNumber = this.selectNumber;

        int itemId = 0;
        int exp = 0;
        List<ItemSelectNode> nodeList = nodeListArray[selectNumber];
        for (int i = 0; i < nodeList.Count; i++)
        {
            if (nodeList[i].SelectCheck())
            {
                itemId = nodeList[i].GetItemId;
            }
        }
        if (selectNumber != (int)ItemType.Ball)
        {
            exp = SaveData.EquipmentExpLoad(itemId);
            EquipmentsMst equipmentsMst = MstDatas.EquipmentsMsts[itemId - 1];
            int expChange = 10;
            if (equipmentsMst.rarity == 0)
            {
                expChange = 300;
            }
            else if (equipmentsMst.rarity == 1)
            {
                expChange = 100;
            }
            if (up)
            {
                exp += expChange;
            }
            else
            {
                // Clamping at 0 means that removing 300 from 120 saves 0, not -180.
                exp -= expChange;
                if (exp < 0)
                {
                    exp = 0;
                }
            }
            SaveData.EquipmentExpRecord(itemId, exp);
        }
        else
        {
            exp = SaveData.BallExpLoad(itemId);
            BallMst ballMst = MstDatas.BallMsts[itemId - 1];
            int expChange = 10;
            if (ballMst.rarity == 0)
            {
                expChange = 300;
            }
            else if (ballMst.rarity == 1)
            {
                expChange = 100;
            }
            if (up)
            {
                exp += expChange;
            }
            else
            {
                exp -= expChange;
                if (exp < 0)
                {
                    exp = 0;
                }
            }
            SaveData.BallExpRecord(itemId, exp);
        }

        // Refreshes the nodes so they show the new experience and re-sort if their open state
        // changed.
        NodeInformationUpdate(selectNumber);
    }
}
