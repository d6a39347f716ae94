/*
 * Fits a camera's viewport rect so that a fixed width:height ratio (9:16 unless overridden) fills
 * the largest centred area of the current screen, with equal bars on the two spare sides. The
 * static Adjust overloads accept a Camera or a GameObject and all end in the Camera overload that
 * does the math. As a component, it calls that overload through Reset from OnEnable and
 * OnValidate, using the inspector's width and height, and it runs in edit mode as well.
 */
using UnityEngine;

/// <summary>
/// 縦横比調整スクリプト
/// </summary>
[ExecuteInEditMode]
public class AdjustAspect : MonoBehaviour
{
    #region 定数の宣言
    /// <summary>
    /// 横比（基準比率）
    /// </summary>
    public const float Width = 9f;

    /// <summary>
    /// 縦比（基準比率）
    /// </summary>
    public const float Height = 16f;
    #endregion
 
    #region staticメソッドの宣言
    /// <summary>
    /// 適応処理関数
    /// </summary>
    /// <param name="camera">設定するCameraコンポーネント</param>
    /// <param name="width">横比</param>
    /// <param name="height">縦比</param>
    public static void Adjust(Camera camera, float width, float height)
    {
        // cameraが設定されていなかったら処理しない
        if (camera == null)
        {
            Debug.Log("cameraが設定されていません。");
            // A null camera is only logged, and no rect is changed.
            return;
        }

        // 基準比率のVector3を宣言
        Vector3 baseRatio = Vector3.zero;

        // 基準比率が横長かを調べる
        if (width > height)
        {
            baseRatio.Set(width, height, height / width);
        }
        else
        {
            baseRatio.Set(width, height, width / height);
        }

        // 比較対象のVector3を宣言
        Vector3 dst = Vector3.zero;

        // ゲーム画面が横長かを調べる
        if (Screen.width > Screen.height)
        {
            // The casts keep the division in floating point; integer division would give 0 for any
            // non-square screen.
            dst.Set(Screen.width, Screen.height, (float)Screen.height / (float)Screen.width);
        }
        else
        {
            dst.Set(Screen.width, Screen.height, (float)Screen.width / (float)Screen.height);
        }

        // リサイズ比率のVector2を宣言
        Vector2 resize = Vector2.zero;

        // 画面比率に合わせてリサイズを行う
        // 基準比率の方が正方形に近い
        if(baseRatio.z > dst.z)
        {
            //比較対象横長
            if (dst.x > dst.y)
            {
                resize.Set((((dst.y / baseRatio.y) * baseRatio.x) / dst.x), (1f));
            }

            //比較対象縦
            else
            {
                resize.Set((1f), (((dst.x / baseRatio.x) * baseRatio.y) / dst.y));
            }
        }
        
        //比較対象の方が正方形に近い
        else
        {
            //基準比率横長
            if(baseRatio.x > baseRatio.y)
            {
                resize.Set((1f), (((dst.x / baseRatio.x) * baseRatio.y) / dst.y));
            }

            //基準比率縦
            else if(baseRatio.x < baseRatio.y)
            {
                // Example, 9:16 on a 1920x1080 screen: both z values are 0.5625, so this branch
                // runs. resize.x = (1080 / 16 * 9) / 1920 ≈ 0.316, and the rect starts at x ≈
                // 0.342, giving bars on the left and right.
                resize.Set((((dst.y / baseRatio.y) * baseRatio.x) / dst.x), (1f));
            }
        }

        // カメラのViewPortRectを設置する
        camera.rect = new Rect(new Vector2((1f- resize.x) * 0.5f, (1f - resize.y) * 0.5f), new Vector2(resize.x, resize.y));
    }

    /// <summary>
    /// 適応処理関数
    /// </summary>
    /// <param name="camera">設定するCameraコンポーネント</param>
    public static void Adjust(Camera camera)
    {
        // cameraが設定されていなかったら処理しない
        if (camera == null)
        {
            Debug.Log("cameraが設定されていません。");
            return;
        }

        // 適応処理
        Adjust(camera, Width, Height);
    }

    /// <summary>
    /// 適応処理関数
    /// </summary>
    /// <param name="camera">Cameraを持つGameObject</param>
    public static void Adjust(GameObject camera)
    {
        // cameraが設定されていなかったら処理しない
        if (camera == null)
        {
            Debug.Log("cameraが設定されていません。");
            return;
        }

        // Cameraを取得
        Camera cameraComponent = camera.GetComponent<Camera>();

        // Cameraコンポーネントが見つからなかったらエラーを返す
        if (cameraComponent == null)
        {
            Debug.Log("gameObjectにCameraのComponentが付いていません。");
            return;
        }

        // 適応処理
        Adjust(camera, Width, Height);
    }

    /// <summary>
    /// 適応処理関数
    /// </summary>
    /// <param name="camera">Cameraを持つGameObject</param>
    /// <param name="width">横比</param>
    /// <param name="height">縦比</param>
    public static void Adjust(GameObject camera, float width, float height)
    {
        // cameraが設定されていなかったら処理しない
        if (camera == null)
        {
            Debug.Log("cameraが設定されていません。");
            return;
        }

        // Cameraを取得
        Camera cameraComponent = camera.GetComponent<Camera>();

        // Cameraコンポーネントが見つからなかったらエラーを返す
        if (cameraComponent == null)
        {
            Debug.Log("gameObjectにCameraのComponentが付いていません。");
            return;
        }

        // 適応処理
        Adjust(cameraComponent, width, height);
    }
    #endregion
 
    #region フィールドの宣言
    /// <summary>
    /// カメラの設定
    /// </summary>
    public Camera target;

    /// <summary>
    /// 画面サイズ保存用
    /// </summary>
    Vector2 oldScreenSize;

    /// <summary>
    /// 横比
    /// </summary>
    public float width = AdjustAspect.Width;

    /// <summary>
    /// 縦比
    /// </summary>
    public float height = AdjustAspect.Height;
    #endregion

    #region MonoBehaviour派生
 
    /// <summary>
    /// Re-applies the viewport each time the component is enabled.
    /// </summary>
    void OnEnable()
    {
        // 適応処理
        Reset();
    }
 
    /// <summary>
    /// The editor calls this when an inspector value changes; with ExecuteInEditMode, edits to
    /// width or height show in the view at once.
    /// </summary>
    void OnValidate()
    {
        // 適応処理
        Reset();
    }
 
    void Update()
    {
    }
    #endregion
 
    #region publicメソッドの宣言
    /// <summary>
    /// 適応処理初期化
    /// </summary>
    public void Reset()
    {
        // targetが設定されていない場合の処理
        if (target == null)
        {
            // targetにCameraを設定
            target = this.gameObject.GetComponent<Camera>();
        }

        // 適応処理
        Adjust(target, width, height);
    }
    #endregion
}
