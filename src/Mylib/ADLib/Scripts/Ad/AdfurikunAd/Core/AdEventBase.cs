/*
 * Abstract MonoBehaviour base for ad event receivers. Subclasses such as AdMainSample implement
 * every IAdEvent callback and can be passed to the ad launcher as scene components.
 */
using UnityEngine;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// 広告表示イベントのインターフェース実装
    /// </summary>
    public abstract class AdEventBase : MonoBehaviour, IAdEvent
	{

        public abstract void OnAdLoaded(params object[] args);

        public abstract void OnAdFailedToLoad(params object[] args);

        public abstract void OnAdOpening(params object[] args);

        public abstract void OnAdClosed(params object[] args);

        public abstract void OnAdLeavingApplication(params object[] args);

         public abstract void OnAdRewarded(params object[] args);

    }
}
