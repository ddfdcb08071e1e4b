using UnityEngine;

// The daily level panel (shown and hidden as a BasePanel).
[System.Serializable]
public class DailyLevelPanel : BasePanel
{
}
