/*
 * Keeps one list of event listeners shared by load, show and close. Each call adds its non-null
 * listeners once, and the base versions do nothing more, so subclasses override them to do the ad
 * work. Subclasses raise opening, closed and rewarded events through the protected methods, which
 * reach every listener added so far. This class never removes a listener.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// 広告表示の基底.受け取ったイベントを登録先へ伝える
    /// </summary>
    public abstract class AdViewBase : MonoBehaviour
    {
        /// <summary>
        /// 広告の状態
        /// </summary>
        public AdStatus AdStatus { get; set; }

        /// <summary>
        /// イベントの登録先
        /// </summary>
        protected List<IAdEvent> _iAdEventList = new List<IAdEvent>();

        public virtual void LoadAd(params IAdEvent[] iAdEventArray)
        {
            AddEvent(iAdEventArray);
        }

        public virtual void ShowAd(params IAdEvent[] iAdEventArray)
        {
            AddEvent(iAdEventArray);
        }

        public virtual void CloseAd(params IAdEvent[] iAdEventArray)
        {
            AddEvent(iAdEventArray);
        }

        private void AddEvent(IAdEvent[] iAdEventArray)
        {
            foreach (var e in iAdEventArray)
            {
                if (e != null && !_iAdEventList.Contains(e))
                {
                    _iAdEventList.Add(e);
                }
            }
        }

        protected void OnAdOpening(params object[] args)
        {
            // Loops over a copy, so a listener that adds listeners during the call does not break
            // the loop.
            foreach (var e in _iAdEventList.ToArray()) e.OnAdOpening(args);
        }

        protected void OnAdClosed(params object[] args)
        {
            foreach (var e in _iAdEventList.ToArray()) e.OnAdClosed(args);
        }

        protected void OnAdRewarded(params object[] args)
        {
            foreach (var e in _iAdEventList.ToArray()) e.OnAdRewarded(args);
        }
    }
}
