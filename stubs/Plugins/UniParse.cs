// Stand-in for the UniParse plugin (JSONHelper, ParseClass, ParseInstance, the UniParse component and its cloud
// config) and for the Parse cloud it talked to. JSON goes through Newtonsoft.Json. The cloud is a plain local server
// with no network: created objects are kept in ParseObjects.json in the save folder; the cloud functions answer from
// files there: CheckRedeem/RedeemSuccess from RedeemCodes.json ({"CODE": {"Fish": 10, ...}, ...}; RedeemSuccess marks
// a code with "RedeemedBy"), CheckDiscount from Discounts.json (the discount records, a JSON array); others answer empty.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace UniParseJSON
{
	public static class JSONHelper
	{
		public static string JsonEncode(object json) => JsonConvert.SerializeObject(json);

		/// <summary>Objects come back as Hashtable, arrays as ArrayList, whole numbers as int (long if too big); bad JSON as null.</summary>
		public static object JsonDecode(string json)
		{
			if (json == null) return null;
			try
			{
				using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
				return Plain(JToken.ReadFrom(reader));
			}
			catch (JsonException) { return null; }
		}

		internal static object Plain(JToken token)
		{
			switch (token)
			{
				case JObject o:
					var hash = new Hashtable();
					foreach (var p in o.Properties()) hash[p.Name] = Plain(p.Value);
					return hash;
				case JArray a:
					return new ArrayList(a.Select(Plain).ToList());
				case JValue v when v.Type == JTokenType.Integer:
					long l = Convert.ToInt64(v.Value);
					return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
				case JValue v:
					return v.Value;
				default:
					return null;
			}
		}
	}
}

public enum CloudConfigEnum { Parse, Avos }

[Serializable]
public class CloudConfig
{
	public string key;
	public string id;
	public CloudConfigEnum service;
	public string url;
	public string headerID;
	public string headerKey;
}

/// <summary>The UniParse component: the cloud services' keys and addresses.</summary>
public class UniParse : MonoBehaviour
{
	public CloudConfig[] config;
}

/// <summary>A cloud class ("/classes/NAME") or cloud function ("/functions/NAME").</summary>
public class ParseClass
{
	public readonly string path;
	public ParseClass(string path) { this.path = path; }

	public ParseInstance New() => new ParseInstance(path.Substring(path.LastIndexOf('/') + 1));

	public ParseInstance RunCloudCode(Hashtable parameters, Action<ParseInstance> callback)
	{
		var pi = new ParseInstance(null);
		ParseCloud.Call(pi, () => new Hashtable { { "result", ParseCloud.Run(path.Substring(path.LastIndexOf('/') + 1), parameters ?? new Hashtable()) } });
		callback?.Invoke(pi);
		return pi;
	}
}

/// <summary>One cloud object, or one cloud call: done at once, with the answer in json or the failure in error.</summary>
public class ParseInstance
{
	readonly string className;
	readonly Hashtable fields = new Hashtable();
	public bool isDone;
	public string error;
	public Hashtable json;
	public string objectId;

	internal ParseInstance(string className) { this.className = className; }

	public void Set(string key, object value) => fields[key] = value;

	public void Create(Action<ParseInstance> callback)
	{
		ParseCloud.Call(this, () => ParseCloud.Create(className, fields));
		if (json != null) objectId = json["objectId"] as string;
		callback?.Invoke(this);
	}
}

public class ParseInstanceCollection : System.Collections.Generic.List<ParseInstance> { }

/// <summary>The game's Parse cloud, answering from files in the save folder.</summary>
static class ParseCloud
{
	static string File(string name) => Path.Combine(Application.persistentDataPath, name);
	static JObject Load(string name) => System.IO.File.Exists(File(name)) ? JObject.Parse(System.IO.File.ReadAllText(File(name))) : new JObject();
	static void Save(string name, JToken data) => System.IO.File.WriteAllText(File(name), data.ToString());

	/// <summary>Runs a request: offline it fails as the plugin's request did; a refusal of the cloud becomes error.</summary>
	internal static void Call(ParseInstance pi, Func<Hashtable> request)
	{
		// isDone is true at once here, while the plugin's requests finished on a later frame.
		pi.isDone = true;
		if (Application.internetReachability == NetworkReachability.NotReachable) { pi.error = "The Internet connection appears to be offline."; return; }
		try { pi.json = request(); }
		catch (CloudError e) { pi.error = e.Message; }
	}

	sealed class CloudError : Exception { public CloudError(string message) : base(message) { } }

	internal static Hashtable Create(string className, Hashtable fields)
	{
		var store = Load("ParseObjects.json");
		var obj = JObject.FromObject(fields);
		string id = Guid.NewGuid().ToString("N").Substring(0, 10), at = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
		obj["objectId"] = id;
		obj["createdAt"] = at;
		if (!(store[className] is JArray list)) store[className] = list = new JArray();
		list.Add(obj);
		Save("ParseObjects.json", store);
		return new Hashtable { { "objectId", id }, { "createdAt", at } };
	}

	/// <summary>The cloud functions: their result is a JSON text, as the game's cloud code sent it.</summary>
	internal static string Run(string function, Hashtable p)
	{
		switch (function)
		{
			case "CheckRedeem":
			{
				var codes = Load("RedeemCodes.json");
				string code = p["redeemCode"] as string ?? "", device = p["deviceId"] as string;
				if (!(codes[code] is JObject entry)) throw new CloudError("Could not find RedeemCode");
				if (entry["RedeemedBy"] != null) throw new CloudError("This code has already been redeemded");
				if (codes.Properties().Any(c => c.Value is JObject o && (string)o["RedeemedBy"] == device))
					throw new CloudError("This DeviceID has already redeemed another code");
				return entry.ToString(Formatting.None);
			}
			case "RedeemSuccess":
			{
				var codes = Load("RedeemCodes.json");
				if (!(codes[p["redeemCode"] as string ?? ""] is JObject entry)) throw new CloudError("Could not find RedeemCode");
				entry["RedeemedBy"] = p["deviceId"] as string;
				Save("RedeemCodes.json", codes);
				return "{}";
			}
			case "CheckDiscount":
				return System.IO.File.Exists(File("Discounts.json")) ? System.IO.File.ReadAllText(File("Discounts.json")).Trim() : "[]";
			default:
				return null;
		}
	}
}
