/*
 * Adds this object's diary entry when a bonus here sends OnPlayerGetMe.
 */
using UnityEngine;

public class DiaryController : MonoBehaviour
{
	public int DirayID;
	
	void OnPlayerGetMe()
	{
		UserData.AddDiary (DirayID); 
	}
}
