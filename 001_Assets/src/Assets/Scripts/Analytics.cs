using System;
using System.Collections.Generic;
using System.Globalization;
using PELTARO;

namespace Stats
{
	// The game's analytics: every event is handed on to the PELTARO AnalyticsManager when the scene has one (and
	// logged while DEBUG); the ad switches (adsOn, the banner) are kept here.
	public static class Analytics
	{
		public static bool DEBUG;
		public static bool adsOn = true;
		public static bool adBannerShown;

		public static void LogEvent(string _event)
		{
			LogEvent(_event, new Dictionary<string, object>());
		}

		// name, value, name, value ...
		public static void LogEvent(string _event, params object[] _params)
		{
			Dictionary<string, object> info = new Dictionary<string, object>();
			for (int i = 0; i + 1 < _params.Length; i += 2)
				info[Convert.ToString(_params[i])] = _params[i + 1];
			LogEvent(_event, info);
		}

		public static void LogEvent(string _event, Dictionary<string, object> _params)
		{
			if (DEBUG)
			{
				string line = _event;
				foreach (KeyValuePair<string, object> p in _params)
					line += string.Format(CultureInfo.InvariantCulture, " {0}={1}", p.Key, p.Value);
				UnityEngine.Debug.Log("[Analytics] " + line);
			}
			AnalyticsManager manager = AnalyticsManager.instance;
			if (manager == null)
				return;
			if (_params.Count == 0)
			{
				manager.LogEvent(_event);
				return;
			}
			AMDictionary data = new AMDictionary();
			foreach (KeyValuePair<string, object> p in _params)
				data.Add(p.Key, p.Value);
			manager.LogEventWithData(_event, data);
		}

		public static void LogEventCount(string _event, int _count, params object[] _params)
		{
			object[] all = new object[_params.Length + 2];
			all[0] = "Count";
			all[1] = _count;
			_params.CopyTo(all, 2);
			LogEvent(_event, all);
		}

		public static void StartLevel(string _level)
		{
			LogEvent("StartLevel", "Level", _level);
		}

		public static void FailLevel(string _level)
		{
			LogEvent("FailLevel", "Level", _level);
		}

		public static void FinishLevel(string _level)
		{
			LogEvent("FinishLevel", "Level", _level);
		}

		public static void LogLevelFinished(LevelRecord _record)
		{
			LogEvent("LevelFinished", "Level", _record.levelName, "Mode", _record.levelMode, "Succeeded", _record.isSucceeded);
		}

		public static void LogPurchaseSuccess(string _product, float _price, string _currency)
		{
			LogEvent("PurchaseSuccess", "Product", _product, "Price", _price, "Currency", _currency);
			AnalyticsManager manager = AnalyticsManager.instance;
			if (manager != null)
				manager.LogTransaction(_product + "-" + DateTime.Now.Ticks, "GooglePlay", _price, 0, 0, _currency);
		}

		// a paid deal: the money, the coins it gave, the item and how many, the price
		public static void iap(float _cash, float _coins, string _item, int _count, float _price)
		{
			LogEvent("IAP", "Cash", _cash, "Coins", _coins, "Item", _item, "Count", _count, "Price", _price);
		}

		public static void LogCatLevelUp(string _cat, int _level)
		{
			LogEvent("CatLevelUp", "Cat", _cat, "Level", _level);
		}

		public static void LogShipLevelUp(int _ship, int _level)
		{
			LogEvent("ShipLevelUp", "Ship", _ship, "Level", _level);
		}

		// the range of _step that holds the value, e.g. "100-199"
		public static string GetDataRange(float _value, int _step)
		{
			int low = (int)Math.Floor(_value / _step) * _step;
			return string.Format("{0}-{1}", low, low + _step - 1);
		}

		public static void ShowAdBanner()
		{
			adBannerShown = adsOn;
		}

		public static void HideAdBanner()
		{
			adBannerShown = false;
		}

		// an interstitial at the place; false when the ads are off
		public static bool ShowAds(ECBLocation _location)
		{
			if (!adsOn)
				return false;
			LogEvent("ShowAds", "Location", _location.ToString());
			return true;
		}
	}
}
