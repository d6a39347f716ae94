/*
 * Hands out three renderers assigned in the Inspector: the skinned head mesh, the body renderer
 * and the ball renderer. Each has its own getter method that returns it as it is, and nothing in
 * this class changes them.
 */
using UnityEngine;

public class ModelCheck : MonoBehaviour
{
    //表情を変えるモデル
    [SerializeField]
    SkinnedMeshRenderer headModel;

    //レアリティ枠を変えるモデル
    [SerializeField]
    Renderer bodyModel;

    //球のレアリティ枠を変えるモデル
    [SerializeField]
    Renderer ballCheck;

    /// <summary>
    /// 表情を変えるモデル
    /// </summary>
    public SkinnedMeshRenderer HeadModelRenderer()
    {
        return headModel;
    }

    /// <summary>
    /// レアリティ枠を変えるモデル
    /// </summary>
    public Renderer BodyModelRenderer()
    {
        return bodyModel;
    }

    /// <summary>
    /// 球のレアリティ枠を変えるモデル
    /// </summary>
    public Renderer BallModelRenderer()
    {
        return ballCheck;
    }
}
