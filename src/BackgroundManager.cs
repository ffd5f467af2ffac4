/*
 * Reads the current level's background XML and turns each named image segment of one texture atlas
 * into a UV scale and offset. It then spawns textured planes as children of this object: one
 * optional full backdrop, and one plane for each tile of each layer. Later layers get smaller
 * depths, so they draw in front, and every tile plane stores its layer's speed. The camera on this
 * object renders only the background layer. UpdatePlaneTransform scrolls each child vertically by
 * an offset times its own speed.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
	public float m_distance = 10.0f;
	public float m_scale = 10.0f;
	public float m_offsetX = 0.0f;
	public float m_offsetY = 0.0f;
	public Transform plane;
	/// <summary>
	/// Maps segment name to ImageData; Hashtable.Add throws on a repeated key, so segment names in
	/// the XML must be unique.
	/// </summary>
	private Hashtable m_images = new Hashtable();

	/// <summary>
	/// Start limits the camera to this layer, giving a mask of 1 &lt;&lt; 5 = 32.
	/// </summary>
	private static int m_BGlayer = 5;
	
	private struct ImageData
	{
		public float scaleX;
		public float scaleY;
		public float offsetX;
		public float offsetY;
		
	 	public ImageData(float sx, float sy, float ox, float oy)
		{
			scaleX = sx;
			scaleY = sy;
			offsetX = ox;
			offsetY = oy;
		}
	}
	
	void Awake()
	{
		XmlDocument xmlDoc = new XmlDocument();
		TextAsset textAsset = (TextAsset)Resources.Load(UserData.getCurLevelBG());
		xmlDoc.LoadXml(textAsset.text);
		Texture texBG = (Texture)Resources.Load("Texture/" + (Util.getXmlStringNode(xmlDoc.SelectSingleNode("BG/imageSegments").
			Attributes["textureName"], string.Empty)));
		float width = Util.getXmlFloatNode(xmlDoc.SelectSingleNode("BG/imageSegments").
			Attributes["w"], 1.0f);
		float height = Util.getXmlFloatNode(xmlDoc.SelectSingleNode("BG/imageSegments").
			Attributes["h"], 1.0f);
		XmlNodeList nodelst = xmlDoc.SelectNodes("BG/imageSegments/image");

		for (int i=0; i < nodelst.Count; ++i)
		{
			string name = Util.getXmlStringNode(nodelst[i].Attributes["name"], string.Empty);
			float sx = Util.getXmlFloatNode(nodelst[i].Attributes["sx"], 0);
			float sy = Util.getXmlFloatNode(nodelst[i].Attributes["sy"], 0);
			float ox = Util.getXmlFloatNode(nodelst[i].Attributes["ox"], 0);
			float oy = Util.getXmlFloatNode(nodelst[i].Attributes["oy"], 0);

			// Converts a pixel rectangle to UV space with a bottom-left origin: with width and
			// height 1024 and sx 256, sy 256, ox 0, oy 0, the scale is (0.25, 0.25) and the offset
			// is (0, 1 - 256/1024 = 0.75).
			m_images.Add(name, new ImageData(sx / width, sy / height, ox / width, 1 - (oy + sy) / height));
		}

		Texture bgTex = (Texture)Resources.Load("Texture/" + Util.getXmlStringNode(xmlDoc.SelectSingleNode("BG/background").Attributes["backTexture"],
			string.Empty));
		if(bgTex != null)
		{
			// The backdrop sits 0.01 behind the first layer, so every layer draws over it.
			Transform tr = (Transform)GameObject.Instantiate (plane, new Vector3 (m_offsetX, m_offsetY, m_distance + 0.01f), Quaternion.identity);
			tr.gameObject.layer = m_BGlayer;
			tr.parent = transform;
			tr.localScale = new Vector3 (m_scale, 1, m_scale);
			tr.Rotate (new Vector3 (90, 180, 0));
			tr.gameObject.renderer.material.SetTexture ("_MainTex", bgTex);
		}
		
		nodelst = xmlDoc.SelectNodes("BG/background/layer");
		float depth = m_distance;
		for (int i=0; i < nodelst.Count; ++i)
		{
			float speed = Util.getXmlFloatNode(nodelst[i].Attributes["speed"], 0);
			XmlNodeList planelst = nodelst[i].ChildNodes;
			for (int j=0; j < planelst.Count; ++j)
			{
				int x = Util.getXmlIntNode (planelst[j].Attributes["x"], 0);
				int y = Util.getXmlIntNode(planelst[j].Attributes["y"], 0);
				float wScale = Util.getXmlFloatNode (planelst[j].Attributes ["w"], 0f);
				string imageName = Util.getXmlStringNode (planelst [j].Attributes ["name"], string.Empty);
				ImageData data = (ImageData)m_images[imageName];
				Transform plane =(Transform)GameObject.Instantiate (this.plane, new Vector3 (x + m_offsetX, y + m_offsetY, depth), Quaternion.identity);
				plane.gameObject.layer = m_BGlayer;
				plane.GetComponent<PlaneData>().speed = speed;
				plane.parent = transform;
				// Plane size follows the segment's share of the atlas, times m_scale and the
				// tile's w factor, so the segment keeps its proportions on screen.
				plane.localScale = new Vector3 (m_scale * data.scaleX * wScale, 1, m_scale * data.scaleY * wScale);
				plane.Rotate (new Vector3 (90, 180, 0));
				plane.gameObject.renderer.material.SetTexture ("_MainTex", texBG);
				plane.gameObject.renderer.material.SetTextureScale("_MainTex", new Vector2 (data.scaleX, data.scaleY));
				plane.gameObject.renderer.material.SetTextureOffset("_MainTex", new Vector2 (data.offsetX, data.offsetY));
			}
			// Each following layer moves 0.01 toward the camera and draws in front of earlier
			// ones.
			depth -= 0.01f;
		}
	}

	// Use this for initialization
	void Start ()
	{
		this.gameObject.GetComponent<Camera>().cullingMask = 1 << m_BGlayer;
	}

	public void UpdatePlaneTransform(float offset)
	{
		// Moves every direct child, backdrop included, down by offset times its PlaneData speed,
		// so layers with a larger speed scroll farther per call.
		foreach (Transform trans in transform)
		{
			trans.localPosition -= new Vector3(0, offset * trans.GetComponent<PlaneData>().speed, 0);
		}
	}
}
