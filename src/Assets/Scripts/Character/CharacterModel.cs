/*
 * Finds a character rig's key child objects by name, attaches a ball and an accessory to its
 * joints, and swaps materials on its body or head mesh. Initialize runs from both Start and
 * OnValidate, so the lookups also fill the serialized fields while editing in the Inspector. The
 * joint objects and renderers must have been found before InnerModelSet or MaterialSet is called,
 * because both methods use them directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterModel : MonoBehaviour
{
    //!< 使うマテリアル
    public enum MaterialType
    {
        //!< 衣装部分
        Clothing = 0,
        //!< 体
        Body,
        //!< 手袋
        Hand,
        //!< 靴
        Shoes,

        //!< 顔
        Face = 0,
        //!< 髪
        Hair,
    }

    //!< メッシュの種類
    public enum MeshType
    {
        //!< ボディ
        Body = 0,
        //!< 顔（歯やらなんやら）
        Head,
    }

    [SerializeField]
    bool set = false;

    [SerializeField]
    GameObject middleBallEndObject;

    [SerializeField]
    GameObject accessoryEndObject;

    private const string MiddleBallEndName = "middle_ball_end";
    private const string AccessoryEndName = "joint_neck_end";
    private const string BodyMeshRendererName = "body";
    private const string HeadMeshRendererName = "head";
    private const string MasterName = "master";

    [Header("----- ChangeMesh -----")]
    //!< ボディ
    public SkinnedMeshRenderer bodyMeshRenderer;
    //!< 顔（歯やらなんやら）
    public SkinnedMeshRenderer headMeshRenderer;

    DummyBallModel _innerBallModel;
    AccessoryModel _innerAccessoryModel;

    public AccessoryModel AccessoryModel
    {
        get
        {
            return _innerAccessoryModel;
        }
    }

    [Header("----- Motion -----")]
    //!< キャラのアニメーター
    public Animator animator;
    //!< マスターオブジェクト
    public GameObject master;

    void OnValidate()
    {
        Initialize();
    }

    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Initialize()
    {
        set = false;

        // A reference already set in the Inspector is kept, and a search runs only when the field
        // is empty. Any result other than exactly one match is logged and leaves the field null.
        if( middleBallEndObject == null )
        {
            List<GameObject> children = GetAllChildren.GetAll(gameObject, MiddleBallEndName);
            if( children.Count != 1 )
            {
                Debug.LogError("Not find : " + MiddleBallEndName);
            }
            else
            {
                middleBallEndObject = children[0];
            }
        }
        if( accessoryEndObject == null )
        {
            List<GameObject> children = GetAllChildren.GetAll(gameObject, AccessoryEndName);
            if( children.Count != 1 )
            {
                Debug.LogError("Not find : " + AccessoryEndName);
            }
            else
            {
                accessoryEndObject = children[0];
            }
        }

        // Unlike the joint lookups, the renderers are looked up again on every call, and the first
        // match is taken without checking the count.
        bodyMeshRenderer = GetAllChildren.GetAll(gameObject, BodyMeshRendererName)[0].GetComponent<SkinnedMeshRenderer>();
        headMeshRenderer = GetAllChildren.GetAll(gameObject, HeadMeshRendererName)[0].GetComponent<SkinnedMeshRenderer>();

        if( animator == null )
        {
            animator = GetComponentInChildren<Animator>();
        }

        if( master == null )
        {
            List<GameObject> children = GetAllChildren.GetAll(gameObject, MasterName);
            if( children.Count != 1 )
            {
                Debug.LogError("Not find : " + MasterName);
            }
            else
            {
                master = children[0];
            }
        }
    }

    /// <summary>
    /// ボールと空冠をセットする
    /// </summary>
    /// <param name="dummyBallModel"></param>
    public void InnerModelSet(DummyBallModel dummyBallModel, AccessoryModel accessoryModel)
    {
        // Parents the ball to the middle-ball joint and the accessory to the neck joint, zeroes
        // their local offsets and applies fixed local rotations, so both follow those bones as the
        // rig animates. The references are then kept for the AccessoryModel property.
        dummyBallModel.gameObject.transform.SetParent(middleBallEndObject.transform);
        dummyBallModel.gameObject.transform.localPosition = Vector3.zero;
        dummyBallModel.gameObject.transform.localEulerAngles = new Vector3(75, -390, 2);

        accessoryModel.gameObject.transform.SetParent(accessoryEndObject.transform);
        accessoryModel.gameObject.transform.localPosition = Vector3.zero;
        accessoryModel.gameObject.transform.localEulerAngles = new Vector3(66.900f, 26.215f, 10.932f);

        _innerBallModel = dummyBallModel;
        _innerAccessoryModel = accessoryModel;
    }

    /// <summary>
    /// マテリアルを割り当てる
    /// </summary>
    public void MaterialSet(CharacterModel.MeshType meshType, CharacterModel.MaterialType materialType, Material material)
    {
        // A null material leaves the renderer untouched. MaterialType values index the chosen
        // renderer's material slots, and Face and Hair reuse 0 and 1, so the same number means a
        // different slot on the head mesh. For example, MeshType.Head with Hair replaces slot 1 of
        // headMeshRenderer.
        if(material != null)
        {
            Renderer renderer = null;

            if(meshType == MeshType.Body)
            {
                renderer = bodyMeshRenderer;
            }
            else
            {
                renderer = headMeshRenderer;
            }
            // Unity's materials getter returns a copy of the array, so the slot is replaced in
            // that copy and the array is assigned back at the end.
            Material[] mats = renderer.materials;
            int type = (int)materialType;

            if (type < 0 || mats.Length <= type)
            {
                Debug.LogError("マテリアルの範囲外");
                return;
            }

            mats[type] = material;
            renderer.materials = mats;
        }
    }
}
