/*
 * Keeps one persistent loader that switches scenes and can cover the switch with a loading screen.
 * LoadLevel is the entry point: it picks a screen image via PickLoadScreen, destroys every object
 * outside the persistence list plus inactive clones made through the Instantiate wrappers, shows
 * the loader, then runs DoLevelLoad. When a screen is showing, DoLevelLoad disables the new
 * scene's cameras and input. Update then waits until the minimum time passes and calls
 * DisableLoadScreen. DisableLoadScreen restores that scene state and hides the loader again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Loader : MonoBehaviour
{
	/// <summary>
	/// Set in Start; static callers that find it null fall back to a plain scene load or skip
	/// tracking.
	/// </summary>
	public static Loader myInstance { get; private set; }
	
	/// <summary>
	/// Minimum seconds of real time the screen stays up, counted from the start time DoLevelLoad
	/// records.
	/// </summary>
	public float minLoadScreenTime = 3.0f;
	
	/// <summary>
	/// Static, so only the first level-2 load in a run resets the interstitial cooldown, across
	/// scene changes.
	/// </summary>
	private static bool firstPlay = true;

	/// <summary>
	/// Clones made through the Instantiate wrappers; LoadLevel destroys the inactive ones and
	/// starts a fresh set.
	/// </summary>
	private HashSet<GameObject> instantiatedObjects;

	/// <summary>
	/// True only when PickLoadScreen found an image; decides whether DoLevelLoad holds the scene
	/// and whether Show turns the renderer on.
	/// </summary>
	private bool showLoadingScreen;
	public string[] loadingScreenNames;
	public Renderer loadingScreenRenderer;
	public LoadingScreensForCharacter[] loadingScreensForCharacter;
	public Camera loadingScreenCamera;
	public GameObject loadingObj;

	public Transform progressPos;

	private bool showProgress = true;
	
	void Start()
	{
		// Overrides the true initializer, so the activity indicator is neither shown nor hidden
		// while this stays false.
		showProgress = false;
		
		DeviceUtils.Init();
		
		myInstance = this;
		
		instantiatedObjects = new HashSet<GameObject>();
		
		showLoadingScreen = false;
		
		// Keeps the loader, and the singleton it backs, alive through Application.LoadLevel.
		DontDestroyOnLoad(gameObject);
		
		GameCenter.Init();
		FacebookLaneSplitter.DoInit (false);
		// Started in scene 0, the loader moves straight to scene 1 without a loading screen.
		if (Application.loadedLevel == 0) {
			LoadLevel (1, false);
		}
		
		PlayerSession.CacheMonetizeEvent(MonetizeEventType.LoadingGame);
		PlayerSession.CacheMonetizeEvent(MonetizeEventType.LoadingMenu);
		PlayerSession.MonetizeEvent(MonetizeEventType.StartingUp);
	}
	
	void OnDestroy()
	{
		DeviceUtils.Shutdown();
	}
	
	void ShowActivity()
	{
		if(showProgress)
		{
			// Projects the progress anchor through the loading-screen camera to get the
			// indicator's screen position.
			Vector3 pos = loadingScreenCamera.WorldToScreenPoint( progressPos.position );
			
			DeviceUtils.ShowActivityIndicator(true, pos.x, pos.y);
		}
	}
	
	//When the scene changes we show the loading screen
	//The load screen is disabled when the level loading complete event is fired
	private float loadScreenStartTime;
	private float curLoadTime;
	private bool finishLoadTime;
	private IEnumerator DoLevelLoad(int levelNum)
	{	
		ShowActivity();
		
		// Gives the just-activated loading object one frame before the load starts.
		yield return 0;
		loadScreenStartTime = Time.realtimeSinceStartup;
		
		finishLoadTime = false;
		
		Application.LoadLevel(levelNum);
		
		curLoadTime = Time.realtimeSinceStartup - loadScreenStartTime;
		
		if (myInstance.showLoadingScreen && curLoadTime < minLoadScreenTime) {
			// Waits a frame so the newly loaded scene's tagged objects can be found below.
			yield return 0;
			
			// Set only on this path; DisableLoadScreen branches on it.
			curLoadedLevel = levelNum;
			
			// Hands the rest of the wait to Update, which calls DisableLoadScreen once
			// minLoadScreenTime of real time has passed.
			finishLoadTime = true;
			
			GameObject mainCameraObj = GameObject.FindWithTag("MainCamera");
			
			if(mainCameraObj != null)
			{
				mainCamera = mainCameraObj.GetComponent<Camera>();
				mainCamera.enabled = false;
			}
			
			
			GameObject backgroundCameraObj = GameObject.FindWithTag("BGClear");
			
			if(backgroundCameraObj != null)
			{
				backgroundCamera = backgroundCameraObj.GetComponent<Camera>();
				backgroundCamera.enabled = false;
			}
				
			if (levelNum == 1)
			{
				// Practically freezes and mutes the menu scene while covered; DisableLoadScreen
				// restores both.
				Time.timeScale = 0.00000001f;
				AudioListener.volume = 0.0f;

				GameObject carCameraObj = GameObject.FindWithTag ("CarCamera");
				if (carCameraObj != null) {
					carCamera = carCameraObj.GetComponent<Camera> ();
					carCamera.enabled = false;
				}
				if (mainCameraObj != null)
					mainCameraObj.SendMessage("HoldInput", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				// Other scenes are paused through the GameScene object and the GUI camera instead
				// of the time scale.
				globalState = GameObject.FindWithTag("GameScene");
				
				GameObject guiCameraObj = GameObject.FindWithTag("GuiCamera");

				if(guiCameraObj != null)
				{
					guiCamera = guiCameraObj.GetComponent<Camera>();
					guiCamera.enabled = false;
					
					guiCameraObj.SendMessage("HoldInput", SendMessageOptions.DontRequireReceiver);
				}
				
				if(globalState != null)
				{
					globalState.SendMessage("PauseGame",true, SendMessageOptions.DontRequireReceiver);
				}
			}

			// Only the loading-screen camera renders until DisableLoadScreen re-enables the scene
			// cameras.
			loadingScreenCamera.enabled = true;
		
		}
		else 
		{
			yield return 0; 
			// Clearing the flag first makes DisableLoadScreen skip camera restoring and do only
			// the shared cleanup.
			myInstance.showLoadingScreen = false;

			DisableLoadScreen();
		}
	}
	
	/// <summary>
	/// Undoes DoLevelLoad's hold; called by Update after the minimum time, or directly when nothing
	/// was held.
	/// </summary>
	public void DisableLoadScreen()
	{
		if (myInstance.showLoadingScreen) {
			if (curLoadedLevel == 1) {
				// Volume comes back from the saved VolumePercent preference, defaulting to full.
				AudioListener.volume = PlayerPrefs.GetFloat ("VolumePercent", 1.0f);
				Time.timeScale = 1.0f;
				if(carCamera != null)
				{
					carCamera.enabled = true;
				}
				if(backgroundCamera != null)
				{
					backgroundCamera.enabled = true;
				}
				if (mainCamera != null) {
					mainCamera.gameObject.SendMessage ("ResumeInput", SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{	
				if(globalState != null)
				{					
					globalState.SendMessage("ResumeGame", SendMessageOptions.DontRequireReceiver);
				}
				if(guiCamera != null)
				{
					guiCamera.enabled = true;
					guiCamera.gameObject.SendMessage("ResumeInput", SendMessageOptions.DontRequireReceiver);
				}
			}
			if (mainCamera != null) {
				mainCamera.enabled = true;
			}
		}

		// The car camera is looked up again because on the no-hold path it was never cached for
		// this scene.
		if (curLoadedLevel == 1 || curLoadedLevel == 0) {
			GameObject carCameraObj = GameObject.FindWithTag ("CarCamera");
			if (carCameraObj != null) {
				carCamera = carCameraObj.GetComponent<Camera> ();
			}

			if (carCamera != null) {
				carCamera.enabled = true;
			}
		}

		myInstance.loadingObj.SetActive(false);
		
		if(showProgress) DeviceUtils.HideActivityIndicator();
		
		// Deactivating the loader's own object also stops Update until the next LoadLevel calls
		// Show.
		Hide ();
	}

	public void Update(){
		// Real time is used since level 1 runs at near-zero timeScale while held; start 10.0 s
		// with minimum 3.0 s ends the screen at 13.0 s.
		if (finishLoadTime && Time.realtimeSinceStartup >= loadScreenStartTime + minLoadScreenTime) {
			finishLoadTime = false;
			DisableLoadScreen();
				}
	}

	public void PickLoadScreen()
	{
		// The active bike prefab name selects a per-character screen set; with nothing saved the
		// name is default.
		string currPrefab = PlayerPrefs.GetString ("CurActiveBikePrefab", "default");

		LoadingScreensForCharacter loadingScreensForChar = null;
		if(loadingScreenNames.Length > 0)
		{
			string loadScreenToLoad;

			if(loadingScreensForCharacter.Length > 0)
			{
				foreach(LoadingScreensForCharacter ls in loadingScreensForCharacter)
				{
					// Matching ignores case and the first matching entry wins.
					if(ls.charName.ToLower() == currPrefab.ToLower())
					{
						loadingScreensForChar = ls;
						break;
					}

				}
			}
				

			if (loadingScreensForChar != null) 
			{
				
				int lastShow = PlayerPrefs.GetInt("LoadingScreenForChar_" + currPrefab, 0);
				// Cycles through the character's screens in order: with 3 names and a stored 2,
				// picked is 0. The entry must list at least one name, or the modulo divides by
				// zero.
				int picked = (lastShow + 1) % loadingScreensForChar.loadingScreenNames.Length;
				PlayerPrefs.SetInt("LoadingScreenForChar_" + currPrefab, picked);
				loadScreenToLoad = loadingScreensForChar.loadingScreenNames[picked];
			} else {
				int lastShow = PlayerPrefs.GetInt("LoadingScreen", 0);
				
				// At most four rerolls avoid the last index, so a repeat is still possible; with
				// one name it is always index 0.
				int picked = Random.Range(0,loadingScreenNames.Length);
				
				//Never show the same one twice in a row
				for(int i = 0; i < 4; i++)
				{
					if(picked == lastShow)
					{
						picked = Random.Range(0,loadingScreenNames.Length);
					}
					else
					{
						break;
					}
				}
				
				PlayerPrefs.SetInt("LoadingScreen", picked);

				loadScreenToLoad = loadingScreenNames[picked];
			}
			
			//Attempt to load the image
			Texture2D tmpTexture = new Texture2D(4,4,TextureFormat.RGB24, false);
			// The image must be stored as raw bytes in a TextAsset under Resources/Images.
			TextAsset textAsset = Resources.Load(string.Format("Images/{0}", loadScreenToLoad)) as TextAsset;
		
			if(textAsset != null)
			{				
				tmpTexture.LoadImage(textAsset.bytes);
				tmpTexture.wrapMode = TextureWrapMode.Clamp;
				
				loadingScreenRenderer.material.mainTexture = tmpTexture;
				
				// Only a found image turns the screen on; both fallbacks below leave it off.
				myInstance.showLoadingScreen = true;
			}
			else
			{
				Debug.LogWarning("Could not find " + loadScreenToLoad + " in Resources/Images loading screen will not load ");
				myInstance.showLoadingScreen = false;
			}
		}
		else
		{
			Debug.LogWarning("No loading screens specified, loading screen will not load ");
			myInstance.showLoadingScreen = false;
		}
	}
	
	/// <summary>
	/// Activates the loader and its loading object; the image renderer shows only when a screen was
	/// picked.
	/// </summary>
	private static void Show()
	{
		myInstance.gameObject.SetActive(true);

		myInstance.loadingObj.SetActive(true);
		myInstance.loadingScreenRenderer.gameObject.SetActive(myInstance.showLoadingScreen);
		

	}

	private static void Hide()
	{
		myInstance.gameObject.SetActive(false);

	}
	
	/// <summary>
	/// Cached by DoLevelLoad while holding a scene, so DisableLoadScreen can restore them.
	/// </summary>
	private int curLoadedLevel = 0;
	private GameObject globalState = null;
	private Camera guiCamera = null;
	private Camera mainCamera = null;
	private Camera carCamera = null;
	
	private Camera backgroundCamera = null;
	
	//One of these objects will be persistent across levels, rest will be skipped.
	public static bool IsPersistentObject(Transform t)
	{
		// Matched by root name, so every child of these roots is kept too.
		if(t.root.gameObject.name == "SplashScreen")
		{
			return true;
		}
		else if(t.root.gameObject.name == "AppStore")
		{
			return true;
		}
		else if(t.root.gameObject.name == "PlayerSession")
		{
			return true;
		}
		else if(t.root.gameObject.name == "Kiip")
		{
			return true;
		}
		else if(t.root.gameObject.name == "IABAndroidManager" || t.root.gameObject.name == "StoreKitManger")
		{
			return true;
		}
		else if(t.root.gameObject.name == "EtceteraAndroidManager" || t.root.gameObject.name == "EtceteraManager")
		{
			return true;
		}
		else if(t.root.gameObject.name == "prime[31]")
		{
			return true;
		}
		else if(t.root.gameObject.name == "TapjoyUnity" || t.root.gameObject.name == "TapjoyPlugin")
		{
			return true;
		}
		else if(t.root.gameObject.name == "UnityFacebookSDKPlugin")
		{
			return true;
		}
		else if(myInstance != null)
		{
			if(t.gameObject == myInstance.gameObject || t.root == myInstance.transform)
			{
				return true;
			}
		}
		return false;
	}
	
	public static void LoadLevel(int levelNum, bool showLoadScreen)
	{
		PlayerSession.isPlayingGame = false;
		
		if(myInstance == null) //We cant show a load screen yet, just load
		{
			Application.LoadLevel(levelNum);
			return;
		}
		
		if(showLoadScreen)
		{
			if(levelNum == 1)
			{
				PlayerSession.MonetizeEvent(MonetizeEventType.LoadingMenu, 30f);
			}
			else if(levelNum == 2)
			{
				PlayerSession.MonetizeEvent(MonetizeEventType.LoadingGame);
				
				if(firstPlay)
				{
					PlayerSession.ResetInterstitialCooldown();
					firstPlay = false;
				}
			}
			
			//If we're not showing an interstitial, show the load screen
			if(!PlayerSession.showingInterstitial)
			{
				myInstance.PickLoadScreen();				
			}
			else
			{
				myInstance.showLoadingScreen = false;
			}
		}
		else
		{
			myInstance.showLoadingScreen = false;
		}

		// FindObjectsOfType below returns only active objects, so inactive tracked clones are
		// destroyed here instead.
		foreach(GameObject goInList in myInstance.instantiatedObjects)
		{
			// Destroyed objects compare equal to null, so already-removed clones are skipped.
			if(goInList == null)
			{
				continue;
			}
			else if (!goInList.activeInHierarchy) 
			{
				GameObject.Destroy(goInList);
			}		
		}
		
		myInstance.instantiatedObjects = new HashSet<GameObject>();

		// Destroys every active object outside the persistence list before the new scene loads.
		Transform[] transforms = FindObjectsOfType(typeof(Transform)) as Transform[];
		
		foreach(Transform t in transforms)
		{
			if(t == null || t.gameObject == null)
			{
				continue;
			}
			
			if(Loader.IsPersistentObject(t))
			{
				continue;
			}

			Destroy(t.gameObject);
		}
		
		Show();
		
		// Started after Show, since coroutines don't run on an inactive object.
		myInstance.StartCoroutine(myInstance.DoLevelLoad(levelNum));
	}
	
	/// <summary>
	/// Records the clone's GameObject; other Object types, or calls before Start, are not tracked.
	/// </summary>
	private static void AddToInstantiatedObjects(Object o)
	{		
		if(myInstance != null)
		{
			if(o is Component)
			{
				myInstance.instantiatedObjects.Add(((Component)o).gameObject);
			}
			else if(o is GameObject)
			{
				myInstance.instantiatedObjects.Add((GameObject)o);
			}
		}	
	}

	/// <summary>
	/// Used instead of GameObject.Instantiate so LoadLevel can clean up clones that are inactive at
	/// scene change.
	/// </summary>
	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
	{
		Object o =  GameObject.Instantiate( original, position, rotation);
		AddToInstantiatedObjects (o);
		return o;
	}
	
	public static Object Instantiate (Object original)
	{
		Object o =  GameObject.Instantiate( original);
		AddToInstantiatedObjects( o );
		return o;
	}
}
