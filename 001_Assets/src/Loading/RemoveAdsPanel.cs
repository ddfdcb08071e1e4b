using UnityEngine;

// The remove-ads offer (shown and hidden as a BasePanel).
[System.Serializable]
public class RemoveAdsPanel : BasePanel
{
}
