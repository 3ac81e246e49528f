using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
    using System;

    /// <summary>
    /// Event args passed in the OnAdFailedToLoad event.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs {
        /// <summary>
        /// Gets the message associated with the error.
        /// </summary>
        public string Message { get; set; }
    }
}
