// The start: does what Unity does for scene 0. It builds the objects that scene holds (the Loader with its
// loading screen, and the persistent AppStore and PlayerSession), runs the frame loop for a few seconds and exits.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0]) : 5f;
		Host.Reset();
		Host.LevelLoaded += level => Debug.Log("Level " + level + " loaded");
		Scene0.Build();
		Host.Run(seconds);
		Debug.Log("Ran " + Time.frameCount + " frames; loaded level " + Application.loadedLevel);
	}
}

// The objects of scene 0, with the references a scene file would hold.
public static class Scene0
{
	public static Loader Build()
	{
		GameObject appStoreObj = Inactive("AppStore");
		AppStore appStore = appStoreObj.AddComponent<AppStore>();
		appStore.myProductHandler = appStoreObj.AddComponent<LaneSplitterPurchases>();
		appStoreObj.SetActive(true);

		GameObject session = new GameObject("PlayerSession");
		session.AddComponent<PlayerSession>();
		// The paid bikes that the server's daily trial may offer; kept across levels, as level 2 reads it.
		session.AddComponent<DailyTrial>().characters = new DailyTrial.CharacterTrial[] {
			Trial("Scooter", "Scooter"), Trial("Dirt Bike", "Dirtbike"), Trial("Cafe Racer", "CafeRacer"), Trial("Pocket Bike", "PocketBike") };

		GameObject loaderObj = Inactive("Loader");
		Loader loader = loaderObj.AddComponent<Loader>();
		loader.loadingScreenNames = new string[] { "LoadingScreen1", "LoadingScreen2" };
		loader.loadingScreensForCharacter = new LoadingScreensForCharacter[0];
		loader.loadingObj = new GameObject("Loading");
		loader.loadingObj.transform.parent = loaderObj.transform;
		loader.loadingScreenCamera = new GameObject("LoadingCamera").AddComponent<Camera>();
		loader.loadingScreenCamera.transform.parent = loaderObj.transform;
		loader.loadingScreenRenderer = new GameObject("LoadingScreen").AddComponent<MeshRenderer>();
		loader.loadingScreenRenderer.transform.parent = loader.loadingObj.transform;
		loader.progressPos = new GameObject("Progress").transform;
		loader.progressPos.parent = loader.loadingObj.transform;
		loaderObj.SetActive(true);
		return loader;
	}

	static DailyTrial.CharacterTrial Trial(string name, string prefab)
	{
		return new DailyTrial.CharacterTrial { name = name, prefab = prefab, material = new Material() };
	}

	static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}
}
