/*
 * Keeps one in-memory key-to-text table for the current language. Setting LanguageType to a
 * different value reloads the table from the Resources XML "Strings/en" or "Strings/cn". GetString
 * reads from that table.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

public class LanguageManager
{
	/// <summary>
	/// Starts at None, so the first assignment of any real language triggers a load.
	/// </summary>
	private static ELanguageTypes curLanguageType = ELanguageTypes.None;
	private static string languageTextPathRoot = "Strings/";
	private static Hashtable textTable = new Hashtable();

	public static ELanguageTypes LanguageType
	{
		set
		{
			if(value != curLanguageType)
			{
				// 重新加载文字文件到内存中
				_LoadLanguageText(value);
			}
			// 赋值当前语言种类
			curLanguageType = value;
		}
		get
		{
			return curLanguageType;
		}
	}
	
	public static string GetString(string key)
	{
		if(textTable.Contains(key))
		{
			return textTable[key] as string;
		}
		else
		{
			// Missing keys return the key unchanged. This includes every key before any language
			// has been set.
			return key;
		}
	}
	
	private static string _GetLanguageTextPath(ELanguageTypes type)
	{
		string resultPath = string.Empty;
		switch(type)
		{
		case ELanguageTypes.EN:
			resultPath = "en";
			break;
		case ELanguageTypes.CN:
			resultPath = "cn";
			break;
		// None and any unlisted language fall back to English.
		default:
			resultPath = "en";
			break;
		}
		return languageTextPathRoot + resultPath;
	}
	
	private static void _LoadLanguageText(ELanguageTypes type)
	{	
		string path = _GetLanguageTextPath(type);
		TextAsset itemAsset = (TextAsset)Resources.Load(path);

		XmlDocument doc = new XmlDocument();
		doc.LoadXml( itemAsset.text );

		// Cleared before filling, so entries from the previous language do not linger.
		textTable.Clear();
		
		XmlNodeList itemList = doc.SelectNodes( "items/item" );
		for (int i = 0; i < itemList.Count; i++) 
		{
			XmlNode node = itemList[i];

			string key = node.Attributes["key"].Value;
			// Hashtable.Add throws on a duplicate key, so each key attribute must be unique within
			// a file.
			textTable.Add(key, node.InnerText);
		}
	}	
}
