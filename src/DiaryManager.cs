/*
 * Serves localized diary text for a numbered diary entry. Every call loads the XML text asset
 * "DiaryFile/Diary{index+1}" from Resources again. Title and subtitle are read straight from the
 * "des" attribute of root/{lan}/{key}. The two diary parts are gated by a star threshold read from
 * root/unlock, compared against UserData's current star total. Part 2 also needs stars on the
 * entry's own level record.
 */
using System.Xml;
using UnityEngine;

public class DiaryManager : MonoBehaviour {
	private static DiaryManager instance;
	void Start() {
	}
	
	void Update() {
	}
	
	/// <summary>
	/// Caches the first DiaryManager found in the scene. If none is found, it logs an error,
	/// returns null and searches again on the next call.
	/// </summary>
	public static DiaryManager GetInstance() {
		if (!instance) {
			instance = (DiaryManager)FindObjectOfType(typeof(DiaryManager));
			if(!instance)
			{
				Debug.LogError("There needs to be one active DiaryManager script on a GameObject in your scene.");
			}
		}
		
		return instance;
	}

	/// <summary>
	/// index is zero-based, so index 0 loads Diary1. With lan "en" and key "title" the path is
	/// "root/en/title". The method returns null unless exactly one node matches.
	/// </summary>
	private string GetStringByKey(string lan, int index, string searchkey){
		XmlDocument doc = new XmlDocument();
		TextAsset text = (TextAsset)Resources.Load( "DiaryFile/Diary" + (index+1) );
		doc.LoadXml( text.text );
		string searchString = "root/" + lan + "/" + searchkey;
		XmlNodeList nodeList = doc.SelectNodes(searchString);
		if( nodeList != null && nodeList.Count == 1 ){
			string value = Util.getXmlStringNode( nodeList[0].Attributes["des"], string.Empty );;
			// Turns the two-character sequence backslash-n stored in the XML into a real line
			// break.
			value = value.Replace("\\n", "\n");
			return value;
		}
		return null;
	}

	/// get Title
	public string GetTitle(string lan, int index){
		return GetStringByKey(lan, index, "title");
	}
	
	/// get Subtitle
	public string GetSubtitle(string lan, int index){
		return GetStringByKey(lan, index, "subtitle");
	}
	
	/// get diary part1
	public string GetDiaryPart1(string lan, int index){
		XmlDocument doc = new XmlDocument();
		TextAsset text = (TextAsset)Resources.Load( "DiaryFile/Diary" + (index+1) );
		doc.LoadXml( text.text );
		string searchString = "root/unlock";
		XmlNodeList nodeList = doc.SelectNodes(searchString);
		// If there is not exactly one unlock node, the threshold stays 0.
		int star = 0;
		if( nodeList != null && nodeList.Count == 1 ){
			star = Util.getXmlIntNode( nodeList[0].Attributes["star"], 0 );
		}
		
		// Example: with star="12" in the file, 15 current stars returns part1 and 10 stars returns
		// null.
		if(UserData.CalculateCurrentLevelStars() >= star) {
			return GetStringByKey(lan, index, "part1");
		}
		return null;
	}
	
	/// get diary part 2
	public string GetDiaryPart2(string lan, int index){
		XmlDocument doc = new XmlDocument();
		TextAsset text = (TextAsset)Resources.Load( "DiaryFile/Diary" + (index+1) );
		doc.LoadXml( text.text );
		string searchString = "root/unlock";
		XmlNodeList nodeList = doc.SelectNodes(searchString);
		int star = 0;
		if( nodeList != null && nodeList.Count == 1 ){
			star = Util.getXmlIntNode( nodeList[0].Attributes["star"], 0 );
		}
		
		// g_DiaryLevels uses the same zero-based index as the diary files.
		LevelInfo info = (LevelInfo)UserData.g_DiaryLevels[index];
		// Part 2 also requires at least one star earned on this entry's own level.
		if(UserData.CalculateCurrentLevelStars() >= star && info.starNum > 0) {
			return GetStringByKey(lan, index, "part2");
		}
		return null;
	}
}
