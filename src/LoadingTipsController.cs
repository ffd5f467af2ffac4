using System;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// Shows one translated tip from Resources/LoadingTips.xml (items under tips/item).
/// </summary>
public class LoadingTipsController : MonoBehaviour
{
    public SpriteText tipsText;

    // Use this for initialization
    void Start()
    {
        XmlDocument xml = new XmlDocument();
        TextAsset ta = (TextAsset)Resources.Load("LoadingTips");
        xml.LoadXml(ta.text);

        XmlNodeList nodes = xml.SelectNodes("tips/item");
        
        if (nodes.Count > 0)
        {
            int index = 0;
            // The very first run always shows tip 0; later runs pick a random tip from the others.
            if (PlayerPrefs.GetInt("firstPlay") == 0)
            {
                PlayerPrefs.SetInt("firstPlay", 1);
                index = 0;
            }
            else
            {
                // The int overload of Random.Range excludes the maximum, so indexes run 1..Count-1;
                // with a single tip, Range gives 1 and the remainder brings it back to 0.
                index = UnityEngine.Random.Range(1, nodes.Count) % nodes.Count;
            }

            XmlNode curNode = nodes[index];
            string keyText = string.Empty;
            // An item with no text attribute is looked up with an empty key.
            if (curNode.Attributes["text"] != null)
            {
                keyText = curNode.Attributes["text"].Value;
            }
            string text = LanguageManager.GetString(keyText);
            if (tipsText)
            {
                tipsText.Text = text;
            }
        }
    }
}
