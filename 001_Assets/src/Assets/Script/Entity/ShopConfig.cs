/*
 * Holds a version number and the array of shop entries from config.
 */
using UnityEngine;

[System.Serializable]
public class ShopConfig {
	public int version;
	public ShopConfigData[] configData;
}
