/*
 * Holds a version number and the array of mission details from config.
 */
using UnityEngine;

[System.Serializable]
public class MissionConfig {
	public int version;
	public MissionDetail[] configData;
}
