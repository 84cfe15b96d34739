/*
 * Loads and saves XML documents for a Unity game. Read-only documents come from Resources text
 * assets. Persistent ones live under Application.persistentDataPath as a byte-shifted .xd file
 * plus a plain .xml copy, and LoadXML reverses what SaveXML writes. SelectNodeL1/L2 fetch or
 * create elements under the root, and the ReadAttr helpers turn attributes into typed values,
 * returning the default when the element or attribute is absent.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class AlralioUtils
{
	public static XmlDocument LoadFromAsset(string path){
		try{
			XmlDocument doc = new XmlDocument();
			// Turns off resolution of external DTDs and entities while parsing.
			doc.XmlResolver = null;
			var contentTextAsset = Resources.Load<TextAsset>(path);
			Stream s = new MemoryStream(contentTextAsset.bytes);
			doc.Load(s);
			return doc;
		}catch(System.Exception ex){
			// Any failure, including a path with no TextAsset, is logged and the method returns
			// null, so callers must check the result.
			Debug.LogError("Load " + path + " failed"+ex.Message);
			return null;
		}
	}

	public static XmlDocument LoadXML(string path, string createRootName = "Root")
	{
		try{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;

			//读取密文
			byte[] buffer;
			using (FileStream fs = new FileStream (Application.persistentDataPath + '/' + path + ".xd", FileMode.Open)) {
				int nLen = (int)fs.Length;
				buffer = new byte[nLen];
				
				fs.Position = 0;
				fs.Read (buffer, 0, nLen);
				fs.Close ();
				
				// Reverses SaveXML's shift by lowering each byte by 15, wrapping modulo 256; for
				// example, a stored 0x04 becomes 0xF5.
				for (int i = 0; i< nLen; i++) {
					buffer [i] -= 15;
				}

			}
			using (MemoryStream ms = new MemoryStream(buffer)) {
				doc.Load(ms);
			}

			return doc;
		}catch(System.Exception ){
			// A missing file and unparsable content both give a fresh document holding only an
			// empty createRootName element, so a first-run load still returns something usable.
			XmlDocument doc = new XmlDocument();
			XmlElement rootElement = doc.CreateElement(createRootName);
			doc.AppendChild(rootElement);

			return doc;
		}

	}

	public static void SaveXML(XmlDocument doc, string path)
	{
		//保存密文
		MemoryStream ms = new MemoryStream ();
		doc.Save(ms);
		// GetBuffer can be longer than the written data, so only the first ms.Length bytes are
		// shifted, and WriteTo copies just those.
		byte[] buffer = ms.GetBuffer ();
		for (int i = 0; i< ms.Length; i++) {
			buffer [i] += 15;
		}
		ms.Seek(0, SeekOrigin.Begin);

		FileStream fs = new FileStream (Application.persistentDataPath + '/' + path + ".xd", FileMode.Create);
		using (fs) {
			ms.WriteTo (fs);
			fs.Flush ();
			fs.Close ();
		}
		//保存明文
		doc.Save(Application.persistentDataPath + '/' + path + ".xml");
	}

	public static void DeleteXML(string path)
	{
		string filepath = Application.persistentDataPath + '/' + path + ".xml";
		File.Delete(filepath);
		File.Delete(Application.persistentDataPath + '/' + path + ".xd");
	}

	public static XmlElement SelectNodeL1(XmlDocument doc, string key, string rootName = "Root")
	{
		// Builds an absolute XPath; for example, key "Coin" with the default root gives
		// "/Root/Coin". A missing element is appended to the document's first child, which must be
		// the root.
		string selectString = '/'+rootName+'/' + key;
		XmlElement node = (XmlElement)doc.SelectSingleNode(selectString);
		if (node == null) {

			node = doc.CreateElement(key);
			doc.FirstChild.AppendChild(node);

		}

		return node;
	}

	public static XmlElement SelectNodeL2(XmlDocument doc, string key1, string key2, string rootName = "Root")
	{
		XmlElement node1 = SelectNodeL1(doc, key1, rootName);
		XmlElement node2 = (XmlElement)node1.SelectSingleNode(key2);
		if (node2 == null) {
			
			node2 = doc.CreateElement(key2);
			node1.AppendChild(node2);

		}
		return node2;
	}

	public static T ReadAttrEnum<T>(XmlElement e, string name, T defaultValue)
	{
		if (e != null && e.HasAttribute (name))
			return (T)System.Enum.Parse (typeof(T), e.GetAttribute (name));
		return defaultValue;
	}
	
	public static int ReadAttrInt(XmlElement e, string name, int defaultValue = 0)
	{
		if (e != null && e.HasAttribute (name))
			return int.Parse (e.GetAttribute (name));
		return defaultValue;
	}

	public static bool ReadAttrBool(XmlElement e, string name, bool defaultValue = false)
	{
		if (e != null && e.HasAttribute (name)) {
			string v = e.GetAttribute(name);
			if (v == "true" || v == "yes" || v == "on" || v == "1")
				return true;
			else if (v == "false" || v == "no" || v == "off" || v == "0")
				return false;
			// Any other value goes through int.Parse, so "2" gives true and "-3" gives false,
			// while text such as "True" throws FormatException.
			return int.Parse (e.GetAttribute (name)) > 0;
		}
		return defaultValue;
	}

	public static float ReadAttrFloat(XmlElement e, string name, float defaultValue = 0)
	{
		if (e != null && e.HasAttribute (name))
			return float.Parse (e.GetAttribute (name));
		return defaultValue;
	}

	public static string ReadAttrStr(XmlElement e, string name, string defaultValue = "")
	{
		if (e != null && e.HasAttribute(name))
			return e.GetAttribute(name);
		return defaultValue;
	}
}
