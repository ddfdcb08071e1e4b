using UnityEngine;

// The daily mission board of the hangar (ReadyMenu turns it on).
[System.Serializable]
public class DailyMissionPanel : BasePanel
{
}
