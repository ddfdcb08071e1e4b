// Stand-in for the PListManager plugin (Apple property lists in XML: dict -> Hashtable, array -> ArrayList, string,
// integer -> int, real -> float, true/false -> bool, date -> DateTime, data -> byte[]), and for the namespace
// SA.Common.Debugging of the Stan's Assets plugins, which the game imports but does not use.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SA.Common.Debugging { static class Namespace { } }

public static class PListManager
{
	public static bool ParsePListFile(string path, ref Hashtable plist)
	{
		if (!File.Exists(path)) return false;
		try
		{
			// Only a dict directly under the root element is read, so a property list whose top
			// value is an array or a single value gives false here, although the plist format
			// allows such top values.
			var dict = XDocument.Load(path).Root?.Elements("dict").FirstOrDefault();
			if (dict == null) return false;
			foreach (DictionaryEntry e in (Hashtable)Read(dict)) plist[e.Key] = e.Value;
			return true;
		}
		catch (System.Xml.XmlException) { return false; }
	}

	static object Read(XElement e)
	{
		switch (e.Name.LocalName)
		{
			case "dict":
				var hash = new Hashtable();
				var items = e.Elements().ToList();
				for (int i = 0; i + 1 < items.Count; i += 2) hash[items[i].Value] = Read(items[i + 1]);
				return hash;
			case "array": return new ArrayList(e.Elements().Select(Read).ToList());
			case "integer": return int.Parse(e.Value, CultureInfo.InvariantCulture);
			case "real": return float.Parse(e.Value, CultureInfo.InvariantCulture);
			case "true": return true;
			case "false": return false;
			case "date": return DateTime.Parse(e.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
			case "data": return Convert.FromBase64String(e.Value.Trim());
			default: return e.Value;
		}
	}

	public static bool SavePlistToFile(string path, Hashtable plist)
	{
		var doc = new XDocument(new XDeclaration("1.0", "UTF-8", null),
			new XDocumentType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null),
			new XElement("plist", new XAttribute("version", "1.0"), Write(plist)));
		doc.Save(path);
		return true;
	}

	static XElement Write(object v)
	{
		switch (v)
		{
			case IDictionary d:
				var dict = new XElement("dict");
				foreach (DictionaryEntry e in d) dict.Add(new XElement("key", e.Key.ToString()), Write(e.Value));
				return dict;
			case string s: return new XElement("string", s);
			case bool b: return new XElement(b ? "true" : "false");
			case int or long or short or byte: return new XElement("integer", Convert.ToString(v, CultureInfo.InvariantCulture));
			case float or double or decimal: return new XElement("real", Convert.ToString(v, CultureInfo.InvariantCulture));
			case DateTime t: return new XElement("date", t.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
			case byte[] data: return new XElement("data", Convert.ToBase64String(data));
			case IEnumerable list: return new XElement("array", list.Cast<object>().Select(Write));
			default: return new XElement("string", v?.ToString() ?? "");
		}
	}
}
