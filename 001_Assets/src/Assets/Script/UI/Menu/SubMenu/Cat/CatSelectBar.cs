using UnityEngine;

/// <summary>
/// The row of owned cats to choose from for a ship's team (ShipInfo.catSelectBar, ReadyPanel.catSelectBar).
/// </summary>
[System.Serializable]
public class CatSelectBar : MonoBehaviour
{
}
