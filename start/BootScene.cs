// The boot scene, built in code from the game's real classes (no scene file): one object per manager and menu that
// the game finds with FindObjectOfType/Instance(), the menus linked into MenuSystem's fields, blank placeholders for
// art (sprites, labels, sounds), buttons carrying a collider tagged "CustomButton" on layer 8, and the prefabs that
// Resources.Load asks for, as placeholders carrying the real component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class BootScene
{
	static readonly Assembly Game = Assembly.Load("Assembly-CSharp");

	/// <summary>The managers of the boot scene: each on its own object, found by the game through Instance().</summary>
	static readonly string[] Managers =
	{
		"Database", "ProfileManager", "ConfigHelper", "AudioManager", "InputManager", "MessageManager", "CameraFade",
		"TutorialManager", "GameManager", "PlayerController", "WeaponManager", "EnemyManager", "ScoreManager", "ItemManager",
		"MissionManager", "StaminaManager", "DailyRewardManager", "DailyMissionManager", "PresentManager", "ShopManager",
		"WatchVideoManager", "OfferwallManager", "PluginManager", "ChestManager", "AIManager", "ComboReinforcementMgr",
		"DebugMgr", "TestManager", "TimerController", "GooglePlayServicesMgr", "AnalyticsManager",
		"GATest", "UpsightManager", "MoreGamesManager", "Account", "LeaderboardsManager", "AchievementsManager",
		"SponsorPayPluginHandler", "MenuSpriteManager",
	};

	/// <summary>The prefabs that MenuSystem and the menus load from Resources: path -> the component they carry.</summary>
	static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string>
	{
		{ "UI/TitleMenu", "TitleMenu" }, { "UI/StoryModeMenu", "StoryModeMenu" }, { "UI/StoryModeReadyPanel", "StoryModeReadyPanel" },
		{ "UI/MenuBackground", "MenuBackground" }, { "UI/StoryMissionPanel", "StoryMissionPanel" }, { "UI/OptionPanel", "OptionPanel" },
		{ "UI/OptionPanelChina", "OptionPanel" }, { "UI/StoryModeResultMenu", "StoryModeResultMenu" },
		{ "UI/Logo/Logo_en", "exSprite" }, { "UI/Logo/Logo_cn", "exSprite" }, { "UI/Logo/Logo_kr", "exSprite" }, { "UI/Logo/Logo_jp", "exSprite" },
		{ "GamePlay/Credits", "exSprite" },
	};

	/// <summary>Sizes of the placeholder arrays that the scripts index (type.field -> length).</summary>
	static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
	{
		{ "InputManager.weaponCount", 16 }, { "InputManager.equipSlots", 0 }, { "MessageManager.chooseBtns", 3 }, { "MessageManager.tChoose", 3 }, { "OptionPanel.supportedLang", 1 },
		{ "CoinPanel.shopItemBtns", 3 }, { "CoinPanel.textPay", 3 }, { "CoinPanel.textGet", 3 },
		{ "FishPanel.shopItemBtns", 5 }, { "ShopPanel.shopItems", 4 }, { "OfferwallManager.adapters", 3 }, { "BagPanel.textItems", 28 }, { "CatsMenu.catBtns", 15 }, { "CatsMenu.catAvatars", 15 }, { "CatsMenu.newFlags", 15 },
		{ "CatTeamBar.teamSlots", 5 }, { "MissionBoard.textMissions", 4 }, { "MissionBoard.stars", 4 },
		{ "PresentMenu.presentButtons", 6 }, { "PresentMenu.presentGotButtons", 6 }, { "PresentMenu.presentBlocks", 6 },
		{ "PresentMenu.presentText", 6 }, { "PresentMenu.pricesText", 6 }, { "GlobalPresentMenu.presents", 1 }, { "GlobalPresentMenu.presentButtons", 1 },
		{ "GlobalPresentMenu.presentGotButtons", 1 }, { "GlobalPresentMenu.presentText", 1 }, { "GlobalPresentMenu.prices", 1 },
		{ "QuestionMenu.answerBtn", 2 }, { "QuestionMenu.answersText", 2 }, { "TestManager.cheatBtns", 3 }, { "OpenChestMenu.chestSlots", 15 },
		{ "MenuSpriteManager.sprites", 9 }, { "StaminaPanel.shopItemBtns", 3 }, { "StaminaPanel.iconPay", 3 },
		{ "StaminaPanel.textPay", 3 }, { "StaminaPanel.iconGet", 3 }, { "StaminaPanel.textGet", 3 }, { "LanguagePanel.langs", 6 },
		{ "StoryModeMenu.levelPoints", 30 }, { "StoryModeMenu.endlessLevelPoints", 3 }, { "LevelPoint.stars", 3 }, { "SubshipMenu.subshipInfos", 5 },
	};

	/// <summary>Fields that the game fills while it runs (type.field), never a placeholder.</summary>
	static readonly HashSet<string> LeftEmpty = new HashSet<string>
	{
		"ShipInfo.shipBoard", "ShipInfo.catSelectBar", "MenuSystem.titleMenu", "MenuSystem.storyModeMenu", "MenuSystem.storyModeReadyPanel",
		"MenuSystem.menuBackground", "MenuSystem.storyMissionPanel", "MenuSystem.optionMenu", "MenuSystem.optionMenuChina", "MenuSystem.storyModeResultMenu",
		"ListItem.list", "EnemyManager.mouthTarget", "InGameUI.chestPrefab",
	};

	/// <summary>Field types that hold what the game makes while it runs, never a placeholder.</summary>
	static readonly Type[] RuntimeTypes = { typeof(Entity), typeof(Enemy), typeof(CatController), typeof(WeaponController), typeof(Weapon), typeof(Level), typeof(ShipSkill) };

	static bool IsRuntime(Type type) => RuntimeTypes.Any(r => r.IsAssignableFrom(type));

	static readonly Dictionary<Type, Component> scene = new Dictionary<Type, Component>();
	static int placed;

	public static Type TypeOf(string name) => Game.GetTypes().Concat(typeof(exSprite).Assembly.GetTypes()).FirstOrDefault(t => t.Name == name);

	public static void Build()
	{
		scene.Clear();
		placed = 0;
		GamePrefabs.Register();
		foreach (var p in Prefabs)
		{
			var type = TypeOf(p.Value);
			// a panel prefab (StoryModeReadyPanel, StoryMissionPanel, OptionPanel) and the result menu are saved hidden; ShowMenu/ShowResult open them
			if (type != null) Resources.Register(p.Key, () => { var g = Placeholder(p.Key.Split('/').Last(), type, null); g.SetActive(!Hidden(type)); return g; });
		}
		Engine.LoadScene(() =>
		{
			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -100);
			Add(camera, "CameraController");
			foreach (var name in Managers) Add(new GameObject(name), name);
			var menus = new GameObject("MenuSystem");
			var system = (MenuSystem)Add(menus, "MenuSystem");
			system.fixedTransform = new GameObject("Fixed").transform;
			system.fixedTransform.parent = menus.transform;
			foreach (var f in typeof(MenuSystem).GetFields().Where(f => typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == Game))
			{
				if (Prefabs.ContainsValue(f.FieldType.Name) || f.GetValue(system) != null) continue;
				var menu = new GameObject(f.Name);
				menu.transform.parent = menus.transform;
				menu.SetActive(false);
				f.SetValue(system, scene.TryGetValue(f.FieldType, out var same) ? same : Add(menu, f.FieldType.Name));
			}
			Link(menus.transform);
			foreach (var c in scene.Values.Distinct().ToList()) Wire(c, true, 0);
			InGame();
			Hangar();
		});
	}

	static T Get<T>() where T : Component => scene.TryGetValue(typeof(T), out var c) ? (T)c : null;

	static T Child<T>(Component owner, string name) where T : Component
	{
		var g = new GameObject(name);
		g.transform.parent = owner.transform;
		return g.AddComponent<T>();
	}

	/// <summary>The links of the scene that the field types alone do not tell.</summary>
	static void Link(Transform menus)
	{
		var system = Get<MenuSystem>();
		system.inGameMenu = new GameObject("InGameMenu");
		system.inGameMenu.transform.parent = menus;
		system.inGameMenu.SetActive(false);
		system.inGameUI.transform.parent = system.inGameMenu.transform;
		system.inGameUI.gameObject.SetActive(true);
		var gm = Get<GameManager>();
		gm.resultMenu = system.resultMenu;
		gm.countDownMenu = system.countDownMenu.gameObject;
		var player = Get<PlayerController>();
		player.ent = player.gameObject.AddComponent<Entity>();
		player.myTransform = player.transform;
		var videos = Get<WatchVideoManager>();
		videos.ADCVideo = Child<ADCVideoAdapter>(videos, "ADCVideo");
		videos.CBVideo = Child<CBVideoAdapter>(videos, "CBVideo");
		videos.SPVideo = Child<SPVideoAdapter>(videos, "SPVideo");
		videos.YMVideo = Child<YMVideoAdapter>(videos, "YMVideo");
		videos.DMVideo = Child<DMVideoAdapter>(videos, "DMVideo");
		var offerwall = Get<OfferwallManager>();
		offerwall.TJAdapter = Child<TJOfferwallAdapter>(offerwall, "TJAdapter");
		offerwall.SPAdapter = Child<SPOfferwallAdapter>(offerwall, "SPAdapter");
		offerwall.POPAdapter = Child<POPOfferwallAdapter>(offerwall, "POPAdapter");
		offerwall.adapters = new OfferwallAdapter[] { offerwall.TJAdapter, offerwall.SPAdapter, offerwall.POPAdapter };
		var shop = Get<ShopManager>();
		string[] packs = { "fishpack1", "fishpack2", "fishpack3", "fishpack4", "coinspack1", "coinspack2", "coinspack3", "staminapack1", "staminapack2", "staminapack3" };
		shop.shopPacks = packs.Select((p, i) => Pack(i < 4 ? system.fishPanel : i < 7 ? system.coinPanel : system.staminaPanel, p)).ToArray();
		shop.specialPack = Pack(system.fishPanel, "fishpackspecial");
		// the free (offerwall) buttons sit on the stamina, coin and fish panels
		shop.staminaFreeBtn = (CustomButton)Make(system.staminaPanel, typeof(CustomButton), "freeBtn", true, 1);
		shop.coinsFreeBtn = (CustomButton)Make(system.coinPanel, typeof(CustomButton), "freeBtn", true, 1);
		shop.fishFreeBtn = (CustomButton)Make(system.fishPanel, typeof(CustomButton), "freeBtn", true, 1);
		system.fishPanel.shopItems = shop.shopPacks.Take(4).ToArray();
		// the item shop's row prefab (ItemList.itemObject): a button row whose description label wraps
		var items = system.itemPanel.itemList = Child<ItemList>(system.itemPanel, "itemList");
		items.transform.position = NextSpot();	// its rows are buttons
		items.itemObject = Engine.BuildAsset(() => Placeholder("ListItem", typeof(ListItem), null));
		Tappable(items.itemObject);
		items.itemObject.GetComponent<ListItem>().tDescription.gameObject.AddComponent<WrapText>();
		Wire(items, true, 1);
		Get<PELTARO.AnalyticsManager>().GoogleGAObj = Child<GoogleAnalyticsV3>(Get<PELTARO.AnalyticsManager>(), "GAv3").gameObject;
		// GATest's buttons (their onClick, set in the inspector, called its methods)
		var ga = Get<GATest>();
		foreach (var click in new Action[] { ga.GALog, ga.AutoLog, ga.GATransactionLog, ga.GAExceptionLog, ga.StartSession, ga.EndSession })
			((CustomButton)Make(ga, typeof(CustomButton), click.Method.Name + "Btn", true, 0)).releaseFunc = click;
		// the level map: a button for each endless stage (MapButon selects it), opened from the hangar's map preview
		var map = (MapPanel)Add(HiddenChild("mapPanel", menus), "MapPanel");
		Get<ConfigHelper>().LoadConfigs();	// the level config, as the scene held it
		int stages = Get<ConfigHelper>().levels.Count(l => l.mode == GameMode.Endless);
		for (int i = 0; i < stages; i++)
		{
			var stage = new GameObject("stage" + i);
			stage.transform.parent = map.transform;
			stage.transform.position = NextSpot();
			Tappable(stage);
			stage.AddComponent<CustomButton>();
			var button = stage.AddComponent<MapButon>();
			button.stageIndex = i;
			button.mapPanel = map;
			Wire(button, true, 1);
			button.tRequireLevel.transform.parent = button.lockObj.transform;
		}
		// the quiz: its question and rewards as the scene held them, asked by the hangar's question button
		var quiz = (QuestionMenu)Add(HiddenChild("questionMenu", menus), "QuestionMenu");
		quiz.questionOn = true;
		quiz.questions = new[] { new Question { question = "What do the cats defend?", fish = 5, exp = 100, answers = new[] { "A fish tank", "A rocket ship" }, result = 1 } };
		quiz.questionBtn = (CustomButton)Make(system.readyMenu, typeof(CustomButton), "questionBtn", true, 0);
		quiz.questionBtn.releaseFunc = (Action)(() => quiz.GetQuestion());
	}

	/// <summary>A child of the menus, inactive until its ShowMenu.</summary>
	static GameObject HiddenChild(string name, Transform parent)
	{
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.SetActive(false);
		return g;
	}

	/// <summary>What the scene holds hidden or inside another, and the map preview that opens the level map.</summary>
	static void Hangar()
	{
		var system = Get<MenuSystem>();
		Get<GameManager>().puaseBtn.gameObject.SetActive(false);	// until ShowPauseButton
		system.readyMenu.discountBtn.gameObject.SetActive(false);	// until DiscountPanel.SetDiscount
		var board = system.readyMenu.shipSelectBoard;
		foreach (var label in new Component[] { board.textBuy, board.tBuyCoins, board.tBuyFish }) label.transform.parent = board.buyBtn.transform;
		var pause = Get<GameManager>().pauseMenu;
		pause.storyLevelInfoText.transform.parent = pause.storyLevelInfoPanel.transform;
		var presents = system.globalPresentMenu;
		for (int i = 0; i < presents.presents.Length; i++) presents.presentButtons[i].transform.parent = presents.presents[i].transform;
		var preview = system.readyMenu.mapPreview.gameObject;
		preview.transform.position = NextSpot();
		Tappable(preview);
		preview.AddComponent<CustomButton>().releaseFunc = (Action)Get<MapPanel>().ShowMenu;
	}

	/// <summary>The in-game links that the field types do not tell (after Wire made the placeholders).</summary>
	static void InGame()
	{
		var system = Get<MenuSystem>();
		var player = Get<PlayerController>();
		player.countDownInterval = 10;
		// enemy missiles aim at player.ent and read its collider (Missle.Update)
		player.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 100, 100);
		system.inGameUI.chestPrefab = (GameObject)Resources.Load("GamePlay/DropChest");
		Get<EnemyManager>().warningBox.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "warning" };
		Get<GameManager>().missionResultMenu.clearObj.AddComponent<Animator>();
		foreach (var slot in system.openChestMenu.chestSlots) slot.gameObject.AddComponent<Animator>();
		var big = system.openChestMenu.bigChestAnim.gameObject.AddComponent<BigChestAnimHandler>();
		big.generator = Child<ExplosionGenerator>(big, "generator");
		big.generator.gameObject.SetActive(false);
		big.ptc = new GameObject("ptc");
		big.ptc.transform.parent = big.transform;
	}

	/// <summary>A shop pack of the scene: the product it sells, as the shop config names it.</summary>
	static ShopPack Pack(Component panel, string name)
	{
		var pack = Child<ShopPack>(panel, name);
		pack.product = "com.nk." + name;
		Wire(pack, true, 1);
		// the "+N %" saving label sits on its own badge, which a pack without a saving hides
		var badge = new GameObject("saveBadge");
		badge.transform.parent = pack.transform;
		pack.tSave.transform.parent = badge.transform;
		return pack;
	}

	static Component Add(GameObject g, string typeName)
	{
		var type = TypeOf(typeName);
		if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return null;
		var c = g.AddComponent(type);
		if (!scene.ContainsKey(type)) scene[type] = c;
		return c;
	}

	/// <summary>A prefab asset: an object carrying the real component, its fields filled with placeholders.</summary>
	public static GameObject Placeholder(string name, Type type, Transform parent)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		var c = g.AddComponent(type);
		Wire(c, false, 0);
		return g;
	}

	/// <summary>Fills a component's empty fields as Unity's serializer leaves them: scene objects it names by type, else
	/// placeholder children and art; arrays of placeholders, empty lists, and the serializable classes it holds.</summary>
	static void Wire(Component c, bool inScene, int depth)
	{
		if (depth > 6) return;
		for (var t = c.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector))) continue;
				if (LeftEmpty.Contains(t.Name + "." + f.Name)) continue;
				var value = f.GetValue(c);
				var type = f.FieldType;
				if (type.IsArray)
				{
					var element = type.GetElementType();
					bool art = typeof(UnityEngine.Object).IsAssignableFrom(element) && !IsRuntime(element);
					if (!ArraySizes.TryGetValue(t.Name + "." + f.Name, out int n)) n = art ? DefaultArraySize : 0;
					if (value is Array a && a.Length >= n && (!art || n == 0 || a.GetValue(0) != null)) continue;	// a script's own empty places are filled
					var array = Array.CreateInstance(element, n);
					for (int i = 0; i < n && art; i++) array.SetValue(Make(c, element, f.Name + i, inScene, depth), i);
					for (int i = 0; i < n && element.IsEnum; i++) array.SetValue(Enum.GetValues(element).GetValue(i), i);
					f.SetValue(c, array);
				}
				else if (value == null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(c, Activator.CreateInstance(type));
				else if (value == null && type.IsClass && type.Assembly == Game && type.IsDefined(typeof(SerializableAttribute), false)
					&& !typeof(UnityEngine.Object).IsAssignableFrom(type) && !IsRuntime(type) && type.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(c, Activator.CreateInstance(type));
				else if (value == null || (value is UnityEngine.Object o && o == null))
				{
					var made = Make(c, type, f.Name, inScene, depth);
					if (made != null) f.SetValue(c, made);
				}
			}
	}

	/// <summary>The length of a placeholder array that no entry of ArraySizes names.</summary>
	const int DefaultArraySize = 6;

	static object Make(Component owner, Type type, string name, bool inScene, int depth)
	{
		if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || IsRuntime(type)) return null;
		if (scene.TryGetValue(type, out var known)) return inScene ? known : null;
		if (type == typeof(AudioClip) || type == typeof(Material) || type == typeof(Texture) || type == typeof(Texture2D))
		{
			var art = (UnityEngine.Object)Activator.CreateInstance(type, type == typeof(Texture2D) ? new object[] { 1, 1 } : new object[0]);
			art.name = name;
			return art;
		}
		if (type == typeof(UnityEngine.Object) || type == typeof(Component) || type == typeof(MonoBehaviour)) return null;
		var child = new GameObject(name);
		child.transform.parent = owner.transform;
		if (type == typeof(GameObject)) return child;
		if (type == typeof(Transform)) return child.transform;
		if (type.IsAbstract) return child.transform;
		// a pop-up panel inside a menu is saved hidden; its ShowMenu opens it (a result menu: its ShowResult)
		if (Hidden(type)) child.SetActive(false);
		// each button has a place of its own
		if (typeof(CustomButton).IsAssignableFrom(type)) child.transform.position = NextSpot();
		var made = child.AddComponent(type);
		if (made is CustomButton)
		{
			Tappable(child);
			child.AddComponent<exSpriteBorder>(); // the button's frame, recoloured by the free-video buttons
		}
		if (made is MonoBehaviour) Wire(made, inScene, depth + 1);
		return made;
	}

	/// <summary>The next place of a button (or a row list, a map button): a grid far below where the ship and the enemies
	/// fly, so that a touch meets one button only and a touch on the game never meets a button.</summary>
	static Vector3 NextSpot()
	{
		var spot = new Vector3(200 * (placed % 20), -20000 - 200 * (placed / 20), 0);
		placed++;
		return spot;
	}

	/// <summary>As the button prefabs did: a collider tagged "CustomButton" on layer 8, which InputManager's ray-cast takes.</summary>
	static void Tappable(GameObject button)
	{
		button.tag = "CustomButton";
		button.layer = 8;
		button.AddComponent<BoxCollider>().size = new Vector3(60, 40, 1);
	}

	static bool Hidden(Type type) => typeof(BasePanel).IsAssignableFrom(type) || type == typeof(StoryModeResultMenu) || type == typeof(DailyLevelResultMenu);
}
