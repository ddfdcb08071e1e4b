namespace PELTARO
{
    /// <summary>
    /// The analytics SDKs; each name is also the GASDKInfo class that AnalyticsManager creates for it.
    /// </summary>
    public enum GASDKEnum
    {
        /// <summary>
        /// The numbers are fixed, so reordering the names keeps any stored value pointing at the
        /// same SDK.
        /// </summary>
        GoogleCISGA = 0,
        LoggerCISGA = 1,
        FlurryCISGA = 2
    }
}
