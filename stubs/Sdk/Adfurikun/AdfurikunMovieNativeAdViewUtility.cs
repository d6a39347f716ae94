// Stand-in for the Adfurikun movie native ad SDK (AdfurikunMovieNativeAdViewUtility): no ad network here; an ad loads at once (its load result is
// sent to this object's MovieNativeAdViewCallback receivers), plays, pauses and hides, and the utility holds its status.
using System.Collections;
using UnityEngine;

public class AdfurikunMovieNativeAdViewUtility : MonoBehaviour
{
    public enum ADF_MovieStatus { NOT_PREPARED, START_PLAYING, FINISH_SUCCESS, FINISH_FAILURE }

    public string appId = "standin";
    public ADF_MovieStatus status = ADF_MovieStatus.NOT_PREPARED;

    public void setMovieNativeAdView(float x, float y, float width, float height)
    {
    }

    public void loadMovieNativeAdView()
    {
        status = ADF_MovieStatus.FINISH_SUCCESS;
        SendMessage("MovieNativeAdViewCallback", new ArrayList { (int)status, appId, string.Empty }, SendMessageOptions.DontRequireReceiver);
    }

    public void playMovieNativeAdView()
    {
        if (status == ADF_MovieStatus.NOT_PREPARED) return;
        status = ADF_MovieStatus.START_PLAYING;
    }

    public void pauseMovieNativeAdView()
    {
    }

    public void hideMovieNativeAdView()
    {
        status = ADF_MovieStatus.NOT_PREPARED;
    }
}
