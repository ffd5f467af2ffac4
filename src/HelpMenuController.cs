using UnityEngine;

public class HelpMenuController : MonoBehaviour {
	public UIScrollList list;
	public GameObject itemPrefab;
	
	// Use this for initialization
	void Start () {
		// Fills the list with ten items labelled 10 to 100, each holding its number as data.
		for (int i = 0; i < 10; ++i)
		{
			UIListItem newItem = (UIListItem)list.CreateItem(itemPrefab, (i+1) * 10 + " Particles");
			newItem.Data = (i+1) * 10;
		}
		
		list.SetSelectedItem(0);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnSelectBack()
	{
		// The back button returns to the main scene.
		Application.LoadLevel(UserData.MainScene);
	}
}
