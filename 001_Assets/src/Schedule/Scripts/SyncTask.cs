using System;

// One comparison of the local save with the cloud's (Account.AddManulSyncTask): when the cloud holds another save,
// hasConflict is set and candidateRemoteContent holds it; onDone is told whether the cloud answered.
[Serializable]
public class SyncTask
{
	public string localContent;
	public string candidateRemoteContent;
	public bool hasConflict = false;
	public bool isDone = false;
	[NonSerialized]
	public Action<SyncTask, bool> onDone;

	public SyncTask(string _localContent, Action<SyncTask, bool> _onDone)
	{
		localContent = _localContent;
		onDone = _onDone;
	}

	public virtual void Finish(bool _isSuccess)
	{
		isDone = true;
		if (onDone != null)
			onDone(this, _isSuccess);
	}
}
