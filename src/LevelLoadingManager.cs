/*
 * Runs scene transitions through a temporary "Fade" GameObject that carries a full-screen
 * GUITexture and its own LevelLoadingManager. Its coroutine fades the texture to opaque, then
 * switches to UserData.LoadingScene. It then additively loads the target scene(s), fades back to
 * clear and destroys the object. The FadeAndLoadLevel overloads choose the target by build index
 * or by name. The texture overloads fall back to a black colour fade. LoadInPlayLevel instead
 * loads the default play scene plus the current level background. Static isLoading is true for the
 * whole transition.
 */
using System.Collections;
using UnityEngine;

public class LevelLoadingManager : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances. Set true when a fade coroutine starts and false when it ends.
	/// </summary>
	public static bool isLoading = false;
	/// <summary>
	/// In _doFade, any value of 0 or more wins over nextLevelName.
	/// </summary>
	public int nextLevelIndex = -1;
	public string nextLevelName = string.Empty;

	/// <summary>
	/// Cached after the first Resources.Load, so later overlays reuse the same prefab.
	/// </summary>
	public static GameObject loadingObjPrefab = null;
	
	// Use this for initialization
	void Start()
	{
		DontDestroyOnLoad(this);
	}
	
	public static GameObject LoadLoadingObj()
	{
		if (loadingObjPrefab == null)
		{
			loadingObjPrefab = (GameObject)Resources.Load("Prefab/LoadingObj", typeof(GameObject));
		}
		return (GameObject)Instantiate(loadingObjPrefab);
	}
	
	// loads a level
	public void LoadLevel(int index)
	{
		Debug.Log ("Loading...");
		// StartCoroutine returns at the coroutine's first yield, and the load continues over later
		// frames.
		StartCoroutine (LoadLevelWithProgress(index));
		Debug.Log ("Loading complete");
	}
	
	public void OnGUI()
	{
	}
	
	// loading progress
	IEnumerator LoadLevelWithProgress(int levelToLoad) 
	{
		// Non-additive load, so it replaces the current scene. Progress is printed once per frame.
		AsyncOperation async = Application.LoadLevelAsync (levelToLoad);
		while(!async.isDone)
		{
			print("%" + async.progress);
			yield return 0;
		}
		yield return async;
	}

	void OnLevelWasLoaded()
	{
		// Runs on this persistent object after each scene load.
		System.GC.Collect();
	}

	public static void FadeAndLoadLevel(int level, Texture2D fadeTexture, float fadeLength, bool showLoading)
	{
		if (fadeTexture == null)
		{
			// A null texture delegates to the colour overload with black. That overload builds its
			// own texture and marks it for destruction.
			FadeAndLoadLevel(level, Color.black, fadeLength, showLoading);
			return;
		}

		GameObject go = new GameObject("Fade");
		LevelLoadingManager levelLoadingManager = go.AddComponent<LevelLoadingManager>();
		levelLoadingManager.nextLevelIndex = level;
		go.AddComponent("GUITexture");
		// GUITexture positions are in viewport units, so 0.5,0.5 centres it and the default scale
		// of 1 covers the screen.
		go.transform.position = new Vector3(0.5f, 0.5f, 1000f);
		go.guiTexture.texture = fadeTexture;
		go.layer = 22;
		// The fade loops advance by Time.deltaTime, which is zero while timeScale is 0.
		Time.timeScale = 1.0f;
		// false leaves the caller's texture alive after the fade.
		levelLoadingManager.DoFade(fadeLength, false, showLoading);
		System.GC.Collect();
	}

	public static void FadeAndLoadLevel(int level, Color color, float fadeLength, bool showLoading)
	{
		// A 1x1 texture of the colour, stretched by the GUITexture over the whole screen.
		Texture2D fadeTexture = new Texture2D(1, 1);
		fadeTexture.SetPixel(0, 0, color);
		fadeTexture.Apply();
		
		GameObject go = new GameObject("Fade");
		LevelLoadingManager levelLoadingManager = go.AddComponent<LevelLoadingManager>();
		levelLoadingManager.nextLevelIndex = level;
		go.AddComponent<GUITexture>();
		go.transform.position = new Vector3(0.5f, 0.5f, 1000f);
		go.guiTexture.texture = fadeTexture;
		go.layer = 22;
		// Keeps the generated texture alive through the loading-scene swap.
		DontDestroyOnLoad(fadeTexture);
		Time.timeScale = 1.0f;
		levelLoadingManager.DoFade(fadeLength, true, showLoading);
		System.GC.Collect();
	}

	public static void FadeAndLoadLevel(string level, Texture2D fadeTexture, float fadeLength, bool showLoading)
	{
		if (fadeTexture == null)
		{
			FadeAndLoadLevel(level, Color.black, fadeLength, showLoading);
			return;
		}

		GameObject go = new GameObject("Fade");
		LevelLoadingManager levelLoadingManager = go.AddComponent<LevelLoadingManager>();
		// The string overloads leave nextLevelIndex at -1, so _doFade loads by name.
		levelLoadingManager.nextLevelName = level;
		go.AddComponent("GUITexture");
		go.transform.position = new Vector3(0.5f, 0.5f, 1000f);
		go.guiTexture.texture = fadeTexture;
		go.layer = 22;
		Time.timeScale = 1.0f;
		levelLoadingManager.DoFade(fadeLength, false, showLoading);
		System.GC.Collect();
	}
	
	public static void FadeAndLoadLevel(string level, Color color, float fadeLength, bool showLoading)
	{
		Texture2D fadeTexture = new Texture2D(1, 1);
		fadeTexture.SetPixel(0, 0, color);
		fadeTexture.Apply();
		
		GameObject go = new GameObject("Fade");
		LevelLoadingManager levelLoadingManager = go.AddComponent<LevelLoadingManager>();
		levelLoadingManager.nextLevelName = level;
		go.AddComponent<GUITexture>();
		go.transform.position = new Vector3(0.5f, 0.5f, 1000f);
		go.guiTexture.texture = fadeTexture;
		go.layer = 22;
		DontDestroyOnLoad(fadeTexture);
		Time.timeScale = 1.0f;
		levelLoadingManager.DoFade(fadeLength, true, showLoading);
		System.GC.Collect();
	}

	public static void LoadInPlayLevel()
	{
		Texture2D fadeTexture = new Texture2D(1, 1);
		fadeTexture.SetPixel(0, 0, Color.black);
		fadeTexture.Apply();
		
		GameObject go = new GameObject("Fade");
		go.transform.position = new Vector3(0.0f, 0.0f, 10000.0f);
		go.AddComponent<LevelLoadingManager>();
		go.AddComponent<GUITexture>();
		go.transform.position = new Vector3(0.5f, 0.5f, 1000f);
		go.guiTexture.texture = fadeTexture;
		go.layer = 22;
		DontDestroyOnLoad(fadeTexture);
		Time.timeScale = 1.0f;
		// The fade length here is fixed at one second for both directions.
		go.GetComponent<LevelLoadingManager>().DoLoadInPlayLevel();
		System.GC.Collect();
	}

	public void DoLoadInPlayLevel()
	{
		StartCoroutine(_LoadInPlayLevel(1.0f));
	}

	private IEnumerator _LoadInPlayLevel(float fadeLength)
	{
		isLoading = true;
		// Make sure this object is not destroyed during level loading
		DontDestroyOnLoad(gameObject);
		
		// 黑屏
		Color temp = gameObject.guiTexture.color;
		// Alpha rises linearly from 0: with fadeLength 1 and 0.25 s elapsed, InverseLerp gives
		// 0.25.
		temp.a = 0.0f;
		gameObject.guiTexture.color = temp;
		float time = 0.0f;
		while (time < fadeLength)
		{
			time += Time.deltaTime;
			// Alpha goes from 0 to 1 over fadeLength.
			temp.a = Mathf.InverseLerp(0.0f, fadeLength, time);
			gameObject.guiTexture.color = temp;
			yield return new WaitForEndOfFrame();
		}

		// 加载Loading界面
		GameObject loadingObj = LoadLoadingObj();
		// 防止在进入Loading界面时销毁掉
		DontDestroyOnLoad(loadingObj);
		
		// Replaces every scene object except those marked DontDestroyOnLoad: this Fade object, its
		// texture and the loading overlay.
		Application.LoadLevel(UserData.LoadingScene);
		// wait one frame
		yield return new WaitForEndOfFrame();
		
		// 进入游戏场景
		AsyncOperation async = Application.LoadLevelAdditiveAsync(UserData.DefaultPlayScene);
		while (!async.isDone)
		{
			yield return 0;
		}
		yield return async;

		async = Application.LoadLevelAdditiveAsync(UserData.getCurLevelBG());
		while (!async.isDone)
		{
			yield return 0;
		}
		yield return async;

		// Frees assets left unreferenced by the scene swap before the screen is revealed.
		async = Resources.UnloadUnusedAssets();
		while (!async.isDone)
		{
			yield return 0;
		}
		yield return async;

		// 销毁Loading条
		DestroyObject(loadingObj);
		
		yield return 0;
		
		// 亮起场景
		time = 0.0f;
		while (time < fadeLength)
		{
			time += Time.deltaTime;
			// Reversed bounds run alpha from 1 down to 0: at 0.25 of 1.0 it gives 0.75, clamped to
			// 0 past fadeLength.
			temp.a = Mathf.InverseLerp(fadeLength, 0.0f, time);
			gameObject.guiTexture.color = temp;
			yield return new WaitForEndOfFrame();
		}
		temp.a = 0.0f;
		gameObject.guiTexture.color = temp;
		yield return new WaitForEndOfFrame();
		Destroy(gameObject);
		Destroy(gameObject.guiTexture.texture);
		isLoading = false;
	}
	
	private IEnumerator _doFade(float fadeLength, bool destroyTexture, bool showLoading)
	{
		isLoading = true;
		// Make sure this object is not destroyed during level loading
		DontDestroyOnLoad(gameObject);
		
		// Fade to black
		Color temp = gameObject.guiTexture.color;
		temp.a = 0.0f;
		gameObject.guiTexture.color = temp;
		float time = 0.0f;
		while (time < fadeLength)
		{
			time += Time.deltaTime;
			temp.a = Mathf.InverseLerp(0.0f, fadeLength, time);
			gameObject.guiTexture.color = temp;
			yield return new WaitForEndOfFrame();
		}
		// Pins full opacity even when fadeLength is 0 and the loop never runs.
		temp.a = 1.0f;
		gameObject.guiTexture.color = temp;
		yield return new WaitForEndOfFrame();

		GameObject loadingObj = null;
		// The overlay is created only on request. It survives the loading-scene swap and is
		// destroyed once the target has loaded.
		if(showLoading) {
			// 加载Loading界面
			loadingObj = LoadLoadingObj();
			// 防止在进入Loading界面后被销毁掉
			DontDestroyOnLoad(loadingObj);
		}
		// 加载loading界面
		Application.LoadLevel(UserData.LoadingScene);
		yield return new WaitForEndOfFrame();
		
		AsyncOperation async = null;
		// 进入next Level场景
		if(nextLevelIndex >= 0) {
			// Additive, so the loading scene's objects remain alongside the target scene.
			async = Application.LoadLevelAdditiveAsync(nextLevelIndex);
		}
		else {
			async = Application.LoadLevelAdditiveAsync(nextLevelName);
		}
		while (!async.isDone)
		{
			yield return 0;
		}
		yield return async;

		if(loadingObj) {
			DestroyObject(loadingObj);
		}
		
		yield return 0;
		
		// Fade from black
		time = 0.0f;
		while (time < fadeLength)
		{
			time += Time.deltaTime;
			// Fades from black back to clear by the same curve.
			temp.a = Mathf.InverseLerp(fadeLength, 0.0f, time);
			gameObject.guiTexture.color = temp;
			yield return new WaitForEndOfFrame();
		}
		// Ensures the screen ends fully clear, even when the loop ran zero times.
		temp.a = 0.0f;
		gameObject.guiTexture.color = temp;
		yield return new WaitForEndOfFrame();
		// Destroy is deferred to the end of the frame, so the guiTexture is still reachable on the
		// lines below.
		Destroy(gameObject);
		
		// Destroy the fade texture to free memory
		if (destroyTexture)
		{
			Destroy(gameObject.guiTexture.texture);
		}
		isLoading = false;
	}
	
	private void DoFade(float fadeLength, bool destroyTexture, bool showLoading)
	{
		// The coroutine runs on this component, so destroying the Fade object stops it.
		StartCoroutine(_doFade(fadeLength, destroyTexture, showLoading));
	}
}
