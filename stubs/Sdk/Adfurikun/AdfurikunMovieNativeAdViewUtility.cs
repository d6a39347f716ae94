// Stand-in for the Adfurikun movie native ad SDK (AdfurikunMovieNativeAdViewUtility): no ad network here; an ad loads at once (its load result is
// sent to this object's MovieNativeAdViewCallback receivers), plays, pauses and hides, and the utility holds where and in what state it is.
using System.Collections;
using UnityEngine;

public class AdfurikunMovieNativeAdViewUtility : MonoBehaviour
{
    public enum ADF_MovieStatus { NOT_PREPARED, START_PLAYING, FINISH_SUCCESS, FINISH_FAILURE }

    public string appId = "standin";
    public Rect frame;
    public ADF_MovieStatus status = ADF_MovieStatus.NOT_PREPARED;
    public bool visible;
    public bool paused;
    public int playCount;

    public void setMovieNativeAdView(float x, float y, float width, float height)
    {
        frame = new Rect(x, y, width, height);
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
        visible = true;
        paused = false;
        playCount++;
    }

    public void pauseMovieNativeAdView()
    {
        paused = true;
    }

    public void hideMovieNativeAdView()
    {
        visible = false;
        status = ADF_MovieStatus.NOT_PREPARED;
    }
}
