using UnityEngine;
using System;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// Holds the game's configs (ships, cats, items, enemies, missions, shop packs, daily rewards, levels),
// read from the text assets Resources/Config/*; ProfileManager swaps in newer saved ones by version.
[Serializable]
public class ConfigHelper : MonoBehaviour {
	/// <summary>
	/// Filled on the first Instance() call by searching the scene. That call also loads the
	/// configs, so callers never see them empty.
	/// </summary>
	[NonSerialized]
	private static ConfigHelper instance = null;

	public string bundleVersion = "1.795";
	public string configPath = "Config/";

	public CatConfig catConfig;
	public EnemyConfig enemyConfig;
	public ItemConfig itemConfig;
	public MissionConfig missionConfig;
	public RewardConfig rewardConfig;
	public ShipConfig shipConfig;
	public ShopConfig shopConfig;
	public Level[] levels;

	// date time request (daily level, daily missions)
	public bool requestingDateTime = false;
	public bool requestStop = false;
	public bool checkDateTimeDone = false;
	public DateTime dateTime;

	public static ConfigHelper Instance() {
		if (instance == null) {
			// Instance() can run before this component's own Awake, so it loads the configs
			// itself. The loaded flag keeps the later Awake from loading again.
			instance = FindObjectOfType(typeof(ConfigHelper)) as ConfigHelper;
			if (instance != null) instance.LoadConfigs();
		}
		return instance;
	}

	bool loaded;

	public virtual void Awake() {
		LoadConfigs();
	}

	// the configs are there before any other Awake asks for them, as Unity's serialized fields were
	public virtual void LoadConfigs() {
		// Awake and Instance() can both reach this method; only the first call reads the assets.
		if (loaded) return;
		loaded = true;
		catConfig = Load<CatConfig>("cat");
		enemyConfig = Load<EnemyConfig>("enemy");
		itemConfig = Load<ItemConfig>("item");
		missionConfig = Load<MissionConfig>("mission");
		rewardConfig = Load<RewardConfig>("reward");
		levels = Load<Level[]>("level");
		shopConfig = LoadShopConfig();
		shipConfig = Load<ShipConfig>("ship");
	}

	protected virtual T Load<T>(string _name) {
		TextAsset asset = Resources.Load(configPath + _name, typeof(TextAsset)) as TextAsset;
		return JsonConvert.DeserializeObject<T>(asset.text);
	}

	// a shop pack's detail is the product hash that ShopIAPItem.GetProduct answers
	protected virtual ShopConfig LoadShopConfig() {
		// The shop is read field by field so that each pack's detail reaches
		// ShopIAPItem.SetProduct as a Hashtable.
		JObject json = Load<JObject>("shop");
		JArray packs = (JArray)json["configData"];
		ShopConfig cfg = new ShopConfig();
		cfg.version = (int)json["version"];
		cfg.configData = new ShopConfigData[packs.Count];
		for (int i = 0; i < packs.Count; i++) {
			cfg.configData[i] = new ShopConfigData();
			cfg.configData[i].product = (string)packs[i]["product"];
			cfg.configData[i].detail = new ShopIAPItem();
			cfg.configData[i].detail.SetProduct(packs[i]["detail"].ToObject<Hashtable>());
		}
		return cfg;
	}

	public virtual string GetBundleVersion() {
		return bundleVersion;
	}

	public virtual bool CheckOnline() {
		if (Application.internetReachability != NetworkReachability.NotReachable)
			return true;
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(Language.Get("NetworkErrorTip", "Tip"), -1));
		return false;
	}

	// the daily level button: ask for today's date, then open the daily level panel
	public virtual void CallRequestDialyLevel() {
		// A request already running is not started twice.
		if (!CheckOnline() || requestingDateTime) return;
		StartCoroutine(RequestDailyLevel());
	}

	IEnumerator RequestDailyLevel() {
		MenuSystem ms = MenuSystem.Instance();
		ms.waitingPanel.ShowMenu();
		yield return DoRequestDateTime();
		// A stopped request leaves checkDateTimeDone false, so the level panel stays closed.
		if (!checkDateTimeDone) yield break;
		ms.waitingPanel.HideMenu();
		ms.levelPanel.ShowMenu();
	}

	// no time server here: the answer is the machine's clock, a frame later; WaitingPanel.HideMenu stops it
	public virtual IEnumerator DoRequestDateTime() {
		requestingDateTime = true;
		// The flags are cleared first, so callers read checkDateTimeDone for this request only.
		requestStop = false;
		checkDateTimeDone = false;
		// One frame passes before the answer, which is when requestStop can still cancel it.
		yield return null;
		if (requestStop) { requestingDateTime = false; yield break; }
		dateTime = DateTime.Now;
		requestingDateTime = false;
		checkDateTimeDone = true;
	}
}
