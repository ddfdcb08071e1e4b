/*
 * An empty panel type whose behavior all comes from BasePanel.
 */
using UnityEngine;

[System.Serializable]
public class MapPanel : BasePanel
{
}
