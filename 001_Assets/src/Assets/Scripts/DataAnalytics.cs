/*
 * Finds and caches a single DataAnalytics in the scene; every virtual event method here does
 * nothing or returns null or an empty string, so real behaviour comes only from subclasses
 * overriding them.
 */
using UnityEngine;
using System.Collections;
using SA.Common.Debugging;
using System;

[System.Serializable]
public class DataAnalytics : MonoBehaviour 
{
	public ArrayList eventList;
	
	[NonSerialized]
	private static DataAnalytics instance;

    public string eventFileName = "actions.dat";

    /// <summary>
    /// Caches the first matching component found in the scene, subclasses included; while none
    /// exists it returns null and searches again on each call.
    /// </summary>
    public static DataAnalytics Instance()
	{
		if(instance == null)
		    instance = GameObject.FindObjectOfType(typeof(DataAnalytics)) as DataAnalytics;
		return instance;
	}

    public virtual Hashtable GetLastEvent()
    {
        return null;
    }

    public virtual string GetLastEventStr()
    {
        return string.Empty;
    }

    public virtual void SetLastEventStr(string _eventStr)
    {

    }

    public virtual void AddEvent(Hashtable _hash)
    {
 
    }

    public virtual IEnumerator UploadEvents()
    {
        // Ends at once, so starting this coroutine uploads nothing.
        yield break;;
    }
    
    public virtual void SaveEvents()
    {

    }
    
    public virtual void LoadEvents()
    {

    }

	public virtual void LogStatus()
    {

    }

	public virtual Hashtable GetGameDataLook()
	{
		return null;
	}

	public virtual void Start()
	{

	}

	internal void LogUpdatePlayerEvent()
	{
		Debug.Log("Update Player Event On Cloud");
	}

	internal void LogCreatePlayerEvent()
	{
		Debug.Log("Create Player Event On Cloud Sucessfully");
	}
}
