/*
 * Saves and restores the player's progress and the game's tunable configuration, and runs cloud
 * sync, account-binding dialogs and discount checks. Live state from the Database and the weapon,
 * ship, mission, shop and daily reward managers is copied into a GameData object. That object is
 * serialized to XML, encrypted and written under the persistent data path by way of a tagged temp
 * file. LoadGameDataFromFile copies a saved GameData back into those managers and sets gameLoaded,
 * and LoadData is the startup coroutine that loads local data and then, when online, hands the
 * save to Account for syncing. Config files replace the ConfigHelper copies only when their
 * version is higher, and each conflict or binding prompt is a chain of yes/no dialogs whose "no"
 * answers reopen the first dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UniParseJSON;

/// <summary>
/// Central holder of the save pipeline; other code reaches it through Instance(), and its public
/// fields are the live objects it reads from on save and writes into on load.
/// </summary>
[Serializable]
public class ProfileManager : UnityEngine.MonoBehaviour {
	[NonSerialized]
	private static ProfileManager instance = null;
	public Database data = null;
	public WeaponManager wm = null;
	public EnemyManager em = null;
	public MissionManager mm = null;
	public DailyMissionManager dmm = null;
	/// <summary>
	/// dm is the one read in SaveGameData and written in LoadGameDataFromFile for the reward level
	/// and times.
	/// </summary>
	public DailyRewardManager dm = null;
	public ConfigHelper ch = null;
	public MenuSystem ui = null;
	/// <summary>
	/// drm is used only by LoadRewardConfigData, which gives it the reward config list.
	/// </summary>
	public DailyRewardManager drm = null;
	public XmlSaver xs = new XmlSaver();
	private GameData gameData = null;
	/// <summary>
	/// Every file name below is appended to GetDataPath() with a "/" between them. dataFileName is
	/// the main save, tempSaveDataFilename is the staging copy that SaveGameData checks before
	/// swapping it in, and initFileName holds a snapshot of the default state taken before any save
	/// is read.
	/// </summary>
	public string dataFileName = "naughtykitties3.dat";
	public string tempSaveDataFilename = "naughtykitties2tmp.dat";
	public string backupFileName = "naughtykitties3.png.bak";
	public string initFileName = "naughtykitties3.init";
	public string oldSaveDataFileName = "naughtykitties2.png.tmp";
	public string oldSaveDataFileName2 = "naughtykitties2.dat";
	public string catFileName = "nat.dat";
	public string missionFileName = "mat.dat";
	public string dailyMissionFileName = "dmat.dat";
	public string dailyMissionRewardFileName = "dmrat.dat";
	public string shopFileName = "sat.dat";
	public string shipFileName = "ssat.dat";
	public string enemyFileName = "eat.dat";
	public string rewardFileName = "dwat.dat";
	/// <summary>
	/// The stage index is appended with no separator, so stage 3 maps to levelFileName + "3".
	/// </summary>
	public string levelFileName = "ingame";
	public string itemFileName = "imat.dat";
	public bool gameLoaded = false;
	private bool doPreviousRequest = false;
	private bool isInitPlayerAndDeviceDone = false;
	/// <summary>
	/// Decoded JSON array of discount entries. Each element is a Hashtable with a "record" (holding
	/// "endTime" and its "iso" string) and a "discount" table. Null counts as no discount, and
	/// getDiscountCount then returns 0.
	/// </summary>
	private System.Collections.ArrayList discountArrayList;
	/// <summary>
	/// Invoked after discount data is set by CheckSavedDiscount or GenerateSpecialDiscount;
	/// LoadData also passes it to checkDiscount.
	/// </summary>
	private Boo.Lang.ICallable discountCheckDoneCalback;
	/// <summary>
	/// These two flags gate the online steps of LoadData: remote save sync and the server discount
	/// check.
	/// </summary>
	public bool REMOTE_SAVE_DATA_ENABLE = false;
	public bool REMOTE_DISCOUNT_ENABLE = false;
	private bool needBlockUI = false;
	/// <summary>
	/// Written into playerData.newData on every save. A loaded save with a lower value gets a
	/// one-time 50 fish grant and is raised to this value.
	/// </summary>
	private int NEW_DATA_VERSION = 1;
	/// <summary>
	/// Set true when LoadData finishes the remote sync, or at once when there is no network.
	/// </summary>
	public bool synDone = false;
	
	/// <summary>
	/// Wraps a plain Action so it can be passed to the MessageManager dialogs, which take ICallable
	/// callbacks; Call ignores its arguments and returns null.
	/// </summary>
	private class CallableAction : Boo.Lang.ICallable {
		private Action action;
		
		public CallableAction(Action _action) {
			action = _action;
		}
		
		public object Call(object[] args) {
			action();
			return null;
		}
	}
	
	/// <summary>
	/// Looks up the scene object only while the cached reference is null, so the search runs once
	/// per successful lookup.
	/// </summary>
	public static ProfileManager Instance() {
		if (instance==null) 
			instance = UnityEngine.Object.FindObjectOfType(typeof(ProfileManager)) as ProfileManager;
		return instance;
	}

	public virtual GameData GetGameData() {
		return gameData;
	}
	
	/// <summary>
	/// Writes gameData as it stands, refreshing only itemsData, through CreateXML rather than the
	/// Encrypt, tag and temp-file path of SaveGameData. The conflict callbacks use it to put
	/// replaced gameData into dataFileName before LoadGameData reads that file back.
	/// </summary>
	public virtual void SaveGameDataDirectly(string _fileName) {
		string filePath = GetDataPath()+"/"+_fileName;
		// An empty or null item list leaves the previous itemsData array in place instead of
		// clearing it.
		if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data.itemsDataList, null) && data.itemsDataList.Count > 0)
			gameData.playerData.itemsData = data.itemsDataList.ToArray();
		
		String content = XmlSaver.SerializeObject(gameData, typeof(GameData));
		XmlSaver.CreateXML(filePath, content);

	}
	/// <summary>
	/// Builds a full snapshot of live state into gameData and writes it encrypted. When _gameLoaded
	/// is false it returns before touching anything, so callers that pass the gameLoaded field skip
	/// saving until a load has succeeded.
	/// </summary>
	public virtual void SaveGameData(string _fileName, bool _gameLoaded) {
		if(!_gameLoaded) return;
		
		// The player is stored via Decode and restored in LoadGameDataFromFile via Encode, so the
		// two calls must stay paired.
		gameData.playerData = data.player.Decode();
		
		gameData.playerData.newData = NEW_DATA_VERSION;


		// Each array is sized to the live count and filled by the loops below, so the saved counts
		// always match the live arrays at save time.
		gameData.cats = new CatData[WeaponManager.Instance().weapons.Length];
		gameData.ships = new ShipInfoData[data.ships.Length];
		gameData.shipSkills = new ShipSkillInfoData[data.shipSkills.Length];
		gameData.curTransaction = ShopManager.Instance().curTransaction;
		gameData.transactions = new TransactionRecord[ShopManager.Instance().transactions.Count];

		gameData.tutorials = new int[data.tutorials.Length];
		// The same rule as in SaveGameDataDirectly applies: an empty list keeps the old itemsData.
		if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data.itemsDataList, null) && data.itemsDataList.Count > 0)
			gameData.playerData.itemsData = data.itemsDataList.ToArray();
		int i;
		for (i = 0; i < data.tutorials.Length; i++) {
			gameData.tutorials[i] = data.tutorials[i];
		}
		for (i = 0; i < wm.weapons.Length; i++) {
			gameData.cats[i] = new CatData(wm.weapons[i]);
		}
		for(i = 0; i < data.ships.Length; i++) {
			gameData.ships[i] = new ShipInfoData(data.ships[i]);
		}
		
		for(i = 0; i < data.shipSkills.Length; i++) {
			gameData.shipSkills[i] = new ShipSkillInfoData(data.shipSkills[i]);
		}

		for(i = 0; i < ShopManager.Instance().transactions.Count; i++) {
			gameData.transactions[i] = ShopManager.Instance().transactions[i];
		}
		gameData.updateBonus = data.bonusRecords;
		gameData.curMissionIndex = mm.curMissionIndex;
		gameData.dailyRewardData = new DailyRewardInfo();
		gameData.dailyRewardData.currentRewardLevel = dm.currentRewardLevel;
		gameData.dailyRewardData.mostRecentRewardGivenTime = dm.mostRecentRewardGivenTime;
		gameData.dailyRewardData.previousRewardTime = dm.previousRewardTime;

		// Mission progress is captured through the mission manager's own SaveMissionState and
		// restored with LoadMissionState.
		gameData.missionState = mm.SaveMissionState();
		
		String filePath = GetDataPath()+"/"+_fileName;
		String tempFilePath = GetDataPath()+"/"+tempSaveDataFilename;
		
		// The content is serialized first and then encrypted; LoadXML on the read side is expected
		// to take this encrypted form.
		String content = XmlSaver.SerializeObject(gameData, typeof(GameData));
		String contentWithEncrypt = XmlSaver.Encrypt(content);
		
		MessageManager msgMger = MessageManager.Instance();
		// With a save already present, the new content is written to the temp file with "DATAEND"
		// appended and read back. The real file is replaced only if the readback ends with that
		// tag, so a partly written temp file never replaces a good save.
		if (File.Exists(filePath)) {
			string END = "DATAEND";
			string contentWithEncryptAndTag;
			contentWithEncryptAndTag = contentWithEncrypt + END;
			
			try {
				XmlSaver.CreateFile(tempFilePath, contentWithEncryptAndTag);
			} catch (Exception e) {
				msgMger.AddMessage(Language.Get("Message", "Menu"), Language.Get("SaveData_Error", "Menu"));
				UnityEngine.Debug.LogError(e.ToString ());
			}
			
			if (File.Exists(tempFilePath)) {
				string loadedContent = XmlSaver.LoadFile(tempFilePath);
				if (loadedContent.EndsWith(END)) {
					// The delete comes first because File.Move throws when the destination already
					// exists.
					File.Delete(filePath);
					File.Move(tempFilePath,filePath);
				}
			}
		} else {
			// The first save goes straight to the file with no DATAEND suffix, while later saves
			// move the tagged temp file into place, so the main file may hold either form.
			XmlSaver.CreateFile(filePath, contentWithEncrypt);
		}
	}
	public virtual string GetDeviceId() {
		return UnityEngine.SystemInfo.deviceUniqueIdentifier.ToString();
	}
	
	/// <summary>
	/// Takes a full path, unlike SaveGameData, which takes a bare file name. On the "ERROR" result
	/// from LoadXML it shows a message and changes nothing, so gameLoaded keeps its prior value.
	/// Otherwise it replaces gameData and pushes every saved field into the live managers.
	/// </summary>
	public virtual void LoadGameDataFromFile (string _fileName) {
		MessageManager msgMger = MessageManager.Instance();
		
		string xml = XmlSaver.LoadXML(_fileName);

		if (xml == "ERROR") {
			msgMger.AddMessage(Language.Get("Message", "Menu"), Language.Get("SaveData_Error", "Menu"));
		} else {
			gameData = XmlSaver.DeserializeObject(xml, typeof(GameData)) as GameData;
			// Saves without googleShopPacks get a four-entry array of false.
			if (gameData.playerData.googleShopPacks == null) {
				gameData.playerData.googleShopPacks = new bool[4];
				for (int i=0; i<4; i++) {
					gameData.playerData.googleShopPacks[i] = false;
				}
			}
			data.player = gameData.playerData.Encode();

			mm.LoadMissionState(gameData.missionState);
			// Only the overlap is copied. For example, with 12 live weapons and 10 saved cats,
			// weapons 10 and 11 keep their defaults, and saved entries beyond the live count are
			// ignored.
			for (int i = 0; i < wm.weapons.Length; i++) {
				if (i < gameData.cats.Length) {
					wm.weapons[i].newGet = gameData.cats[i].newGet;
					wm.weapons[i].itemState = (ItemState)gameData.cats[i].itemState;
					wm.weapons[i].mood = gameData.cats[i].mood;
					wm.weapons[i].moodPoint = gameData.cats[i].moodPoint;
					wm.weapons[i].SetLevel(gameData.cats[i].level);
					wm.weapons[i].useTimes = gameData.cats[i].useTimes;
				}
			}
			
			// This is all or nothing: if the save has more skills than the live array (say 8 saved
			// against 6 live), no skill is restored at all.
			if (data.shipSkills.Length >= gameData.shipSkills.Length) {
				for (int i = 0; i < gameData.shipSkills.Length; i++) {
					data.shipSkills[i].level = gameData.shipSkills[i].level;
					data.shipSkills[i].itemState = gameData.shipSkills[i].itemState;
					data.shipSkills[i].count = gameData.shipSkills[i].count;
				}
			}

			// A save without tutorials falls back to PlayerPrefs. The copy indexes data.tutorials
			// by the saved length, so the live array must be at least that long.
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(gameData.tutorials, null)) {
				for (int i = 0; i < gameData.tutorials.Length; i++) {
					data.tutorials[i] = gameData.tutorials[i];
				}
			}
			else {
				LoadTutorialFromPrefs();
			}
			
			int n;
			// This loop runs over the saved ship count and indexes data.ships with the same index.
			// The team slots are filled from the save and padded with None; for example, 3 live
			// slots and 2 saved give slot 2 = None.
			for (int i = 0; i < gameData.ships.Length; i++) {
				if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(gameData.ships[i].team, null)) {
					for (n = 0; n < data.ships[i].team.weapons.Length; n++) {
						if(n < gameData.ships[i].team.weapons.Length )
							data.ships[i].team.weapons[n] = gameData.ships[i].team.weapons[n];
						else
							data.ships[i].team.weapons[n] = WeaponType.None;
					}
				}
				data.ships[i].itemState = gameData.ships[i].itemState;
				data.ships[i].SetLevel(gameData.ships[i].level);
				data.ships[i].newGet = gameData.ships[i].newGet;
				data.ships[i].useTimes = gameData.ships[i].useTimes;
			}
			
			// Shop state is overwritten only when the save carries it; otherwise the empty list
			// set in LoadGameData remains.
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(gameData.curTransaction, null)) {
				ShopManager.Instance().curTransaction = gameData.curTransaction;
			}
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(gameData.transactions, null)) {
				ShopManager.Instance().transactions = new List<TransactionRecord>();
				for (int i = 0; i < gameData.transactions.Length; i++) {
					ShopManager.Instance().transactions.Add(gameData.transactions[i]);
				}
			}
		
			
			// For example, a save with newData 0 against version 1 gets AddFish(50) and a message
			// once. The new version is then stored on data.player, and the next save writes
			// NEW_DATA_VERSION anyway.
			if (gameData.playerData.newData < NEW_DATA_VERSION) {
				data.AddFish(50);
				
				data.player.newData = NEW_DATA_VERSION;
				MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), String.Format(Language.Get("UpdateGame_GetFish", "Tip"), 50));
			}
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(gameData.updateBonus, null)) {
				for (int i = 0; i < gameData.updateBonus.Length; i++) {
					data.bonusRecords[i] = gameData.updateBonus[i];
				}
			}
			
			
  			// The daily reward block assumes dailyRewardData is present in the save.
  			mm.curMissionIndex = gameData.curMissionIndex;
			dm.currentRewardLevel = gameData.dailyRewardData.currentRewardLevel;
			dm.mostRecentRewardGivenTime = gameData.dailyRewardData.mostRecentRewardGivenTime;
			dm.previousRewardTime = gameData.dailyRewardData.previousRewardTime;
			
			// Every path ends with a new list, which holds the saved items when there are any and
			// is empty otherwise.
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(gameData.playerData.itemsData, null)) {
				if (gameData.playerData.itemsData.Length > 0) {
					data.itemsDataList = new List<Item>();
					Item[] arrayItem = gameData.playerData.itemsData;
					for (int k=0; k<arrayItem.Length; k++) {
						data.itemsDataList.Add(arrayItem[k]);
					}
				}
				else {
					data.itemsDataList = new List<Item>();
				}
			}
			else {
				data.itemsDataList = new List<Item>();
			}

			// The flag is set before data.Save() so that the save runs with the loaded state
			// already marked.
			gameLoaded = true;
			
			data.Save();
		}
	}
	/// <summary>
	/// Restores the default-state snapshot that LoadGameData wrote to initFileName on its first
	/// run; if that file fails CheckDataValid, the user only gets an error message.
	/// </summary>
	public virtual void ResetGameData() {
		MessageManager msgMger = MessageManager.Instance();
		string filePath = GetDataPath()+"/"+initFileName;
		if (XmlSaver.CheckDataValid(filePath)) {
			LoadGameDataFromFile(filePath);
		} else {
			msgMger.AddMessage(Language.Get("Message", "Menu"), Language.Get("SaveData_Error", "Menu"));
		}
	}
	
	/// <summary>
	/// Starts from a new GameData keyed to the device id and an empty transaction list. The main
	/// save is loaded when it is valid; otherwise old save files are migrated, or a new profile is
	/// created and saved.
	/// </summary>
	public virtual void LoadGameData() {
		gameData = new GameData();
		gameData.key = UnityEngine.SystemInfo.deviceUniqueIdentifier;
		
		string filePath = GetDataPath()+"/"+dataFileName;
		string backupFilePath = GetDataPath()+"/"+backupFileName;
		string oldSaveDataFilePath = GetDataPath()+"/"+oldSaveDataFileName;
		string oldSaveDataFilePath2 = GetDataPath()+"/"+oldSaveDataFileName2;
		
		
		ShopManager.Instance().transactions = new List<TransactionRecord>();
		
		// Before any save is read, the untouched live defaults are written to initFileName. True
		// is passed explicitly because gameLoaded is still false here.
		if (!gameLoaded) {
			SaveGameData(initFileName,true);
		}
		
		if (XmlSaver.hasFile(filePath) && XmlSaver.CheckDataValid(filePath)) {
			LoadGameDataFromFile(filePath);
		}
		else {
			if (gameData != null) {
				
				// The "Saved" pref at 1 with no valid data file makes the code wipe account data
				// and block the UI; a 0 is turned into 1 and persisted immediately.
				int saved = UnityEngine.PlayerPrefs.GetInt("Saved", 0);//如果沒有data代表是舊玩家忘了刪除存檔(prefs)
				
				if(saved == 1) {
					Account.DeleteAccountData();
					Account.Instance().needBlockUI = true;
				}
				else {
					UnityEngine.PlayerPrefs.SetInt("Saved", 1);
					UnityEngine.PlayerPrefs.Save();
				}
				
				// Migration runs in two steps: a valid oldSaveDataFileName is loaded and re-saved
				// as oldSaveDataFileName2, which the next check then finds, loads and re-saves as
				// dataFileName.
				if (XmlSaver.hasFile(oldSaveDataFilePath) && XmlSaver.CheckDataValid(oldSaveDataFilePath)) {
					LoadGameDataFromFile(oldSaveDataFilePath);
					SaveGameData(oldSaveDataFileName2, gameLoaded);
				}
				if (XmlSaver.hasFile(oldSaveDataFilePath2) && XmlSaver.CheckDataValid(oldSaveDataFilePath2)) {
					LoadGameDataFromFile(oldSaveDataFilePath2);
					SaveGameData(dataFileName, gameLoaded);
				}
				else {
					data.player.userID = gameData.key;
					
					data.player = data.player.Encode();
					
					gameLoaded = true;
					SaveGameData(dataFileName, gameLoaded);
					
					Account.Instance().needBlockUI = true;
				}
			}
		}
		
	}

	public virtual string GetDataPath() {
		return UnityEngine.Application.persistentDataPath;
	}

	/// <summary>
	/// Mirrors LoadOption key for key; both must use the same four PlayerPrefs keys.
	/// </summary>
	public virtual void SaveOption() {
		UnityEngine.PlayerPrefs.SetFloat("SFXVol", AudioManager.Instance().fxVol);
		UnityEngine.PlayerPrefs.SetFloat("MenuVol", AudioManager.Instance().menuVol);
		UnityEngine.PlayerPrefs.SetFloat("VoiceVol", AudioManager.Instance().voiceVol);
		UnityEngine.PlayerPrefs.SetFloat("BgmVol", AudioManager.Instance().bgmVol);
	}
	/// <summary>
	/// Any missing key falls back to 0.3, which is also the result after PlayerPrefs.DeleteAll.
	/// </summary>
	public virtual void LoadOption() {
		AudioManager.Instance ().fxVol = UnityEngine.PlayerPrefs.GetFloat("SFXVol", 0.3f);
		AudioManager.Instance ().menuVol = UnityEngine.PlayerPrefs.GetFloat("MenuVol", 0.3f);
		AudioManager.Instance ().voiceVol = UnityEngine.PlayerPrefs.GetFloat("VoiceVol", 0.3f);
		AudioManager.Instance ().bgmVol = UnityEngine.PlayerPrefs.GetFloat("BgmVol", 0.3f);
	}
	
	public virtual void SaveDataDirectly() {
		SaveGameDataDirectly(dataFileName);
	}

	/// <summary>
	/// The enemy status is saved to PlayerPrefs alongside the main save file.
	/// </summary>
	public virtual void SaveData() {
		SaveGameData(dataFileName, gameLoaded);
		SaveEnemyStatus();
	}
	
	/// <summary>
	/// Always saves locally first. The upload happens only after Account reports sync done, and it
	/// sends the file content as read back from disk rather than the in-memory gameData. A read
	/// failure is logged, and nothing is sent.
	/// </summary>
	public virtual void SaveDataWithCloud() {
		SaveData();
		if (!Account.Instance().isSyncDone) return;
		string path = GetDataPath()+"/"+dataFileName;
		if (XmlSaver.hasFile(path)) {
			string localData;
			try {
				localData = XmlSaver.LoadXML(path);
			}
			catch (Exception e) {
				UnityEngine.Debug.Log("failed to load dataFil! e: " + e);
				return;
			}
			Account.Instance().SendSaveDataToServer(localData, false, null, null);
		}
	}

	/// <summary>
	/// Strips the "iPhone OS " prefix and parses the part before the first dot, so "iPhone OS
	/// 7.1.2" gives 7. TryParse writes 0 on failure, so an unparsable string returns 0, not -1.
	/// </summary>
	public virtual float iOSVersion() {
		float version = -1;
		string[] sysStrs = UnityEngine.SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty).Split('.');
		float.TryParse(sysStrs[0], out version);
		return version;
	}
	
	public virtual void DeleteFile(string _fileName) {
		
		string filePath = GetDataPath()+"/"+_fileName;
		if (File.Exists(filePath)) {
			File.Delete(filePath);
		}
	}
	
	/// <summary>
	/// Returns without doing anything; LoadData still calls it on the online path.
	/// </summary>
	public virtual void RegisterInstallation() {
		return;
	}
	
	public virtual int getDiscountCount() {
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(discountArrayList, null) == true) return 0;
		return discountArrayList.Count;
	}
	
	/// <summary>
	/// Walks record → endTime → iso and returns the parsed DateTime boxed, or null at the first
	/// missing level or when the index is past the end. DateTime.Parse throws if the iso string is
	/// malformed.
	/// </summary>
	public virtual object getDiscountEndTimeByIndex(int index) {
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(discountArrayList, null) == true) return null;
		if(discountArrayList.Count == 0) return null;
		if(index > discountArrayList.Count - 1) return null;
		
		Hashtable data = discountArrayList[index] as Hashtable;
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data, null) == true) return null;
		Hashtable record = data["record"] as Hashtable;
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(record, null) == true) return null;
		Hashtable endTime = record["endTime"] as Hashtable;
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(endTime, null) == true) return null;
		string timeStr = endTime["iso"] as string;
		
		DateTime t = DateTime.Parse(timeStr);
		return t;
	}
	
	/// <summary>
	/// On an empty list, Count - 1 is -1, so any index of 0 or more returns null.
	/// </summary>
	public virtual Hashtable getDiscountInfoByIndex(int index) {
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(discountArrayList, null) == true) return null;
		if(index > discountArrayList.Count - 1) return null;
		
		Hashtable data = discountArrayList[index] as Hashtable;
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data, null) == true) return null;
		Hashtable discount = data["discount"] as Hashtable;
		
		return discount;
	}
	
	public virtual void setDiscountCheckDoneCalback(Boo.Lang.ICallable callback) {
		discountCheckDoneCalback = callback;
	}
	
	public virtual void finishDiscount() {
		discountArrayList = null;
	}
	
	/// <summary>
	/// Coroutine that runs the server-side CheckDiscount function with the saved playerObjId and
	/// polls isDone once per frame. On success the "result" JSON string replaces discountArrayList,
	/// and the callback gets that string, which may be null. On error the callback gets a
	/// one-element array holding null.
	/// </summary>
	public virtual System.Collections.IEnumerator checkDiscount(Boo.Lang.ICallable callback) {
		string playerObjId = gameData.playerObjId;
		string _name = "/functions/CheckDiscount";
		ParseClass parseClass = new ParseClass(_name);
		ParseInstance pi = null;
		pi = parseClass.RunCloudCode(new Boo.Lang.Hash() { { "playerObjId", playerObjId } }, null);
		while (!pi.isDone) yield return null;
		
		if (pi.error == null) {
			string result = pi.json["result"] as string;
			
			if (result != null) {
				discountArrayList = JSONHelper.JsonDecode(result) as ArrayList;
	
				if(getDiscountCount() > 0) {
					DateTime endTime = (DateTime)getDiscountEndTimeByIndex(0);
					Hashtable discount = getDiscountInfoByIndex(0);
				}
				
			}
			
			if(callback != null) callback.Call(new object[] { result });
			
		} else {
			if(callback != null) callback.Call(new object[1]);
		}
	}
	
	/// <summary>
	/// Shows both saves as level + 1, coins and fish; a stored level 0 shows as 1. The first
	/// dialog's buttons are local and remote. Each choice needs two more confirmations before
	/// Account resolves with that side and ads are updated, and any "no" restarts this whole method
	/// with the same strings. Each AddYNMessage is followed by SetYNDisplay, so the labels are set
	/// for the dialog just added.
	/// </summary>
	public virtual void onSaveDateConflict(object localDataStr, object remoteDataStr) {
		GameData remoteData, localData;
		string message, localButton, remoteButton;

		remoteData = XmlSaver.DeserializeObject(remoteDataStr as string,typeof(GameData)) as GameData;
		localData = XmlSaver.DeserializeObject(localDataStr as string,typeof(GameData)) as GameData;

		message = String.Format(Language.Get("SaveConflictMsg1", "Menu"),localData.playerData.level+1, localData.playerData.coins, localData.playerData.fish, remoteData.playerData.level+1, remoteData.playerData.coins, remoteData.playerData.fish);

		string title = Language.Get("SaveConflictTitle", "Menu");

		MessageManager.Instance().AddYNMessage(title, message,
			new CallableAction(delegate(){
			MessageManager.Instance().AddYNMessage(title, Language.Get("SaveConflictMsg2", "Menu"),new CallableAction(delegate(){
				MessageManager.Instance().AddYNMessage(title, Language.Get("SaveConflictMsg3", "Menu"),new CallableAction(delegate(){
					Account.Instance().ResolvWithLocalSaveData();
					ShopManager.Instance().UpdateAdsOn();
				}),new CallableAction(delegate(){
					onSaveDateConflict(localDataStr, remoteDataStr);
				}));
				MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"),Language.Get("NO", "Menu"));
			}),new CallableAction(delegate() {
				onSaveDateConflict(localDataStr, remoteDataStr);
			}));
			MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"),Language.Get("NO", "Menu"));
		}),
		new CallableAction(delegate(){
			MessageManager.Instance().AddYNMessage(title, Language.Get("SaveConflictMsg4", "Menu"),new CallableAction(delegate(){
				MessageManager.Instance().AddYNMessage(title, Language.Get("SaveConflictMsg3", "Menu"),new CallableAction(delegate(){
					Account.Instance().ResolvWithRemoteSaveData();
					ShopManager.Instance().UpdateAdsOn();
				}),new CallableAction(delegate(){
					onSaveDateConflict(localDataStr, remoteDataStr);
				}));
				MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"),Language.Get("NO", "Menu"));
			}),new CallableAction(delegate() {
				onSaveDateConflict(localDataStr, remoteDataStr);
			}));
			MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"),Language.Get("NO", "Menu"));
		}));
		localButton = Language.Get("SaveConflictLocalButton", "Menu");
		remoteButton = Language.Get("SaveConflictRemoteButton", "Menu");
	
		MessageManager.Instance().SetYNDisplay(localButton,remoteButton);
	}

	/// <summary>
	/// Replaces gameData with the bound account's data and writes it to dataFileName before
	/// LoadGameData, because LoadGameData starts from a new GameData and reads that file.
	/// </summary>
	public virtual void onBindAccountOverwriteDone(object DataStr) {
		gameData = XmlSaver.DeserializeObject(DataStr as string,typeof(GameData)) as GameData;
		SaveDataDirectly();
		LoadGameData();
		MessageManager.Instance().AddMessage(Language.Get("AccountConflictTitle", "Menu"), Language.Get("AccountConflictBindSuccess", "Menu"));
	}

	/// <summary>
	/// Follows the same write-then-reload order as onBindAccountOverwriteDone. LoadData assigns it
	/// to Account.onConflictResolved.
	/// </summary>
	void onConflictResolved(string DataStr) {
		gameData = XmlSaver.DeserializeObject(DataStr,typeof(GameData)) as GameData;
		SaveDataDirectly();
		LoadGameData();
		MessageManager.Instance().AddMessage(Language.Get("SaveConflictResultTitle", "Menu"), Language.Get("SaveConflictMsgResult", "Menu"));
	}

	/// <summary>
	/// LoadData wires this method and onDeBlockUI to Account so its sync can show and hide the
	/// waiting panel.
	/// </summary>
	void onBlockUI() {
		MenuSystem.Instance().waitingPanel.ShowMenu();
	}

	void onDeBlockUI() {
		MenuSystem.Instance().waitingPanel.HideMenu();
	}

	/// <summary>
	/// Wipes local progress for a new account while keeping the device id and player object id. The
	/// ids are read before ResetGameData replaces gameData and are written back afterwards.
	/// PlayerPrefs.DeleteAll also clears the volumes, "Saved", tutorials and enemy status, so
	/// LoadOption restores the 0.3 default volumes.
	/// </summary>
	public virtual void onBindAccountNewDataDone() {
		ProfileManager pm = ProfileManager.Instance();
		Database db = Database.Instance();
		
		string deviceId = pm.GetGameData().deviceId;
		string playerObjId = pm.GetGameData().playerObjId;
		
		pm.DeleteFile(pm.dataFileName);
		UnityEngine.PlayerPrefs.DeleteAll();
		pm.ResetGameData();
		pm.LoadOption();
		
		pm.GetGameData().deviceId = deviceId;
		pm.GetGameData().playerObjId = playerObjId;
		
		db.Save();
		db.UpdateCatsMood();
		
		MessageManager.Instance().AddMessage(Language.Get("AccountConflictTitle", "Menu") , Language.Get("AccountConflictBindSuccess", "Menu"));
	}
	/// <summary>
	/// accountName is a display name for account1 or account2 and stays null for any other column,
	/// which String.Format renders as empty text. "Stay" on the first dialog does nothing. "Load"
	/// leads to two confirmations showing local stats and then starts Account.BindAccount, and a
	/// "no" on either confirmation reopens this method.
	/// </summary>
	public virtual void onBindAccountOverwrite(string account,string accountColumn,string remoteDataStr,string localDataStr) {
		string accountName;

		accountName = null;
		if(accountColumn == "account1") accountName = "Game Center";
		else if(accountColumn == "account2") accountName = "Facebook";
		GameData remoteData = XmlSaver.DeserializeObject(remoteDataStr,typeof(GameData)) as GameData;
		GameData localData = XmlSaver.DeserializeObject(localDataStr,typeof(GameData)) as GameData;

		string content = Language.Get("AccountConflictContent1.1", "Menu");
		content = String.Format(content, accountName, (remoteData.playerData.level+1), remoteData.playerData.coins, remoteData.playerData.fish);

		string title = Language.Get("AccountConflictTitle", "Menu");
		string yes = Language.Get("AccountConflictButtonLoad", "Menu");
		string no = Language.Get("AccountConflictButtonStay", "Menu");

		MessageManager.Instance().AddYNMessage(title, content,new CallableAction(delegate() {
			string secondMessage, thirdMessage;
			secondMessage = Language.Get("AccountConflictContent1.2", "Menu");
			secondMessage = String.Format(secondMessage, (localData.playerData.level+1), localData.playerData.coins, localData.playerData.fish);
			thirdMessage = Language.Get("AccountConflictContent1.3", "Menu");
			thirdMessage = String.Format(thirdMessage, (localData.playerData.level+1), localData.playerData.coins, localData.playerData.fish);
			MessageManager.Instance().AddYNMessage(title,secondMessage,new CallableAction(delegate(){
				MessageManager.Instance().AddYNMessage(title ,thirdMessage,new CallableAction(delegate(){
					StartCoroutine(Account.Instance().BindAccount(account,accountColumn));
				}),new CallableAction(delegate() {
					onBindAccountOverwrite(account,accountColumn,remoteDataStr,localDataStr);
				}));
				MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"), Language.Get("NO", "Menu"));
			}),new CallableAction(delegate() {
				onBindAccountOverwrite(account,accountColumn,remoteDataStr,localDataStr);
			}));
			MessageManager.Instance().SetYNDisplay(yes, no);
		}),new CallableAction(delegate() {
		}));
		MessageManager.Instance().SetYNDisplay(yes,no);
	}

	/// <summary>
	/// Follows the same three-step dialog chain as onBindAccountOverwrite, but the first dialog
	/// names only the account and the later two show local stats.
	/// </summary>
	public virtual void onBindAccountNewData(string account,string accountColumn,string localDataStr) {
		GameData localData;
		string accountName, content;
		localData = XmlSaver.DeserializeObject(localDataStr,typeof(GameData)) as GameData;
		accountName = null;
		if(accountColumn == "account1") accountName = "Game Center";
		else if(accountColumn == "account2") accountName = "Facebook";
		string title = Language.Get("AccountConflictTitle", "Menu");
		string yes = Language.Get("AccountConflictButtonCreate", "Menu");
		string no = Language.Get("AccountConflictButtonStay", "Menu");
		content = Language.Get("AccountConflictContent2.1", "Menu");
		content = String.Format(content, (accountName));
		MessageManager.Instance().AddYNMessage(title, content,new CallableAction(delegate() {
			string secondMessage, thirdMessage;
			secondMessage = Language.Get("AccountConflictContent2.2", "Menu");
			secondMessage = String.Format(secondMessage, (localData.playerData.level+1), localData.playerData.coins, localData.playerData.fish);
			thirdMessage = Language.Get("AccountConflictContent2.3", "Menu");
			thirdMessage = String.Format(thirdMessage, (localData.playerData.level+1), localData.playerData.coins, localData.playerData.fish);
			MessageManager.Instance().AddYNMessage(title,secondMessage,new CallableAction(delegate(){
				MessageManager.Instance().AddYNMessage(title ,thirdMessage,new CallableAction(delegate(){
					StartCoroutine(Account.Instance().BindAccount(account,accountColumn));
				}),new CallableAction(delegate() {
					onBindAccountNewData(account,accountColumn,localDataStr);
				}));
				MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"), Language.Get("NO", "Menu"));
			}),new CallableAction(delegate() {
				onBindAccountNewData(account,accountColumn,localDataStr);
			}));
			MessageManager.Instance().SetYNDisplay(yes, no);
		}),new CallableAction(delegate() {
		}));
		MessageManager.Instance().SetYNDisplay(yes, no);
	}

	/// <summary>
	/// Startup coroutine. Local data and enemy status load first; online steps follow. The remote
	/// save sync waits for gameLoaded, wires the Account callbacks, then starts InitPlayerAndDevice
	/// and waits for isSyncDone. The discount check also waits on isSyncDone. Without network only
	/// synDone is set.
	/// </summary>
	public virtual System.Collections.IEnumerator LoadData () {
		LoadGameData();
		LoadEnemyStatus();

		if (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable) {
			if (REMOTE_SAVE_DATA_ENABLE) {
				while (!gameLoaded) yield return null;
				Account account = Account.Instance();
				// The callbacks are assigned before InitPlayerAndDevice starts, so a conflict
				// found during the first sync reaches the dialogs here.
				account.onConflict = onSaveDateConflict;
				account.onConflictResolved = onConflictResolved;
				account.onBlockUI = onBlockUI;
				account.onDeBlockUI = onDeBlockUI;
				string path = GetDataPath()+"/"+dataFileName;
				// Without a main save file the sync is skipped, and synDone is not set on this
				// path.
				if (XmlSaver.hasFile(path)) {
					string localData = XmlSaver.LoadXML(path);
					StartCoroutine(account.InitPlayerAndDevice(localData));
					while (!account.isSyncDone) yield return null;
					synDone = true;
				}
			}
			if (REMOTE_DISCOUNT_ENABLE) {
				while (!Account.Instance().isSyncDone) {
					yield return null;
				}
				StartCoroutine_Auto(checkDiscount(discountCheckDoneCalback));
			}
			RegisterInstallation();
			// On iPhone, when account2 is bound, the coroutine waits for binding and login and
			// then checks the id from GetFBId against column account1.
			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) {
				Account account = Account.Instance();
				if(account.IsAccountBound("account2")){
					while (!account.IsBindAccountDone()) yield return null;
					while (!account.IsFBInitLogin()) yield return null;
					CheckBindAccount(account.GetFBId(),"account1");
				}
			}
		}
		else {
			synDone = true;
		}
	}

	/// <summary>
	/// Sends the current main save content along with the account check; the Account coroutine does
	/// the rest.
	/// </summary>
	public virtual void CheckBindAccount(string account, string accountColumn) {
		string filePath = GetDataPath()+"/"+dataFileName;		
		string localData = XmlSaver.LoadXML(filePath);
		StartCoroutine(Account.Instance().CheckBindAccount(account,accountColumn,localData));
	}
	
	/// <summary>
	/// The keys are "Tutorials0", "Tutorials1" and so on, and a missing key reads as 1.
	/// </summary>
	public virtual void LoadTutorialFromPrefs() {
		string keyPrefix = "Tutorials";

		for (int i = 0; i < data.tutorials.Length; i++) {
			data.tutorials[i] = UnityEngine.PlayerPrefs.GetInt(keyPrefix+i, 1);
		}
	}

	public virtual void DeleteAllLevelData() {
		for (int i = 0; i < em.levels.Length; i++) {
			DeleteLevelData(i);
		}
	}
	
	/// <summary>
	/// The file is deleted only if present, so stages without saved data are no-ops.
	/// </summary>
	public virtual void DeleteLevelData(int _stage) {
		string filePath = GetDataPath()+"/"+levelFileName + _stage;
		if(XmlSaver.hasFile(filePath))
			File.Delete(filePath);
	}
	
	/// <summary>
	/// Replaces the built-in level when the saved version is equal or higher. This differs from the
	/// config loaders, which need a strictly higher version.
	/// </summary>
	public virtual void LoadLevelData (int _stage) {
		string filePath = GetDataPath()+"/"+levelFileName+_stage;
		
		if (XmlSaver.hasFile(filePath)) {
			
			string xml = XmlSaver.LoadXML(filePath);
			Level savedLevel = XmlSaver.DeserializeObject(xml, typeof(Level)) as Level;
			if (savedLevel.version >= em.levels[_stage].version) {
				em.levels[_stage] = savedLevel;
			}
		}
		
	}
	public virtual void SaveLevelData (int _stage) {
		string filePath = GetDataPath()+"/"+levelFileName+_stage;
		
		// Every stage is saved as serialized XML regardless of whether it changed.
		Level lData = em.levels[_stage];
		
		String content = XmlSaver.SerializeObject(lData, typeof(Level));
		XmlSaver.CreateXML(filePath, content);
	}
	public virtual void SaveAllLevelData() {
		for (int i = 0; i < em.levels.Length; i++) {
			SaveLevelData(i);
		}
	}
	public virtual void LoadAllLevelData() {
		for (int i = 0; i < em.levels.Length; i++) {
			LoadLevelData(i);
		}
	}
	/// <summary>
	/// The loaded file replaces ch.shipConfig only when strictly newer. Every config entry is then
	/// applied to the ship with the same id, and ids with no matching ship are skipped. The
	/// Database here is found via FindObjectOfType, not the data field.
	/// </summary>
	public virtual void LoadShipConfigData() {
		Database db = UnityEngine.Object.FindObjectOfType(typeof(Database)) as Database;
		string filePath = GetDataPath()+"/"+shipFileName;
		string xml;
		ShipConfig loadedConfigData;
		if (XmlSaver.hasFile(filePath)) {
			xml = XmlSaver.LoadXML(filePath);
			loadedConfigData = XmlSaver.DeserializeObject(xml, typeof(ShipConfig)) as ShipConfig;
			if (loadedConfigData.version > ch.shipConfig.version) {
				ch.shipConfig = loadedConfigData;
			}
		}
		for (int i = 0; i < ch.shipConfig.configData.Length; i++) {
			ShipData ship = db.GetShipByID(ch.shipConfig.configData[i].id);
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(ship, null)) {
				ship.LoadConfig(ch.shipConfig.configData[i]);
			}
		}
	}
	public virtual void SaveShipConfigData() {
		String filePath = GetDataPath()+"/"+shipFileName;
		
		String content = XmlSaver.SerializeObject(ch.shipConfig, typeof(ShipConfig));
		XmlSaver.CreateXML(filePath, content);
	}

	public virtual void LoadCatConfigData() {
		string filePath = GetDataPath()+"/"+catFileName;
		string xml;
		CatConfig loadedConfigData;
		if (XmlSaver.hasFile(filePath)) {
			xml = XmlSaver.LoadXML(filePath);
			loadedConfigData = XmlSaver.DeserializeObject(xml, typeof(CatConfig)) as CatConfig;
			if (loadedConfigData.version > ch.catConfig.version) {
				ch.catConfig = loadedConfigData;
			}
		}
		// Each entry's type is cast to int and used as the weapon index, so an entry of type value
		// 3 configures wm.weapons[3]. The weapon array order must therefore follow the enum
		// values.
		for (int i = 0; i < ch.catConfig.configData.Length; i++) {
			wm.weapons[(int)ch.catConfig.configData[i].type].LoadConfig(ch.catConfig.configData[i]);
		}
	}
	public virtual void SaveCatConfigData() {
		String filePath = GetDataPath()+"/"+catFileName;
		
		String content = XmlSaver.SerializeObject(ch.catConfig, typeof(CatConfig));
		XmlSaver.CreateXML(filePath, content);
	}
	
	public virtual void SaveMissionData() {
		String filePath = GetDataPath()+"/"+missionFileName;
		
		String content = XmlSaver.SerializeObject(ch.missionConfig, typeof(MissionConfig));
		XmlSaver.CreateXML(filePath, content);
	}
	
	public virtual void LoadMissionData() {
		string filePath = GetDataPath()+"/"+missionFileName;
		string xml;
		MissionConfig loadedConfigData;
		if (XmlSaver.hasFile(filePath)) {
			xml = XmlSaver.LoadXML(filePath);
			loadedConfigData = XmlSaver.DeserializeObject(xml, typeof(MissionConfig)) as MissionConfig;
			if (loadedConfigData.version > ch.missionConfig.version) {
				ch.missionConfig = loadedConfigData;
			}
		}
		
		// This runs whether or not a file replaced the config, so the mission list always reflects
		// the version finally chosen.
		mm.missionList = ch.missionConfig.configData;
	}
	
	public virtual void SaveShopConfigData() {
		String filePath = GetDataPath()+"/"+shopFileName;
		
		String content = XmlSaver.SerializeObject(ch.shopConfig, typeof(ShopConfig));
		XmlSaver.CreateXML(filePath, content);
	}
	
	public virtual void LoadShopConfigData() {
		ShopManager shopMger = ShopManager.Instance();
		
		string filePath = GetDataPath()+"/"+shopFileName;
		string xml;
		ShopConfig loadedConfigData;
		if (XmlSaver.hasFile(filePath)) {
			xml = XmlSaver.LoadXML(filePath);
			loadedConfigData = XmlSaver.DeserializeObject(xml, typeof(ShopConfig)) as ShopConfig;
			if (loadedConfigData.version > ch.shopConfig.version) {
				ch.shopConfig = loadedConfigData;
			}
		}
		
		// Each pack reloads after ch.shopConfig has been settled; the call passes no config, so
		// packs read it themselves.
		for (int i = 0; i < shopMger.shopPacks.Length; i++) {
			shopMger.shopPacks[i].LoadConfig();
		}
	}
	
	public virtual void SaveEnemyConfigData() {
		String filePath = GetDataPath()+"/"+enemyFileName;
		
		String content = XmlSaver.SerializeObject(ch.enemyConfig, typeof(EnemyConfig));
		XmlSaver.CreateXML(filePath, content);
	}
	
	public virtual void LoadEnemyConfigData() {
		string filePath = GetDataPath()+"/"+enemyFileName;
		if (XmlSaver.hasFile(filePath)) {
			string xml = XmlSaver.LoadXML(filePath);
			EnemyConfig loadedConfigData = XmlSaver.DeserializeObject(xml, typeof(EnemyConfig)) as EnemyConfig;
			// Only the config object is swapped; nothing is pushed into other objects here.
			if (loadedConfigData.version > ch.enemyConfig.version) {
				ch.enemyConfig = loadedConfigData;
			}
		}
	}
	
	public virtual void SaveItemConfigData() {
		String filePath = GetDataPath()+"/"+itemFileName;
		
		String content = XmlSaver.SerializeObject(ch.itemConfig, typeof(ItemConfig));
		XmlSaver.CreateXML(filePath, content);
	}
	
	public virtual void LoadItemConfigData() {
		string filePath = GetDataPath()+"/"+itemFileName;
		if (XmlSaver.hasFile(filePath)) {
			string xml = XmlSaver.LoadXML(filePath);
			ItemConfig loadedConfigData = XmlSaver.DeserializeObject(xml, typeof(ItemConfig)) as ItemConfig;
			if (loadedConfigData.version > ch.itemConfig.version) {
				ch.itemConfig = loadedConfigData;
			}
		}
		
		// Matches each item info to a config entry by id. With duplicate itemIDs the last match
		// wins, and an info with no match keeps its current item.
		for (int i = 0; i < data.itemInfos.Length; i++) {
			string id = data.itemInfos[i].id;
			for (int j = 0; j < ch.itemConfig.configData.Length; j++) {
				if (id == ch.itemConfig.configData[j].itemID) {
					data.itemInfos[i].item = ch.itemConfig.configData[j];
				}
			}
		}
	}
	
	public virtual void SaveRewardConfigData() {
		String filePath = GetDataPath()+"/"+rewardFileName;
		
		String content = XmlSaver.SerializeObject(ch.rewardConfig, typeof(RewardConfig));
		XmlSaver.CreateXML(filePath, content);
	}
	
	public virtual void LoadRewardConfigData() {
		string filePath = GetDataPath()+"/"+rewardFileName;
		if (XmlSaver.hasFile(filePath)) {
			string xml = XmlSaver.LoadXML(filePath);
			RewardConfig loadedConfigData = XmlSaver.DeserializeObject(xml, typeof(RewardConfig)) as RewardConfig;
			if (loadedConfigData.version > ch.rewardConfig.version) {
				ch.rewardConfig = loadedConfigData;
			}
		}
		
		// This runs whether or not a file replaced the config.
		drm.rewards = ch.rewardConfig.configData;
	}
	public virtual void SaveEnemyStatus() {
		// The key is the enum name plus "_status", the same form LoadEnemyStatus builds, so a
		// value named X is stored under "X_status".
		foreach (KeyValuePair<EnemyType, EnemyStatus> kvp in em.enemyStatusDict) {
			EnemyStatus status = kvp.Value;
			UnityEngine.PlayerPrefs.SetInt(kvp.Key + "_status",status.status);
		}
	}
	/// <summary>
	/// Rebuilds the dictionary from every enum value, with missing prefs reading as 0.
	/// Enum.GetValues returns one entry per name, so aliased values repeat; ContainsKey keeps only
	/// the first one.
	/// </summary>
	public virtual void LoadEnemyStatus() {
		em.enemyStatusDict = new Dictionary<EnemyType, EnemyStatus>();
		int enemyTypeIndex;
		var enemyTypes = System.Enum.GetValues(typeof(EnemyType)).GetEnumerator();
		while (enemyTypes.MoveNext()) {
			enemyTypeIndex = (int)enemyTypes.Current;
			EnemyStatus status = new EnemyStatus();
			status.status = UnityEngine.PlayerPrefs.GetInt((((EnemyType)enemyTypeIndex).ToString ()) + "_status", 0);
			if (!em.enemyStatusDict.ContainsKey(((EnemyType)enemyTypeIndex))) {
				em.enemyStatusDict.Add(((EnemyType)enemyTypeIndex), status);
			}
		}
	}
	
	
	//------------------折扣活動用-------------------
	public virtual void CheckSavedDiscount () {
		// Restores discounts saved in gameData and notifies the callback only when saved info
		// exists. It then checks the first entry, whichever source filled the list. If that
		// entry's end time has passed, both the in-memory list and the saved copy are cleared and
		// the Database saves.
		string discountInfo = gameData.discountInfo;
		if (discountInfo != null) {
			discountArrayList = JSONHelper.JsonDecode(discountInfo) as ArrayList;
			if(discountCheckDoneCalback != null) discountCheckDoneCalback.Call(new object[0]);
		}
		
		if(getDiscountCount() > 0) {
			DateTime endTime = (DateTime)getDiscountEndTimeByIndex(0);
			DateTime nowTime = DateTime.Now;
			if(nowTime >= endTime) {
				discountArrayList = null;
				gameData.discountInfo = null;
				Database.Instance().Save();
			}
		}
	}
	
	/// <summary>
	/// Creates a local two-hour discount only when none is active; for example, starting at 14:00
	/// it ends at 16:00.
	/// </summary>
	public virtual void GenerateSpecialDiscount () {
		if(getDiscountCount() > 0) return;//已經有內容
		
		DateTime startTime = DateTime.Now;
		DateTime endTime = startTime.AddHours(2);
		
		string temp = "[{{\"record\":{{\"player\":{{\"__type\":\"Pointer\",\"className\":\"PlayerData\",\"objectId\":\"KCHd89u09Y\"}},\"discount\":{{\"__type\":\"Pointer\",\"className\":\"Discount\",\"objectId\":\"T2miLnzdCb\"}},\"startTime\":{{\"__type\":\"Date\",\"iso\":\"{0}\"}},\"expired\":false,\"endTime\":{{\"__type\":\"Date\",\"iso\":\"{1}\"}},\"objectId\":\"Z82aEK4QkF\",\"createdAt\":\"2014-03-06T06:10:47.921Z\",\"updatedAt\":\"2014-03-06T06:10:47.921Z\"}},\"discount\":{{\"amount\":1,\"discount\":0.5,\"discountType\":\"campaign\",\"during\":7200,\"expired\":false,\"oldPrice\":40,\"newPrice\":18,\"productCategory\":\"specialPackage\",\"startTime\":{{\"__type\":\"Date\",\"iso\":\"2014-03-06T06:10:00.000Z\"}},\"targets\":[],\"objectId\":\"T2miLnzdCb\",\"createdAt\":\"2014-03-05T11:48:28.700Z\",\"updatedAt\":\"2014-03-06T06:10:17.184Z\"}}}}]";

		// The doubled braces are string.Format escapes that come out as single braces. {0} and {1}
		// receive the start and end times in DateTime's default format, which
		// getDiscountEndTimeByIndex later reads back with DateTime.Parse.
		temp = string.Format(temp, startTime, endTime);
		
		// The discount is stored in gameData so that CheckSavedDiscount can restore it after a
		// restart.
		gameData.discountInfo = temp;
		
		if (temp != null) {
			discountArrayList = JSONHelper.JsonDecode(temp) as ArrayList;
		}
		
		Database.Instance().Save();
		if(discountCheckDoneCalback != null) discountCheckDoneCalback.Call(new object[0]);
	}
	
	/// <summary>
	/// Opens the conflict dialogs only when the task reports a conflict, the in-game menu is hidden
	/// and the sync succeeded. The local side is read from the main save file.
	/// </summary>
	void onTaskSyncDone(SyncTask task, bool isSuccess) {
		if (task.hasConflict && !MenuSystem.Instance().inGameMenu.activeInHierarchy) {
			if (isSuccess) {
				string path = GetDataPath()+"/"+dataFileName;
				if (XmlSaver.hasFile(path)) {
					string localData = XmlSaver.LoadXML(path);
					onSaveDateConflict(localData, task.candidateRemoteContent);
				}
			}
		}
	}
	/// <summary>
	/// Queues a manual sync with the current main save content; nothing is queued when the file is
	/// missing.
	/// </summary>
	public virtual void LaunchSyncTask () {
		string path = GetDataPath()+"/"+dataFileName;
		if (XmlSaver.hasFile(path)) {
			string localData = XmlSaver.LoadXML(path);
			Account.Instance().AddManulSyncTask(localData, onTaskSyncDone);
		}
	}
}
