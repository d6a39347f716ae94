using UnityEngine;
using UnityEngine.UI;

namespace SceneChangeEffect
{
    /// <summary>
    /// フェードイン/アウトでシーンを扱うエフェクト
    /// </summary>
    public class FadeCanvasGroup : MonoBehaviour, ISceneLoadEvent
    {

        /// <summary>
        /// フェードイン/アウトで使う画像
        /// </summary>
        [SerializeField]
        private CanvasGroup image;

        /// <summary>
        /// フェードイン/アウトで使う画像の色
        /// </summary>
        private float color;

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

            color = image.alpha;
            color = 1;
            image.alpha = color;
        }

        /// <summary>
        /// シーンロード(アクティブ時の呼び出し)
        /// </summary>
        public void LoadStart()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);

            color = image.alpha;
            color = 0;
            image.alpha = color;
        }

        /// <summary>
        /// フェードイン
        /// </summary>
        public bool LoadEffectIn()
        {
            color -= speed;

            if (color <= 0)
            {
                color = 0;

                image.alpha = color;

                return true;
            }

            image.alpha = color;

            return false;
        }

        /// <summary>
        /// フェードアウト
        /// </summary>
        public bool LoadEffectOut()
        {
            color += speed;

            if (color >= 1)
            {
                color = 1;
                image.alpha = color;

                return true;
            }

            image.alpha = color;

            return false;
        }

        /// <summary>
        /// 間
        /// </summary>
        public bool LoadEffectIdle()
        {
            // 何もしない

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
