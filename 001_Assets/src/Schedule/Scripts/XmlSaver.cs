using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;

// Writes and reads the save files: objects as XML, the XML encrypted (AES, Base64 text) so that a player cannot edit it.
// A file that was written through the temporary file ends with "DATAEND" (ProfileManager.SaveGameData), which is not
// part of the encrypted text.
[Serializable]
public class XmlSaver
{
	private const string END = "DATAEND";
	// the key of the save files (32 bytes: AES-256)
	private static readonly byte[] key = Encoding.UTF8.GetBytes("12348578902223367877723456789012");

	public static string Encrypt(string _content)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			byte[] data = Encoding.UTF8.GetBytes(_content);
			return Convert.ToBase64String(aes.EncryptEcb(data, PaddingMode.PKCS7));
		}
	}

	public static string Decrypt(string _content)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			byte[] data = Convert.FromBase64String(_content);
			return Encoding.UTF8.GetString(aes.DecryptEcb(data, PaddingMode.PKCS7));
		}
	}

	public static string SerializeObject(object _object, Type _type)
	{
		XmlSerializer xs = new XmlSerializer(_type);
		using (MemoryStream stream = new MemoryStream())
		{
			using (XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding(false)))
				xs.Serialize(writer, _object);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	public static object DeserializeObject(string _xml, Type _type)
	{
		XmlSerializer xs = new XmlSerializer(_type);
		using (StringReader reader = new StringReader(_xml))
			return xs.Deserialize(reader);
	}

	public static void CreateFile(string _fileName, string _content)
	{
		File.WriteAllText(_fileName, _content);
	}

	public static string LoadFile(string _fileName)
	{
		return File.ReadAllText(_fileName);
	}

	// writes the XML encrypted
	public static void CreateXML(string _fileName, string _xml)
	{
		CreateFile(_fileName, Encrypt(_xml));
	}

	// the XML of an encrypted file, or "ERROR" when it cannot be read
	public static string LoadXML(string _fileName)
	{
		try
		{
			string content = LoadFile(_fileName);
			if (content.EndsWith(END))
				content = content.Substring(0, content.Length - END.Length);
			return Decrypt(content);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogWarning("XmlSaver.LoadXML " + _fileName + ": " + e.Message);
			return "ERROR";
		}
	}

	// the file is there, decrypts and holds well-formed XML
	public static bool CheckDataValid(string _fileName)
	{
		if (!hasFile(_fileName))
			return false;
		string xml = LoadXML(_fileName);
		if (xml == "ERROR")
			return false;
		try
		{
			new XmlDocument().LoadXml(xml);
			return true;
		}
		catch (XmlException)
		{
			return false;
		}
	}

	public static bool hasFile(string _fileName)
	{
		return File.Exists(_fileName);
	}
}
