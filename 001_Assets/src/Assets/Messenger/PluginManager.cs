/// <summary>
/// Scene-level singleton found lazily through Instance; its one working method returns Unity's
/// device unique identifier, which POPOfferwallAdapter sets as its user id.
/// </summary>
[System.Serializable]
public class PluginManager : UnityEngine.MonoBehaviour
{
	[System.NonSerialized]
	private static PluginManager instance;
	public PluginManager ()
	{
	}

	public static PluginManager Instance ()
	{
		if (instance == null) {
			instance = UnityEngine.Object.FindObjectOfType (typeof(PluginManager)) as PluginManager;
		}
		return instance;
	}

	public virtual void Start ()
	{
	}

	public virtual void Update ()
	{
	}

	public virtual string GetDeviceId ()
	{
		return UnityEngine.SystemInfo.deviceUniqueIdentifier.ToString ();
	}
}
