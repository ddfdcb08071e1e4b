using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UniParseJSON;

// The player's cloud save and account binding (Game Center "account1", Facebook "account2") over the Parse cloud's
// functions. The cloud answers a JSON object: playerObjId, and saveData when it holds a save other than the one sent.
// A different save is a conflict that ProfileManager puts to the player (onConflict); binding an account that
// already has a save asks whether to load it (ProfileManager.onBindAccountOverwrite).
[Serializable]
public class Account : MonoBehaviour
{
	[NonSerialized]
	private static Account instance = null;
	private const string PREFS = "Account_";

	public bool needBlockUI = false;
	public bool isSyncDone = false;
	public Action<object, object> onConflict;
	public Action<string> onConflictResolved;
	public Action onBlockUI;
	public Action onDeBlockUI;
	private bool bindAccountDone = false;
	private string localSaveData;
	private string remoteSaveData;
	// the save of the account being bound, loaded once the binding is done
	private string bindSaveData;
	private Queue<SyncTask> syncTasks = new Queue<SyncTask>();
	private bool syncing = false;

	public static Account Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(Account)) as Account;
		return instance;
	}

	// forgets the cloud player of this device (a new save starts a new cloud player)
	public static void DeleteAccountData()
	{
		PlayerPrefs.DeleteKey(PREFS + "account1");
		PlayerPrefs.DeleteKey(PREFS + "account2");
		PlayerPrefs.DeleteKey(PREFS + "fbId");
		PlayerPrefs.Save();
	}

	protected virtual ParseInstance CallCloud(string _function, Hashtable _parameters)
	{
		GameData gameData = ProfileManager.Instance().GetGameData();
		_parameters["deviceId"] = SystemInfo.deviceUniqueIdentifier;
		_parameters["playerObjId"] = gameData != null ? gameData.playerObjId : null;
		return new ParseClass("/functions/" + _function).RunCloudCode(_parameters, null);
	}

	protected virtual Hashtable Result(ParseInstance _pi)
	{
		if (_pi.error != null || _pi.json == null)
			return null;
		return JSONHelper.JsonDecode(_pi.json["result"] as string) as Hashtable ?? new Hashtable();
	}

	// the first sync of a start: the cloud's save against the local one
	public virtual IEnumerator InitPlayerAndDevice(string _localData)
	{
		if (needBlockUI && onBlockUI != null)
			onBlockUI();
		ParseInstance pi = CallCloud("InitPlayerAndDevice", new Hashtable { { "saveData", _localData } });
		while (!pi.isDone)
			yield return null;
		Hashtable result = Result(pi);
		if (needBlockUI && onDeBlockUI != null)
			onDeBlockUI();
		needBlockUI = false;
		if (result != null && result["playerObjId"] is string)
			ProfileManager.Instance().GetGameData().playerObjId = (string)result["playerObjId"];
		string remote = result != null ? result["saveData"] as string : null;
		if (!string.IsNullOrEmpty(remote) && remote != _localData && onConflict != null)
		{
			localSaveData = _localData;
			remoteSaveData = remote;
			onConflict(_localData, remote);
		}
		else
			isSyncDone = true;
	}

	public virtual void SendSaveDataToServer(string _data, bool _force, Action _onSuccess, Action _onFail)
	{
		StartCoroutine(SendSaveData(_data, _force, _onSuccess, _onFail));
	}

	protected virtual IEnumerator SendSaveData(string _data, bool _force, Action _onSuccess, Action _onFail)
	{
		ParseInstance pi = CallCloud("UploadSaveData", new Hashtable { { "saveData", _data }, { "force", _force } });
		while (!pi.isDone)
			yield return null;
		if (pi.error == null) { if (_onSuccess != null) _onSuccess(); }
		else if (_onFail != null) _onFail();
	}

	public virtual void ResolvWithLocalSaveData()
	{
		SendSaveDataToServer(localSaveData, true, null, null);
		isSyncDone = true;
	}

	public virtual void ResolvWithRemoteSaveData()
	{
		isSyncDone = true;
		if (onConflictResolved != null)
			onConflictResolved(remoteSaveData);
	}

	// a sync asked by the game (after a game): the tasks run one after the other
	public virtual void AddManulSyncTask(string _localData, Action<SyncTask, bool> _onDone)
	{
		syncTasks.Enqueue(new SyncTask(_localData, _onDone));
		if (!syncing)
			StartCoroutine(RunSyncTasks());
	}

	protected virtual IEnumerator RunSyncTasks()
	{
		syncing = true;
		while (syncTasks.Count > 0)
		{
			SyncTask task = syncTasks.Dequeue();
			ParseInstance pi = CallCloud("SyncSaveData", new Hashtable { { "saveData", task.localContent } });
			while (!pi.isDone)
				yield return null;
			Hashtable result = Result(pi);
			string remote = result != null ? result["saveData"] as string : null;
			if (!string.IsNullOrEmpty(remote) && remote != task.localContent)
			{
				task.hasConflict = true;
				task.candidateRemoteContent = remote;
				localSaveData = task.localContent;
				remoteSaveData = remote;
			}
			task.Finish(result != null);
		}
		syncing = false;
	}

	// ---- accounts ----
	public virtual bool IsAccountBound(string _accountColumn)
	{
		return PlayerPrefs.GetString(PREFS + _accountColumn, string.Empty) != string.Empty;
	}

	public virtual bool IsBindAccountDone()
	{
		return bindAccountDone;
	}

	public virtual string GetFBId()
	{
		return PlayerPrefs.GetString(PREFS + "fbId", string.Empty);
	}

	public virtual bool IsFBLogin()
	{
		return GetFBId() != string.Empty;
	}

	public virtual bool IsFBInitLogin()
	{
		return IsFBLogin();
	}

	// an account that holds another save asks which one to keep; else the account is bound to this save
	public virtual IEnumerator CheckBindAccount(string _account, string _accountColumn, string _localData)
	{
		ParseInstance pi = CallCloud("CheckBindAccount", new Hashtable { { "account", _account }, { "accountColumn", _accountColumn } });
		while (!pi.isDone)
			yield return null;
		Hashtable result = Result(pi);
		if (result == null)
		{
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(Language.Get("NetworkErrorTip", "Tip"), -1));
			yield break;
		}
		string remote = result["saveData"] as string;
		bindSaveData = null;
		if (!string.IsNullOrEmpty(remote) && remote != _localData)
		{
			bindSaveData = remote;
			ProfileManager.Instance().onBindAccountOverwrite(_account, _accountColumn, remote, _localData);
		}
		else
			yield return StartCoroutine(BindAccount(_account, _accountColumn));
	}

	public virtual IEnumerator BindAccount(string _account, string _accountColumn)
	{
		bindAccountDone = false;
		ParseInstance pi = CallCloud("BindAccount", new Hashtable { { "account", _account }, { "accountColumn", _accountColumn } });
		while (!pi.isDone)
			yield return null;
		if (pi.error == null)
		{
			PlayerPrefs.SetString(PREFS + _accountColumn, _account);
			PlayerPrefs.Save();
			if (bindSaveData != null)
				ProfileManager.Instance().onBindAccountOverwriteDone(bindSaveData);
			else
				MessageManager.Instance().AddMessage(Language.Get("AccountConflictTitle", "Menu"), Language.Get("AccountConflictBindSuccess", "Menu"));
			bindSaveData = null;
		}
		else
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(Language.Get("NetworkErrorTip", "Tip"), -1));
		bindAccountDone = true;
	}
}
