/*
 * Runs the same fade as the CanvasGroup effect, but on an Image's color alpha. LoadFirst and
 * LoadStart activate the object, keep it across scene loads and set alpha to 1 or 0, leaving the
 * image's RGB as it was. LoadEffectIn and LoadEffectOut step the stored color's alpha by speed
 * toward 0 or 1 and return true once clamped there. LoadEnd deactivates and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SceneChangeEffect
{
    /// <summary>
    /// フェードイン/アウトでシーンを扱うエフェクト
    /// </summary>
    public class FadeInOut : MonoBehaviour,ISceneLoadEvent
    {

        /// <summary>
        /// フェードイン/アウトで使う画像
        /// </summary>
        [SerializeField]
        private Image image;

        /// <summary>
        /// フェードイン/アウトで使う画像の色
        /// </summary>
        private Color color;

        /// <summary>
        /// フェードイン/アウトのスピード
        /// </summary>
        [SerializeField]
        private float speed = 0.001f;

        /// <summary>
        /// シーンロード(初期呼び出し)
        /// </summary>
        public void LoadFirst()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);

            // Color is a struct, so the field is a copy; every change must be written back to
            // image.color before it shows.
            color = image.color;
            color.a = 1;
            image.color = color;
        }

        /// <summary>
        /// シーンロード(アクティブ時の呼び出し)
        /// </summary>
        public void LoadStart()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);

            color = image.color;
            color.a = 0;
            image.color = color;
        }

        /// <summary>
        /// フェードイン
        /// </summary>
        public bool LoadEffectIn()
        {
            color.a -= speed;

            // Clamps any overshoot before reporting completion; for example, alpha 0.0005 minus
            // 0.001 would otherwise end negative.
            if (color.a <= 0)
            {
                color.a = 0;
                image.color = color;
                return true;
            }

            image.color = color;
            return false;
        }

        /// <summary>
        /// フェードアウト
        /// </summary>
        public bool LoadEffectOut()
        {
            color.a += speed;

            if (color.a >= 1)
            {
                color.a = 1;
                image.color = color;
                return true;
            }

            image.color = color;
            return false;
        }

        /// <summary>
        /// 間
        /// </summary>
        public bool LoadEffectIdle()
        {
            return true;
        }

        /// <summary>
        /// シーンロード(非アクティブ時の呼び出し)
        /// </summary>
        public void LoadEnd()
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
