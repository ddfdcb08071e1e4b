namespace Stats
{
	// The places where Analytics.ShowAds shows an interstitial.
	public enum ECBLocation
	{
		_onMenu
	}
}
