/*
 * Drives one character. ModelSet binds the CharacterModel, turns saved item ids into master-table
 * entries that change hair, body, gloves, shoes and accessory, and puts the whole hierarchy on one
 * layer. Motions are chosen by clearing and setting animator bools prefixed with "is", and each
 * motion change also sets a facial expression. While the face is Normal or Close, Update runs a
 * blink loop, and FaceEmotionSet mirrors expressions to an optional header controller. ModelSet
 * must run before the face and motion methods, because they read the ids and the animator it
 * stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// キャラクターの制御
/// </summary>
public class CharacterModelController : MonoBehaviour
{
    [Header("----- CharacterAnimation -----")]
    public CharacterModel characterModel;

    [SerializeField]
    DummyBallModel dummyBallModel;

    [SerializeField]
    AccessoryModel accessoryModel;

    [SerializeField]
    GameObject characterParent;

    [SerializeField]
    [Header("----- Custom -----")]
    Shader stencilModelShader;

    [SerializeField]
    GameObject filter;
    /// <summary>
    /// キャラの表情のコルーチン
    /// </summary>
    public Coroutine faceEmotionRoutine;

    /// <summary>
    /// 選択ヘッダーか否か
    /// </summary>
    public bool isHeader;

    /// <summary>
    /// Seconds left before the next blink step; it starts at a random 3 to 6 seconds.
    /// </summary>
    float closeLoopTime;

    /// <summary>
    /// 0 while the eyes are open and waiting, 1 while they are closed for a blink.
    /// </summary>
    int closeLoopCount;

    /// <summary>
    /// キャラクターID
    /// </summary>
    int[] characterId = new int[0];//キャラクターID

    /// <summary>
    /// どっちのキャラクターか（P1 or P2
    /// </summary>
    public bool IsPlayer1 { get; private set; }

    /// <summary>
    /// 現在のモデル
    /// </summary>
    public CharacterModel NowCharacterModel { get; private set; }

    /// <summary>
    /// 現在のアニメーター
    /// </summary>
    public Animator NowAnimator { get; private set; }

    /// <summary>
    /// 現在の動かす親オブジェクト
    /// </summary>
    public GameObject NowMover { get; private set; }

    /// <summary>
    /// 再生中のアニメーション
    /// </summary>
    public enum AnimationName
    {
        //! 投げ
        Throw = 0,
        //! よろこび
        Good,
        //! 残念
        Bad,
        //! 歩く
        Walk,
        //! 勝利
        Win,
        //! 敗北
        Lose,
        //! カットイン_2人
        Cutin_2,
        //! カットイン_3人
        Cutin_3,
        //! カットイン_4人
        Cutin_4,
        //! 拍手
        Clap,
        //! 選択肢状態
        StayMove1,
        /// <summary>
        /// An alias with the same value as Cutin_2, so both names denote one animation value.
        /// </summary>
        Cutin1 = Cutin_2,

    }
 
    /// <summary>
    /// 再生中のアニメーションの文字化
    /// </summary>
    /// <param name="animationName">Animation name.</param>
    public string NowAnimationHashName(AnimationName animationName)
    {
        // Builds the full state path on the base layer. For example, Walk gives "Base Layer.Walk",
        // which GetAnimationNormalizedTime hashes to compare with the playing state.
        return "Base Layer." + animationName;
    }

    /// <summary>
    /// 現在の顔の状態
    /// </summary>
    public ModelInformation.FaceType NowFaceType { get; private set; }

    /// <summary>
    /// ローカル用の表情コントローラー
    /// </summary>
    public CharacterModelController headerCharacterModelController { get; set; }

    /// <summary>
    /// アニメーション中かどうか
    /// </summary>
    public bool NowAnimating { get; set; }

    void Start()
    {
        closeLoopTime = UnityEngine.Random.Range(3f, 6f);
    }

    void Update()
    {
        FaceEmotionUpdate();
    }

    /// <summary>
    /// モデルをセットする
    /// </summary>
    public void ModelSet(int[] cId, int hearColor)
    {
        // Ids are read by position: index i is cast to (ItemType)i, so the array order must follow
        // the ItemType values. Index 1 is also read directly as the face id by the Head case and
        // by FaceEmotionSet.
        characterId = cId;

        NowCharacterModel = characterModel;

        NowAnimator = characterModel.animator;

        NowMover = characterModel.master;
        //スクリプトの子供のアクセサリーとキャラクターに対して行う
        NowCharacterModel.InnerModelSet(dummyBallModel, accessoryModel);
        //頭と体IDそれぞれをマスタIDに変換、装備変更
        for (int forIndex = 0; forIndex < characterId.Length; forIndex++)
        {
            //...頭のセーブIDのとき
            int saveIdValue = characterId[forIndex];

            //!< マスターIDに変換した値
            int masterId = MstDatas.IdToMstNumber(saveIdValue, (ItemType)forIndex);

            switch((ItemType)forIndex)
            {
                // Hair is changed from both the head entry and the table entry at characterId[1] -
                // 1, with hearColor passed through and the face set to Normal.
                case ItemType.Head://頭
                    //* マスターID - 1する理由:何番目かを求める為
                    ModelInformation.HearModelChenge(NowCharacterModel.headMeshRenderer,
                        MstDatas.CharacterMsts[masterId].subID - 1,
                        MstDatas.CharacterMsts[characterId[1] - 1].subID - 1, hearColor, ModelInformation.FaceType.Normal);
                    break;
                case ItemType.Body://体
                    ModelInformation.BodyChange(NowCharacterModel.bodyMeshRenderer,
                        MstDatas.CharacterMsts[masterId].subID - 1, true);
                    break;
                case ItemType.Glove://..手
                    ModelInformation.GloveChange(NowCharacterModel.bodyMeshRenderer,
                        MstDatas.EquipmentsMsts[masterId].subID - 1, true);
                    break;
                case ItemType.Shoes://足
                    ModelInformation.ShoesChange(NowCharacterModel.bodyMeshRenderer,
                        MstDatas.EquipmentsMsts[masterId].subID - 1, true);
                    break;
                // The previous accessory object is destroyed at once and its reference cleared
                // before the new one is created, so repeated ModelSet calls do not stack
                // accessories. The holder is then activated.
                case ItemType.Accessory://首飾り
                    //空冠の生成を破棄し、生成
                    if (accessoryModel.model != null)
                    {
                        DestroyImmediate(accessoryModel.model.gameObject);
                        accessoryModel.model = null;
                    }
                    //変数に値を入れる
                    accessoryModel.model = ModelInformation.AcceIns(MstDatas.EquipmentsMsts[masterId].subID - 1, MstDatas.EquipmentsMsts[masterId].accessoryType, accessoryModel.gameObject, new Vector3(0, 0, 0), new Vector3(0, 0, 0)); ;
                    accessoryModel.gameObject.SetActive(true);
                    break;
            }

        }

        //レイヤセット
        SetLayerRecursively(gameObject, 10);
    }

    /// <summary>
    /// ボールのモデルを設定する
    /// </summary>
    /// <param name="active"></param>
    /// <param name="isPlayer1"></param>
    public void BallSet(bool active, bool isPlayer1)
    {
        // Shows or hides the ball and gives it the material of player 1's or player 2's ball. The
        // stored ball ids start at 1, so id 3 selects material index 2.
        dummyBallModel.gameObject.SetActive(active);

        int usePlayerBallId = PlayerParameter.Player1BallID;
        if (!isPlayer1)
        {
            usePlayerBallId = PlayerParameter.Player2BallID;
        }
        //ID番号を引数にとるので-1
        ModelInformation.BallMaterialChange(dummyBallModel.meshRenderer, usePlayerBallId - 1);
    }

    /// <summary>
    /// ボタンが押されたときのメソッド
    /// </summary>
    /// <param name="motionName">モーション名</param>
    public void MotionButton(string motionName, ModelInformation.FaceType faceType, float speed = 1)
    {
        // Clears the "is" bool for every AnimationName before setting the requested one, so a
        // previous motion's flag does not stay on; for example, "Throw" sets isThrow. A null or
        // empty name leaves every bool cleared, and the speed and expression are applied in either
        // case.
        for (int i = 0; i < Enum.GetNames(typeof(AnimationName)).Length; ++i)
        {
            string at = "is" + (AnimationName)i;
            NowAnimator.SetBool(at, false);
        }
        if(!string.IsNullOrEmpty(motionName))
        {
            NowAnimator.SetBool("is" + motionName, true);
        }

        NowAnimator.speed = speed;

        FaceEmotionSet(faceType);
    }

    /// <summary>
    /// ボタンが押されたときのメソッド(motionNameResetで引数は入らない
    /// </summary>
    public void MotionReset()
    {
        // Clears the bools as MotionButton does but sets no motion, and returns the face to
        // Normal, which lets the blink loop run again.
        for (int i = 0; i < Enum.GetNames(typeof(AnimationName)).Length; ++i)
        {
            string at = "is" + (AnimationName)i;
            NowAnimator.SetBool(at, false);
        }
        FaceEmotionSet(ModelInformation.FaceType.Normal);
    }

    /// <summary>
    /// Sliderを動かした時にアニメーションのスピードを変更するメソッド
    /// </summary>

    public void MotionSpeed(float speed)
    {
        NowAnimator.speed = speed;
    }

    /// <summary>
    /// ボタンが押されたときのメソッド
    /// </summary>
    public void ThrowPositonSet(float posX)
    {
        // Moves only the parent's world X and keeps its Y and Z, whereas ThrowPositonReset zeroes
        // the local position.
        characterParent.transform.position = new Vector3(posX, characterParent.transform.position.y, characterParent.transform.position.z);
    }
    /// <summary>
    /// 位置をもとに戻す
    /// </summary>
    public void ThrowPositonReset()
    {
        characterParent.transform.localPosition = Vector3.zero;
    }


    /// <summary>
    /// 表情を変える
    /// </summary>
    /// <param name="faceType"></param>
    public void FaceEmotionSet(ModelInformation.FaceType faceType)
    {
        // Applies the expression to the head mesh using the face id in characterId[1], so ModelSet
        // must already have stored at least two ids. The master table is indexed by id - 1 and the
        // face variant by subID - 1. A header controller is marked isHeader, which stops its own
        // blink loop, and it receives every expression except Close, so it does not copy the
        // blinks.
        NowFaceType = faceType;

        int faceId = characterId[1];

        int subID = MstDatas.CharacterMsts[faceId - 1].subID - 1;
        ModelInformation.FaceChange(NowCharacterModel.headMeshRenderer, subID, faceType);

        if(headerCharacterModelController != null)
        {
            headerCharacterModelController.isHeader = true;
            if(faceType != ModelInformation.FaceType.Close)
            headerCharacterModelController.FaceEmotionSet(faceType);
        }
    }

    /// <summary>
    /// たまに目を細くする
    /// </summary>
    void FaceEmotionUpdate()
    {
        // Header copies never blink, and any expression other than Normal or Close pauses the loop
        // so that expression is not overwritten.
        if(isHeader)
        {
            return;
        }
        if (NowFaceType != ModelInformation.FaceType.Normal && NowFaceType != ModelInformation.FaceType.Close)
        {
            return;
        }
        closeLoopTime -= Time.deltaTime;

        // A two-step cycle: after the 3 to 6 second wait the eyes close for 0.1 s, then they
        // reopen and a new wait is drawn. For example, a wait of 4.2 s gives 4.2 s open, about 0.1
        // s closed, then open again. Time left over below zero is discarded, not carried into the
        // next step.
        if (closeLoopTime < 0)
        {
            if (closeLoopCount == 0)
            {
                FaceEmotionSet(ModelInformation.FaceType.Close);
                closeLoopCount = 1;
                closeLoopTime = 0.1f;
            }
            else
            {
                FaceEmotionSet(ModelInformation.FaceType.Normal);
                closeLoopCount = 0;
                closeLoopTime = UnityEngine.Random.Range(3f, 6f);
            }
        }
    }


    /// <summary>
    /// アニメーションの進行度を得る
    /// </summary>
    /// <completion>アニメーションが終了したのか Returns:if ended it is 1</completion>
    /// <param name="animationName">進行度を得たいアニメーション名</param>
    public float GetAnimationNormalizedTime(AnimationName animationName)
    {
        // Returns normalizedTime only when the layer 0 state is the named one; any other state
        // gives 0. A missing controller logs an error and returns 1, the same value a finished
        // animation reports. normalizedTime reaches 1 at the end of one play and keeps growing on
        // looping states.
        Animator animator = NowAnimator;
        if (animator.runtimeAnimatorController != null)
        {
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            int hashValue = Animator.StringToHash(NowAnimationHashName(animationName));
            if (stateInfo.nameHash == hashValue)
            {
                return stateInfo.normalizedTime;
            }
            {
                return 0;
            }
        }
        Debug.LogError("animator.runtimeAnimatorControlle is EMPTY");
        return 1;          
    }

    //スプライトのキャラクターバグり回避用
    public void StencilModelShaderSet(int[] cId, int hearColor,bool isTurn)
    {
        // Activates the object and rebuilds the model, then switches the body, head and accessory
        // materials to the stencil shader. The materials getter gives each renderer its own
        // material instances, so the shared assets are not changed.
        gameObject.transform.gameObject.SetActive(true);
        ModelSet(cId, hearColor);

        ShaderChange(characterModel.bodyMeshRenderer.materials);
        ShaderChange(characterModel.headMeshRenderer.materials);
 
        //Accessory使用時
        try
        {
            // Only the last SkinnedMeshRenderer found under the accessory holder is changed. If
            // none is found, or the accessory is missing, the exception is caught and logged
            // rather than stopping the method.
            List<GameObject> accessoryObject = GetAllChildren.GetAll(characterModel.AccessoryModel.gameObject, string.Empty);
            if (accessoryObject != null && accessoryObject.Count > 0)
            {
                SkinnedMeshRenderer renderer = null;
                for (int index = 0; index < accessoryObject.Count; index++)
                {
                    SkinnedMeshRenderer r = accessoryObject[index].GetComponent<SkinnedMeshRenderer>();
                    if (r != null)
                    {
                        renderer = r;
                    }
                }

                ShaderChange(renderer.materials);
            }
        }
        catch
        {
            Debug.LogError("accessory is null");
        }

        // With isTurn set, the animation plays at normal speed and the filter is hidden; otherwise
        // the pose is frozen at speed 0 and the filter is shown.
        MotionSpeed(isTurn ? 1 : 0);

        filter.gameObject.SetActive(!isTurn);
    }

    /// <summary>
    /// シェーダーを変更する
    /// </summary>
    void ShaderChange(Material[] newMaterials)
    {
        // Edits the given materials in place, so callers pass the renderer's own material array.
        for (int i = 0; i < newMaterials.Length; i++)
        {
            newMaterials[i].shader = stencilModelShader;
        }
    }

    /// <summary>
    /// Walks the transform hierarchy depth-first. ModelSet calls it last, so the accessory it has
    /// just created also gets the layer.
    /// </summary>
    public void SetLayerRecursively(GameObject self, int layer)
    {
        self.layer = layer;

        foreach(Transform child in self.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }
}
