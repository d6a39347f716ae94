/*
 * Declares the callbacks an ad view reports to, the states an ad goes through, and a serializable
 * slot that holds one ad view. Each callback takes untyped arguments whose content is up to the
 * caller.
 */
namespace JALNEDOR.Ad
{
    /// <summary>
    /// 広告表示イベントのインターフェース
    /// </summary>
    public interface IAdEvent
    {
        void OnAdLoaded(params object[] args);

        void OnAdFailedToLoad(params object[] args);

        void OnAdOpening(params object[] args);

        void OnAdClosed(params object[] args);

        void OnAdLeavingApplication(params object[] args);

        void OnAdRewarded(params object[] args);
    }

    /// <summary>
    /// 広告の状態
    /// </summary>
    public enum AdStatus
    {
        None,
        Loading,
        Loaded,
        Show,
    }

    /// <summary>
    /// 広告を使う時の情報
    /// </summary>
    [System.Serializable]
    public class AdParameter
    {
        /// <summary>
        /// 表示する広告
        /// </summary>
        public AdViewBase adView;
    }
}
