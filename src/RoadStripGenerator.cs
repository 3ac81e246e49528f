/*
 * Scrolls an endless road built from two strip objects and decides which prefab comes next from
 * sequences of entries and tunnels. Restart seeds Random from the day, builds a pool of two
 * instances per distinct prefab, links each entry to its pool slot and spawns the first two
 * strips. Update then moves both strips by the player's speed. Once the leading strip passes
 * switchPos, Update hides it and spawns a replacement behind the other through SpawnNextStrip.
 * RoadStrip instances pick weighted material sets and report tunnel entry and exit to GlobalState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class RoadStripMaterialDiffuse {
	public Texture2D texture;
	
	public bool doColorTint;
	
	public Color colorTint;
	
	public RoadStripMaterialDiffuse()
	{
		this.colorTint = Color.white;
	}
}

[Serializable]
public class RoadStripMaterial {
	public Material material;
	
	public RoadStripMaterialDiffuse[] diffuse;
	
	public RoadStripMaterial() {
	}
}

[Serializable]
public class RoadStripMaterialSet {
	public int probability;
	
	public RoadStripMaterial[] materials;
	
	public RoadStripMaterialSet()
	{
		this.probability = 100;
	}
}

/// <summary>
/// One road strip. It reports tunnel entry and exit from its z position and reskins its materials
/// from weighted sets.
/// </summary>
[Serializable]
public class RoadStrip : MonoBehaviour
{
	private Transform _transform;
	
	public GlobalState globalState;
	
	public bool isTunnel;
	private bool enteredTunnel;
	private bool exitedTunnel;
	/// <summary>
	/// Total of all set probabilities, summed in Awake. RandomizeMaterial draws below this value.
	/// </summary>
	private int probSum;

	public RoadStripMaterialSet[] materialSets;
	public GameObject[] nightObjects;

	public virtual void  Update()
	{
		if (globalState.IsFrozen())
		{
			return;
		}
		if (isTunnel)
		{
			// Entry fires once the strip's z reaches -80, and exit fires once it reaches 80 after
			// entry. The flags make each event fire once per activation, and OnDisable clears them
			// so pooled reuse starts fresh.
			if (!(enteredTunnel) && !(_transform.position.z < -80f))
			{
				enteredTunnel = true;
				globalState.diffProg.OnEnterTunnel();
				globalState.trafficDir.OnEnterTunnel();
				globalState.playerObject.OnEnterTunnel();
				return;
			}
			if (enteredTunnel && !(exitedTunnel) && !(_transform.position.z < 80f))
			{
				globalState.trafficDir.OnExitTunnel();
				globalState.playerObject.OnExitTunnel();
				exitedTunnel = true;
			}
		}
	}
	
	public virtual void Awake()
	{
		_transform = transform;
		RoadStripMaterialSet set;
		for (int set_i = 0; set_i < materialSets.Length; set_i++)
		{
			set = materialSets[set_i];
			probSum += set.probability;
		}
	}
	
	public virtual void  OnDisable()
	{
		if (isTunnel)
		{
			enteredTunnel = false;
			exitedTunnel = false;
		}
	}
	
	[ContextMenu("Re-RandomizeMaterials")]
	public virtual void  NewRandom()
	{
		RandomizeMaterial(Random.Range(0, 10000));
	}
	
	public virtual void  RandomizeMaterial(int seed)
	{
		if ((materialSets.Length == 0))
		{
			return;
		}
		// The global seed is saved and restored so this seeded draw does not change later random
		// values elsewhere. The same seed always gives the same look.
		int oldRandSeed = Random.seed;
		Random.seed = seed;
		RoadStripMaterialSet set = materialSets[0];
		// Weighted pick: with probabilities 50, 30 and 20 the sum is 100. A draw of 65 passes 50,
		// stops at 80 and takes the second set. If the loop never stops, for example when probSum
		// is 0, the first set is kept.
		int val = Random.Range(0, probSum);
		int acc = 0;
		RoadStripMaterialSet set2;
		for (int set_i = 0; set_i < materialSets.Length; set_i++)
		{
			set2 = materialSets[set_i];
			acc += set2.probability;
			if (val < acc)
			{
				set = set2;
				break;
			}
		}
		RoadStripMaterial mat;
		RoadStripMaterialDiffuse diff;
		RoadStripMaterial[] materials = set.materials;
		int i = 0, l = materials.Length;
		for (; i < l; ++i)
		{
			mat = materials[i];
			// Each material in the set gets one random diffuse texture. Untinted ones are reset to
			// white so an earlier tint does not linger. These Material objects are changed in
			// place, so every renderer sharing them changes too.
			diff = mat.diffuse[Random.Range(0, mat.diffuse.Length)];
			mat.material.mainTexture = diff.texture;
			if (diff.doColorTint)
			{
				mat.material.color = diff.colorTint;
			}
			else
			{
				mat.material.color = Color.white;
			}
		}
		Random.seed = oldRandSeed;
	}
	
	/// <summary>
	/// Shows the night-only objects when isNight is true and hides them otherwise.
	/// </summary>
	public virtual void UpdateNightObjects(bool isNight) {
		GameObject go;
		for (int go_i = 0; go_i < nightObjects.Length; go_i++)
		{
			go = nightObjects[go_i];
			go.SetActive(isNight);
		}
	}
}

/// <summary>
/// Two instances of one prefab, handed out in turn.
/// </summary>
[Serializable]
internal class RoadStripPoolEntry {
	public GameObject[] strips;
	
	public uint nextStripIndex;

	public virtual GameObject GetNextStrip() {
		// Alternates between index 0 and 1, so two consecutive strips of the same prefab use
		// different objects.
		GameObject result = strips[(nextStripIndex % 2)];
		nextStripIndex++;
		return result;
	}

	public RoadStripPoolEntry() { }
}

/// <summary>
/// One step of a road sequence: count strips of the single prefab chosen by randomPick, optionally
/// followed by a tunnel. Restart rewrites curCount, randomPick and seed.
/// </summary>
[Serializable]
public class RoadSequenceEntry {
	public bool useRandomSeed;
	
	internal int randomPick;
	
	public GameObject[] stripPrefabs;
	
	public int count;
	
	public bool endWithTunnel;
	
	internal int curCount;
	
	public int seed;

	internal RoadStripPoolEntry poolEntry;
	
	public RoadSequenceEntry()
	{
		this.useRandomSeed = true;
		this.count = 6;
		this.endWithTunnel = true;
	}
}

/// <summary>
/// An ordered list of entries. curIndex is the entry currently spawning and wraps to 0 past the
/// end.
/// </summary>
[Serializable]
public class RoadSequence {
	public int curIndex;
	
	public RoadSequenceEntry[] entries;

	public RoadSequence() { }
}

[Serializable]
public class RoadStripGenerator : MonoBehaviour
{
	public int dayOffset;
	public GlobalState globalState;

	public float startOffset;
	
	public float stripLength;
	
	public GameObject tunnelPrefab;
	
	public GameObject instantiatedTunnel;
	
	public GameObject instantiatedCurvedRoad;

	private Transform[] strip;

	public playerScript playerObject;
	
	public Camera mainCamera;
	
	public trafficDirector td;
	
	public float cameraTransitionDuration;
	
	private GameObject lastPrefab;
	
	private float cameraTransitionStartTime;
	
	/// <summary>
	/// The z at which the leading strip is recycled. Restart sets it to stripLength - 20.
	/// </summary>
	private float switchPos;
	
	private Vector3 toCameraPos;
	
	private Quaternion toCameraRot;
	
	private Vector3 fromCameraPos;
	
	private Quaternion fromCameraRot;
	
	private bool doCameraTransition;
	
	private int curSequence;
	
	/// <summary>
	/// One entry per distinct prefab across all sequences, rebuilt by Restart.
	/// </summary>
	private RoadStripPoolEntry[] pool;
	
	private bool setNextDifficulty;
	
	private bool setNextEntry;
	
	private int curGameMode;
	
	private int stripNumber;
	
	private StoryLevelSettings curStoryLevel;
	
	private float distStamp;
	
	private RoadStripSpawnState roadStripSpawnState;
	
	private bool setNextRoadstripEntry;

	public RoadSequence[] sequences;

	public RoadStripGenerator()
	{
		this.stripLength = 400f;
		this.cameraTransitionDuration = 3f;
	}
	
	public virtual void  SetNextDifficulty()
	{
		globalState.diffProg.NextLevel();
	}
	
	/// <summary>
	/// Advances the given sequence to its next entry, wrapping from the last entry to 0. In Story
	/// mode it also makes the next spawned strip the tunnel.
	/// </summary>
	public virtual void  NextInSequence(int sequenceIndex)
	{
		if ((curGameMode == (int)GameMode.Story))
		{
			setNextRoadstripEntry = true;
		}
		curSequence = sequenceIndex;
		RoadSequence seque = sequences[curSequence];
		seque.curIndex++;
		if ((seque.curIndex >= seque.entries.Length))
		{
			seque.curIndex = 0;
		}
	}
	
	/// <summary>
	/// Chooses and places the next strip. In the normal state it counts strips of the current
	/// entry. With count 6, the sixth call resets curCount and, if endWithTunnel is set, makes the
	/// next call return the tunnel, which then switches back. Only NextInSequence moves curIndex.
	/// </summary>
	public virtual Transform SpawnNextStrip(Vector3 pos)
	{
		GameObject stripObject = null;
		GameObject prefab = null;
		RoadSequence seq = sequences[curSequence];
		RoadSequenceEntry entry = seq.entries[seq.curIndex];
		if (setNextRoadstripEntry)
		{
			roadStripSpawnState = RoadStripSpawnState.Tunnel;
			setNextRoadstripEntry = false;
		}
		// Records the distance at which a pending difficulty step began. Update raises the level
		// once the player is 100 units past it.
		if (setNextDifficulty)
		{
			distStamp = playerObject.distanceTraveled;
			setNextDifficulty = false;
		}
		switch (roadStripSpawnState)
		{
			case RoadStripSpawnState.RoadSequenceIndex:
				entry.curCount++;
				if ((entry.curCount >= entry.count))
				{
					if ((entry.endWithTunnel))
					{
						roadStripSpawnState = RoadStripSpawnState.Tunnel;
					}
					entry.curCount = 0;
				}
				prefab = entry.stripPrefabs[entry.randomPick];
				stripObject = entry.poolEntry.GetNextStrip();
				break;
			case RoadStripSpawnState.Tunnel:
				stripObject = instantiatedTunnel;
				prefab = tunnelPrefab;
				roadStripSpawnState = RoadStripSpawnState.RoadSequenceIndex;
				break;
		}
		stripObject.SetActive(true);
		RoadStrip strip = (stripObject.GetComponent(typeof(RoadStrip)) as RoadStrip);
		strip.globalState = globalState;
		Transform stripTransform = strip.transform;
		stripTransform.position = pos;
		// Materials are reseeded only when the prefab changes, using the entry's daily seed, so a
		// run of the same prefab keeps one look.
		if (lastPrefab != prefab)
		{
			strip.RandomizeMaterial(entry.seed);
		}
		lastPrefab = prefab;
		// Time of day updates the road materials after any reskin, then the strip's night objects
		// are toggled.
		GlobalState.GetInstance().timeOfDay.UpdateRoadMaterials();
		strip.UpdateNightObjects(GlobalState.GetInstance().timeOfDay.IsNight());
		return stripTransform;
	}
	
	public virtual void  Update()
	{
		if (globalState.IsFrozen())
		{
			return;
		}
		// A pending difficulty step fires once the player is more than 100 units past distStamp.
		if (setNextDifficulty && !(playerObject.distanceTraveled <= distStamp + 100))
		{
			setNextDifficulty = false;
			globalState.diffProg.NextLevel();
		}
		
		// Recycling example: with stripLength 400 and startOffset 0, the strips start at z 200 and
		// -200. When the front strip reaches 380 it is hidden and the other strip, now at -20,
		// becomes the front. The new strip goes to 380 - 800 = -420, which is 400 behind it.
		if (!(strip[0].position.z < switchPos))
		{
			Vector3 outPos = strip[0].position;
			strip[0].gameObject.SetActive(false);
			strip[0] = strip[1];
			strip[1] = SpawnNextStrip(new Vector3(0f, 0f, outPos.z - stripLength * 2));
		}
		
		// Both strips move toward +z by playerSpeed times GlobalState.deltaTime.
		Vector3 pos0 = strip[0].position;
		pos0.z = strip[0].position.z + playerObject.playerSpeed * GlobalState.deltaTime;
		strip[0].position = pos0;
		Vector3 pos1 = strip[1].position;
		pos1.z = strip[1].position.z + playerObject.playerSpeed * GlobalState.deltaTime;
		strip[1].position = pos1;
		
	}
	
	/// <summary>
	/// Records the camera's current pose as the start and begins easing toward the given pose after
	/// delay seconds of level time.
	/// </summary>
	public virtual void  StartCameraTransition(
		Vector3 cameraPos,
		Quaternion cameraRot,
		float delay)
	{
		fromCameraPos = mainCamera.transform.position;
		fromCameraRot = mainCamera.transform.rotation;
		toCameraPos = cameraPos;
		toCameraRot = cameraRot;
		cameraTransitionStartTime = Time.timeSinceLevelLoad + delay;
		doCameraTransition = true;
	}
	
	public virtual void  AdvanceCameraTransition()
	{
		if (!(doCameraTransition))
		{
			return;
		}
		if (!(Time.timeSinceLevelLoad >= cameraTransitionStartTime))
		{
			return;
		}
		// t runs from 0 to 1 over cameraTransitionDuration. With 3 seconds, 1.5 seconds in gives t
		// 0.5, which SmoothStep keeps at 0.5 while easing both ends. From t 1 onward the camera is
		// set exactly to the target.
		float t = Mathf.Clamp((Time.timeSinceLevelLoad - cameraTransitionStartTime) / cameraTransitionDuration, 0f, 1f);
		if ((t >= 1f))
		{
			mainCamera.transform.position = toCameraPos;
			mainCamera.transform.rotation = toCameraRot;
			return;
		}
		float f = Mathf.SmoothStep(0f, 1f, t);
		mainCamera.transform.position = Vector3.Lerp(fromCameraPos, toCameraPos, f);
		mainCamera.transform.rotation = Quaternion.Slerp(fromCameraRot, toCameraRot, f);
	}
	
	/// <summary>
	/// Orders prefabs by name so the daily pick in Restart does not depend on HashSet order.
	/// </summary>
	public virtual int ComparePrefabs(
		GameObject x,
		GameObject y) {
		return x.name.CompareTo(y.name);
	}
	
	/// <summary>
	/// Rebuilds all road state for a new run. Story mode replaces sequences with the current
	/// level's single sequence, but only when the reference check passes and that sequence has
	/// entries. The seeding below makes prefab picks and material seeds repeat for the same day and
	/// dayOffset.
	/// </summary>
	public virtual void  Restart()
	{
		BikeSettings bSettings;
		int curLevel;
		if ((curGameMode == (int)GameMode.Story))
		{
			bSettings = BikeSettings.GetBikeSettings();
			curLevel = PlayerPrefs.GetInt("CurrentLevel", 0);
			curStoryLevel = bSettings.storyModeSettings.GetStoryLevel(curLevel);
			if ((BikeSettings.CheckCurrentStoryModeReferences(curLevel)))
			{
				if ((curStoryLevel.roadSequence.entries.Length > 0))
				{
					sequences = new RoadSequence[1];
					sequences[0] = curStoryLevel.roadSequence;
				}
				else
				{
					Debug.LogError("No levels have been specified for level " + curLevel + " on " + bSettings.bikeModel.name + "'s story mode");
				}
			}
			setNextRoadstripEntry = false;
		}
		roadStripSpawnState = RoadStripSpawnState.RoadSequenceIndex;
		int oldRandSeed = Random.seed;
		DateTime today = DateTime.Today;
		int offsetDay = today.DayOfYear + dayOffset;
		// Example: DayOfYear 10 and dayOffset 2 give offsetDay 12, so the seed is Year * 99 + 132.
		Random.seed = today.Year * 99 + offsetDay * 11;
		RoadSequence seque;
		RoadSequenceEntry entry;
		for (int i = 0; i < sequences.Length; i++)
		{
			seque = sequences[i];
			seque.curIndex = 0;
			for (int j = 0; j < seque.entries.Length; j++)
			{
				entry = seque.entries[j];
				entry.curCount = 0;
				// Entries with useRandomSeed keep their current randomPick. The others draw a
				// prefab index from the day-seeded generator.
				if ((!(entry.useRandomSeed)))
				{
					entry.randomPick = Random.Range(0, entry.stripPrefabs.Length);
				}
				entry.seed = Random.Range(int.MinValue, int.MaxValue);
			}
		}
		RoadSequence firstSequence = null;
		// Survival starts the first sequence at the first entry whose prefab matches a daily pick.
		// With 5 distinct prefabs and offsetDay 12, the name-sorted prefab at index 2 is chosen.
		// If no entry matches, curIndex stays 0.
		if ((curGameMode == (int)GameMode.Survival))
		{
			firstSequence = sequences[globalState.diffProg.FirstRoadstripSequence()];
			HashSet<GameObject> prefabLookup = new HashSet<GameObject>();
			List<GameObject> prefabList = new List<GameObject>();
			for (int j = 0; j < firstSequence.entries.Length; j++)
			{
				entry = firstSequence.entries[j];
				for (int k = 0; k < entry.stripPrefabs.Length; k++)
				{
					prefabLookup.Add(entry.stripPrefabs[k]);
				}
			}
			foreach (GameObject prefab in prefabLookup)
			{
				prefabList.Add(prefab);
			}
			prefabList.Sort(ComparePrefabs);
			GameObject pick = prefabList[offsetDay % prefabList.Count];
			for (int n = 0; (n < firstSequence.entries.Length); n++)
			{
				entry = firstSequence.entries[n];
				if (entry.stripPrefabs[entry.randomPick] == pick)
				{
					firstSequence.curIndex = n;
					break;
				}
			}
		}
		else
		{
			stripNumber = 0;
			firstSequence = sequences[globalState.diffProg.FirstRoadstripSequence()];
			firstSequence.curIndex = 0;
		}
		// Restoring the saved seed keeps the daily seeding from affecting other random use.
		Random.seed = oldRandSeed;
		curSequence = 0;
		lastPrefab = null;
		switchPos = stripLength - 20;
		strip = new Transform[2];

		// Distinct prefabs across every sequence. Each gets one pool entry, and entries that share
		// a prefab share its two instances.
		HashSet<GameObject> prefabSet = new HashSet<GameObject>();
		for (int i = 0; i < sequences.Length; i++)
		{
			seque = sequences[i];
			for (int j = 0; j < seque.entries.Length; j++)
			{
				GameObject[] stripPrefabs = seque.entries[j].stripPrefabs;
				for (int k = 0; k < stripPrefabs.Length; k++)
				{
					prefabSet.Add(stripPrefabs[k]);
				}
			}
		}
		List<GameObject> prefabs = new List<GameObject>();
		foreach (GameObject prefab in prefabSet)
		{
			prefabs.Add(prefab);
		}
		// Objects from a previous Restart are destroyed before the pool is rebuilt.
		if (pool != null && pool.Length > 0)
		{
			for (int i = 0; (i < pool.Length); i++)
			{
				for (int j = 0; (j < pool[i].strips.Length); j++)
				{
					Object.Destroy(pool[i].strips[j]);
				}
			}
		}
		if (instantiatedTunnel != null)
		{
			Object.Destroy(instantiatedTunnel);
		}
		pool = new RoadStripPoolEntry[prefabSet.Count];
		int poolIndex = 0;
		foreach (GameObject prefab in prefabs)
		{
			pool[poolIndex] = new RoadStripPoolEntry();
			pool[poolIndex].strips = new GameObject[2];
			for (int l = 0; (l < 2); l++)
			{
				pool[poolIndex].strips[l] = (Loader.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject);
				pool[poolIndex].strips[l].SetActive(false);
			}
			pool[poolIndex].nextStripIndex = 0;
			poolIndex++;
		}
		GameObject entryPrefab;
		for (int i = 0; i < sequences.Length; i++)
		{
			seque = sequences[i];
			for (int j = 0; j < seque.entries.Length; j++)
			{
				entry = seque.entries[j];
				entryPrefab = entry.stripPrefabs[entry.randomPick];
				// Links each entry to the pool slot of its picked prefab by matching against the
				// list the pool was built from, so the indices line up.
				for (poolIndex = 0; (poolIndex < prefabs.Count); poolIndex++)
				{
					if (prefabs[poolIndex] == entryPrefab)
					{
						entry.poolEntry = pool[poolIndex];
						break;
					}
				}
			}
		}
		instantiatedTunnel = (Loader.Instantiate(tunnelPrefab) as GameObject);
		instantiatedTunnel.SetActive(false);
		// All pooled strips start hidden, and SpawnNextStrip activates each one as it is placed.
		for (int i = 0; i < pool.Length; i++)
		{
			GameObject[] strips = pool[i].strips;
			for (int j = 0; j < strips.Length; j++)
			{
				strips[j].SetActive(false);
			}
		}
		// The first strip goes at stripLength / 2 + startOffset, and the second one stripLength
		// lower in z.
		strip[0] = SpawnNextStrip(new Vector3(0f, 0f, stripLength * 0.5f + startOffset));
		strip[1] = SpawnNextStrip(new Vector3(0f, 0f, (stripLength * 0.5f - stripLength + startOffset)));
	}
	
	public virtual void  Start()
	{
		// Game mode is read before Restart because Restart branches on it. Survival is the
		// default.
		curGameMode = PlayerPrefs.GetInt("GameMode", (int)GameMode.Survival);
		Restart();
	}
}
