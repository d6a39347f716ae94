/*
 * Receives load results from the native video ad provider and forwards them to the registered ad
 * event receivers. The ArrayList callback unpacks the status, app id and error code and passes
 * them to the typed overload. That overload walks the receiver list from the end, drops null
 * entries, and calls OnAdLoaded on success or OnAdFailedToLoad on failure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
namespace JALNEDOR.Ad
{
    public class AdfurikunMovieNativeAdViewThread : MonoBehaviour
    {
        public List<IAdEvent> _iAdEventList = new List<IAdEvent>();

        public void Initialize(List<IAdEvent> iAdEventList)
        {
            // Keeps the caller's list object itself, so receivers added to that list later are
            // also notified.
            this._iAdEventList = iAdEventList;
        }

        void MovieNativeAdViewCallback(ArrayList vars)
        {
            if (this._iAdEventList == null || this._iAdEventList.Count == 0)
            {
                return;
            }

            // Expects a boxed int at index 0 and strings at indices 1 and 2; other types make the
            // casts throw.
            int status = (int)vars[0];
            string appId = (string)vars[1];
            string errorCode = (string)vars[2];

            AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus statusCheck = (AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus)status;
            this.MovieNativeAdViewCallback(appId,statusCheck,errorCode);
        }

        void MovieNativeAdViewCallback(string appId,AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus status , string errorCode)
        {
            if (this._iAdEventList == null || this._iAdEventList.Count == 0)
            {
                return;
            }

            // Walking backwards lets RemoveAt drop null entries without skipping the next one.
            for (int i = this._iAdEventList.Count - 1; i >= 0; i--)
            {
                if (this._iAdEventList[i] == null)
                {
                    this._iAdEventList.RemoveAt(i);
                }
                else
                {
                    if (this._iAdEventList[i] == null)
                    {
                        return;
                    }
                    switch (status)
                    {
                        case AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus.FINISH_SUCCESS:
                            this._iAdEventList[i].OnAdLoaded();
                            break;
                        case AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus.FINISH_FAILURE:
                            this._iAdEventList[i].OnAdFailedToLoad();
                            break;
                        // Any other status ends the walk without notifying the remaining
                        // receivers.
                        default:
                            return;
                    }
                }
            }
        }
    }
}
