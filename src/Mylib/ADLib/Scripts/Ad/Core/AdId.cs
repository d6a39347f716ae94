using UnityEngine;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// 広告ID
    /// </summary>
    [System.Serializable]
    public class AdId
    {

        /// <summary>
        /// AndroidのId
        /// </summary>
        [SerializeField]
        protected string android;

        /// <summary>
        /// iOSのId
        /// </summary>
        [SerializeField]
        protected string iOS;

		/// <summary>
		/// プラットフォームによって取得するId
		/// </summary>
		public string Id
        {
            get {
                return android;
            }
        }
    }
}
