/*
 * Wraps a native video ad provider behind the AdViewBase load, show and close calls. On its first
 * call, LoadAd positions the ad view across the bottom 15% of the screen and hands the registered
 * event receivers to the thread component, so provider results reach them; every call then
 * requests a load. ShowAd plays the ad and immediately raises the opening, rewarded and closed
 * events in that order. CloseAd pauses and hides the ad.
 */
namespace JALNEDOR.Ad
{
	/// <summary>
	/// あどふり君動画nativeAd.(360px～320px)
	/// </summary>	
	public class AdfurikunMovieNativeAdView : AdViewBase
	{
        private AdfurikunMovieNativeAdViewThread _adfurikunMovieNativeAdViewThread;
		
		/// <summary>
		/// 静的インスタンス
		/// </summary>
		public static AdfurikunMovieNativeAdViewUtility AdfurikunMovieNativeAdViewUtility
        {
			get
            {
                // The utility component is looked up in the scene once and then cached statically
                // for all views.
                if (_adfurikunMovieNativeAdViewUtility == null)
                {
                    _adfurikunMovieNativeAdViewUtility = UnityEngine.Object.FindObjectOfType<AdfurikunMovieNativeAdViewUtility>();
                }
                return _adfurikunMovieNativeAdViewUtility;
            }
		}
		private static AdfurikunMovieNativeAdViewUtility _adfurikunMovieNativeAdViewUtility = null;

		/// <summary>
		/// 広告をロードする
		/// </summary>
		/// <param name="iAdEventArray"></param>
		public override void LoadAd(params IAdEvent[] iAdEventArray)
        {
			// Status is set before the base call and before the provider request.
			AdStatus = AdStatus.Loading;
			base.LoadAd(iAdEventArray);
            //test code
            if (this._adfurikunMovieNativeAdViewThread == null)
            {
                // On a screen 1920 pixels high, the view starts at y 1632 and is 288 pixels high,
                // spanning the full width.
                UnityEngine.Vector2 p = new UnityEngine.Vector2(0, UnityEngine.Screen.height * 0.85f);
                UnityEngine.Vector2 pc = new UnityEngine.Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height * 0.15f);

                UnityEngine.Debug.Log( "AAAAAAAAAAAAAAAAA position : " + p );
                UnityEngine.Debug.Log( "AAAAAAAAAAAAAAAAA position : " + pc );
                AdfurikunMovieNativeAdViewUtility.setMovieNativeAdView(p.x, p.y, pc.x, pc.y);
                // The thread component is taken from the same object as the utility and given the
                // event list, so load results call OnAdLoaded or OnAdFailedToLoad on the
                // receivers.
                this._adfurikunMovieNativeAdViewThread = AdfurikunMovieNativeAdViewUtility.GetComponent<AdfurikunMovieNativeAdViewThread>();
                this._adfurikunMovieNativeAdViewThread.Initialize(_iAdEventList);
            }
            AdfurikunMovieNativeAdViewUtility.loadMovieNativeAdView();
        }

        /// <summary>
        /// 広告を描画する
        /// </summary>
        /// <param name="iAdEventArray"></param>
        public override void ShowAd(params IAdEvent[] iAdEventArray)
        {
			AdStatus = AdStatus.Show;
			base.ShowAd(iAdEventArray);
			//test code
			AdfurikunMovieNativeAdViewUtility.playMovieNativeAdView();
			OnAdOpening();
			OnAdRewarded();
			OnAdClosed();
        }
		
		/// <summary>
		/// 広告をクローズする
		/// </summary>
		/// <param name="iAdEventArray"></param>
		public override void CloseAd(params IAdEvent[] iAdEventArray)
        {           
            base.CloseAd(iAdEventArray);                        
			AdfurikunMovieNativeAdViewUtility.pauseMovieNativeAdView();
			AdfurikunMovieNativeAdViewUtility.hideMovieNativeAdView();
			OnAdClosed();
			// Status returns to None only after the closed event has been raised.
			AdStatus = AdStatus.None;
        }
    }
}
