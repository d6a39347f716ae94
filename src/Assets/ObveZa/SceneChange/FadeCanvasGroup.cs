/*
 * Fades a CanvasGroup's alpha to cover a scene switch. LoadFirst makes the group fully opaque and
 * LoadStart fully clear; both activate the object and keep it across scene loads. The alpha field
 * then carries the current value between calls. LoadEffectIn steps alpha down to 0 and
 * LoadEffectOut steps it up to 1, and each returns true once its limit is reached. LoadEnd
 * deactivates and destroys the object.
 */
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
        private float alpha;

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
            // Keeps this object alive when the next scene loads, so the overlay stays up during
            // the switch; only LoadEnd removes it.
            DontDestroyOnLoad(gameObject);

            alpha = image.alpha;
            alpha = 1;
            image.alpha = alpha;
        }

        /// <summary>
        /// シーンロード(アクティブ時の呼び出し)
        /// </summary>
        public void LoadStart()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);

            alpha = image.alpha;
            alpha = 0;
            image.alpha = alpha;
        }

        /// <summary>
        /// フェードイン
        /// </summary>
        public bool LoadEffectIn()
        {
            // Each call moves alpha by speed only. With the default 0.001, a full fade from 1
            // takes about 1000 calls, and a speed of 0 never reaches the limit.
            alpha -= speed;

            if (alpha <= 0)
            {
                alpha = 0;

                image.alpha = alpha;

                return true;
            }

            image.alpha = alpha;

            return false;
        }

        /// <summary>
        /// フェードアウト
        /// </summary>
        public bool LoadEffectOut()
        {
            alpha += speed;

            if (alpha >= 1)
            {
                alpha = 1;
                image.alpha = alpha;

                return true;
            }

            image.alpha = alpha;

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
