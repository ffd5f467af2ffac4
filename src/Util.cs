using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// Readers for XML attributes that fall back to a default when the attribute is missing or does
/// not parse, and the time text shown in menus.
/// </summary>
public static class Util
{
	public static string getXmlStringNode(XmlNode node, string def)
	{
		return node == null ? def : node.Value;
	}

	public static int getXmlIntNode(XmlNode node, int def)
	{
		int v;
		return node != null && int.TryParse(node.Value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def;
	}

	public static float getXmlFloatNode(XmlNode node, float def)
	{
		float v;
		return node != null && float.TryParse(node.Value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def;
	}

	/// <summary>"true" or "1" is true, "false" or "0" is false.</summary>
	public static bool getXmlBoolNode(XmlNode node, bool def)
	{
		if (node == null) return def;
		string s = node.Value.Trim().ToLowerInvariant();
		if (s == "true" || s == "1") return true;
		if (s == "false" || s == "0") return false;
		return def;
	}

	/// <summary>Comma-separated numbers: "x,y,z".</summary>
	public static Vector3 getXmlVector3Node(XmlNode node, Vector3 def)
	{
		float[] v = Numbers(node, 3);
		return v == null ? def : new Vector3(v[0], v[1], v[2]);
	}

	/// <summary>Comma-separated components from 0 to 1: "r,g,b" or "r,g,b,a".</summary>
	public static Color getXmlColorNode(XmlNode node, Color def)
	{
		float[] v = Numbers(node, 3);
		return v == null ? def : new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
	}

	static float[] Numbers(XmlNode node, int min)
	{
		if (node == null) return null;
		string[] parts = node.Value.Split(',');
		if (parts.Length < min) return null;
		float[] v = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			if (!float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])) return null;
		return v;
	}

	/// <summary>Whole minutes and seconds: 75.6 gives "01:15".</summary>
	public static string FormatSecondToText(float seconds)
	{
		int total = Mathf.FloorToInt(seconds);
		return string.Format("{0:00}:{1:00}", total / 60, total % 60);
	}
}
