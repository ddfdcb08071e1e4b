/// <summary>
/// Base for each offerwall provider: subclasses override ShowOfferwall and CheckPoint, and report
/// back through the viewClosed and getRewardSucceeded callables that OfferwallManager assigns. Each
/// adapter owns an OfferwallWeight holding per-language weights, and the manager sums GetWeight
/// over its adapters to pick one at random.
/// </summary>
[System.Serializable]
public class OfferwallAdapter : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Assigned by the owner and null until then, so subclasses test for null before calling it.
	/// </summary>
	public Boo.Lang.ICallable viewClosed;
	public Boo.Lang.ICallable getRewardSucceeded;
	private OfferwallWeight offerwallWeight;
	public OfferwallAdapter ()
	{
		this.offerwallWeight = new OfferwallWeight ();
	}

	public virtual void ShowOfferwall ()
	{
	}

	public virtual void CheckPoint ()
	{
	}

	public virtual void SetWeight (System.Collections.Hashtable _hash)
	{
		this.offerwallWeight.SetWeight (_hash);
	}

	public virtual void SetWeight (int _default, int _ko, int _jp)
	{
		this.offerwallWeight.SetWeight (_default, _ko, _jp);
	}

	public virtual int GetWeight ()
	{
		return offerwallWeight.GetWeight ();
	}
}

[System.Serializable]
public class OfferwallWeight
{
	private int defaultWeight;
	private int KOWeight;
	private int JAWeight;
	public OfferwallWeight ()
	{
		// -1 means "no language-specific weight" and makes GetWeight fall back to defaultWeight,
		// which starts at 0.
		KOWeight = -1;
		JAWeight = -1;
	}

	public virtual int GetWeight ()
	{
		// Example: KOWeight 3, JAWeight -1 and default 1 give 3 for Korean, 1 for Japanese and 1
		// for any other language. Only values above -1 override the default, so a 0 turns an
		// adapter off for that language.
		LanguageCode currentLanguage = Language.CurrentLanguage ();
		int weight;
		weight = 0;
		if (currentLanguage == LanguageCode.KO) {
			if (KOWeight > -1) {
				weight = KOWeight;
			} else {
				weight = defaultWeight;
			}
		} else {
			if (currentLanguage == LanguageCode.JA) {
				if (JAWeight > -1) {
					weight = JAWeight;
				} else {
					weight = defaultWeight;
				}
			} else {
				weight = defaultWeight;
			}
		}
		return weight;
	}

	public virtual void SetWeight (System.Collections.Hashtable _hash)
	{
		// A missing key resets its weight to -1 or 0 instead of keeping the earlier value, so each
		// call replaces the whole setup; Convert.ToInt32 throws if a value is not numeric.
		if (_hash.Contains ("KO"))
			KOWeight = System.Convert.ToInt32 (_hash [("KO")]);
		else
			KOWeight = -1;
		
		if (_hash.Contains ("JA"))
			JAWeight = System.Convert.ToInt32 (_hash [("JA")]);
		else
			JAWeight = -1;
		
		if (_hash.Contains ("Default"))
			defaultWeight = System.Convert.ToInt32 (_hash [("Default")]);
		else
			defaultWeight = 0;
		
		DebugMgr.Log ("KO: " + KOWeight);
		DebugMgr.Log ("JA: " + JAWeight);
		DebugMgr.Log ("Default: " + defaultWeight);
	}

	public virtual void SetWeight (int _default, int _ko, int _jp)
	{
		this.KOWeight = _ko;
		this.JAWeight = _jp;
		this.defaultWeight = _default;
		DebugMgr.Log ("KO: " + KOWeight);
		DebugMgr.Log ("JA: " + JAWeight);
		DebugMgr.Log ("Default: " + defaultWeight);
	}
}
