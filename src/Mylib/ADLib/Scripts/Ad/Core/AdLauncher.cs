/*
 * Picks an ad view and forwards load and show requests to it with a set of event listeners. The
 * view is the first entry of the serialized ad list, or a child AdViewBase when the list is empty.
 * LoadAd picks the view again each time, while ShowAd uses the cached one.
 */
using UnityEngine;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// 広告の起動.AdInformationの中から表示する広告を選ぶ
    /// </summary>
    public class AdLauncher : MonoBehaviour
    {
        [SerializeField]
        private AdInformation _adInformation = new AdInformation();

        private AdViewBase _currentAdView;

        /// <summary>
        /// 選ばれている広告
        /// </summary>
        public AdViewBase CurrenrtAdView
        {
            get
            {
                // Picking lazily gives ShowAd a view even when LoadAd was never called.
                if (_currentAdView == null)
                {
                    _currentAdView = Select();
                }
                return _currentAdView;
            }
        }

        /// <summary>
        /// 最初の広告を選ぶ
        /// </summary>
        private AdViewBase Select()
        {
            var list = _adInformation.adList;
            if (list == null || list.Length == 0)
            {
                return GetComponentInChildren<AdViewBase>();
            }
            return list[0].adView;
        }

        /// <summary>
        /// 広告を読み込む(イベントの指定がない時は同じオブジェクトのものを使う)
        /// </summary>
        public void LoadAd(params IAdEvent[] iAdEventArray)
        {
            _currentAdView = Select();
            CurrenrtAdView.LoadAd(Listeners(iAdEventArray));
        }

        public void ShowAd(params IAdEvent[] iAdEventArray)
        {
            CurrenrtAdView.ShowAd(Listeners(iAdEventArray));
        }

        private IAdEvent[] Listeners(IAdEvent[] iAdEventArray)
        {
            // With no arguments, every IAdEvent component on this object receives the callbacks.
            return iAdEventArray.Length > 0 ? iAdEventArray : GetComponents<IAdEvent>();
        }
    }
}
