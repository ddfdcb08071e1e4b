using System;

namespace PELTARO
{
    /// <summary>
    /// Google Analytics in the analytics config (AnalyticsManager logs to the GoogleAnalyticsV3 component).
    /// </summary>
    [Serializable]
    public class GoogleCISGA : GASDKInfo
    {
        /// <summary>
        /// Passes its own GASDKEnum value, whose name matches this class, so the enum and the class
        /// stay paired.
        /// </summary>
        public GoogleCISGA()
            : base(GASDKEnum.GoogleCISGA, true)
        {

        }
    }
}
