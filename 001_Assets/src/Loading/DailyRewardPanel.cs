using UnityEngine;

// The daily reward popup (shown and hidden as a BasePanel).
[System.Serializable]
public class DailyRewardPanel : BasePanel
{
}
