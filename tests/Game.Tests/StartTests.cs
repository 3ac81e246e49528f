/*
 * Checks the startup loader end to end: each test resets Host, builds scene 0 with Scene0.Build
 * and advances time with Host.Run before asserting on the loaded level, time scale, listener
 * volume and PlayerPrefs. All tests share static Host, Time and PlayerPrefs state, so parallel
 * runs are turned off.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	// Level 1 as the menu scene holds it: the cameras the loader turns off and on around a load.
	static void LayOutMenuCameras(int level)
	{
		// Only level 1 gets the cameras; any other level loads with none.
		if (level != 1) return;
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("CarCamera") { tag = "CarCamera" }.AddComponent<Camera>();
	}

	[Fact]
	public void StartLoadsTheMenuAndKeepsOnlyPersistentObjects()
	{
		Host.Reset();
		Loader loader = Scene0.Build();
		GameObject levelZeroThing = new GameObject("SplashLogo");
		// Half a second lets the loader move on to level 1, dropping level-0 objects that were not
		// kept.
		Host.Run(0.5f);

		Assert.Equal(1, Application.loadedLevel);
		Assert.True(loader != null);
		// Unity's overloaded == reports a destroyed object as null.
		Assert.True(levelZeroThing == null);
		Assert.NotNull(GameObject.Find("AppStore"));
	}

	[Fact]
	public void LoadingScreenCyclesThroughTheCharactersImagesAndRestoresTimeAndVolume()
	{
		Host.Reset();
		Host.LevelLoaded += LayOutMenuCameras;
		Loader loader = Scene0.Build();
		Host.Run(0.5f);
		loader.loadingScreensForCharacter = new LoadingScreensForCharacter[] {
			new LoadingScreensForCharacter { charName = "CafeRacer", loadingScreenNames = new string[] { "Cafe1", "Cafe2" } } };
		Host.Resource("Images/Cafe1", new TextAsset());
		Host.Resource("Images/Cafe2", new TextAsset());
		PlayerPrefs.SetString("CurActiveBikePrefab", "caferacer");
		PlayerPrefs.SetFloat("VolumePercent", 0.5f);

		Loader.LoadLevel(1, true);
		Host.Run(0.5f);
		// With two images the stored index cycles: 1 after this load, then 0 after the next one.
		Assert.Equal(1, PlayerPrefs.GetInt("LoadingScreenForChar_caferacer"));
		Assert.True(loader.loadingScreenRenderer.gameObject.activeInHierarchy);
		// While loading, time is stopped and sound muted; the saved VolumePercent of 0.5 returns
		// afterwards.
		Assert.True(Time.timeScale < 0.001f);
		Assert.Equal(0f, AudioListener.volume);

		Host.Run(3f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.False(loader.loadingObj.activeSelf);

		// A menu level without the cameras still loads behind the screen and gives time back.
		Host.LevelLoaded -= LayOutMenuCameras;
		Loader.LoadLevel(1, true);
		Assert.Equal(0, PlayerPrefs.GetInt("LoadingScreenForChar_caferacer"));
		Host.Run(3.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(loader.loadingObj.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AMissingLoadingImageLoadsWithoutTheScreen()
	{
		Host.Reset();
		Host.LevelLoaded += LayOutMenuCameras;
		Loader loader = Scene0.Build();
		Host.Run(0.5f);

		// No image list or resources exist here, so the loader warns and loads with the screen
		// hidden.
		Loader.LoadLevel(1, true);
		Assert.False(loader.loadingScreenRenderer.gameObject.activeSelf);
		Assert.Contains(Host.Logs, l => l.StartsWith("Warning: Could not find LoadingScreen"));
		Host.Run(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.Errors);
	}
}
