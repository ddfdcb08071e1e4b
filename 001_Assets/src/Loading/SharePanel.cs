using UnityEngine;

// The share panel (shown and hidden as a BasePanel).
[System.Serializable]
public class SharePanel : BasePanel
{
}
