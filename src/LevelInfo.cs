using System.Collections;
using UnityEngine;

/// <summary>
/// One level entry from levelSetup.xml or diarySetup.xml, with the best results UserData stores
/// for it.
/// </summary>
public struct LevelInfo
{
	public string file;
	public string background;
	public string backCGScene;
	public string frontCGScene;
	public string name;
	public string dec;
	public Vector2 pos;
	public string icon;

	public int fastestTime;
	public int leastSteps;
	public int bestScore;
	public int starNum;
	public int bounsCount;
}

/// <summary>Section and level of a level button; level -1 marks a locked one.</summary>
public struct LevelIndex
{
	public int section;
	public int level;
}

/// <summary>A camera action of a trigger: its type ("share" or "closerto") and its values.</summary>
public class CameraActionInfo
{
	public string type;
	public Hashtable args;
}
