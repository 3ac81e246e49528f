/*
 * Central per-scene controller that other scripts reach through the static instance set in Awake.
 * It keeps a game clock (time, deltaTime) that stops whenever IsFrozen reports a timed freeze or a
 * pause, so every script reading GlobalState.deltaTime halts together. PauseGame and PausePurchase
 * set isPaused, lower Time.timeScale, pause audio and swap UI, and ResumeGame undoes either. It
 * also routes the Escape key and offers a random roll that limits long streaks.
 */
using System;
using UnityEngine;

[Serializable]
public class GlobalState : MonoBehaviour
{
public mouseDown guiInteraction;
public Camera cameraObject;
public float freezeEndTime;
public trafficDirector trafficDir;
public difficultyProgression diffProg;
public playerScript playerObject;
public AchievementUI achievementUI;
public RoadStripGenerator roadDir;
public int[] playerLanesOccupied;
public TimeOfDay timeOfDay;
public BonusText bonusText;
public GameObject exclamationMark;
public SubmittingScoreText scoreSubmitText;
public Menu menuButton;
public Menu askQuitButton;
public PauseButton pauseButton;
public GameObject pauseMenu;
public GameObject pausePurchaseMenu;
public GameObject pausePurchaseContactingMenu;
public AudioSource normalBonusAudio;
public AudioSource pitchedBonusAudio;
[HideInInspector()]
public bool isPaused;
[HideInInspector()]
public string pendingItemToConsume;
[NonSerialized()]
public static GlobalState myInstance;
[NonSerialized()]
public static float time;
[NonSerialized()]
public static float deltaTime;
public RandomHistory[] randomHistory;
public GlobalState()
{
	playerLanesOccupied = new int[3];
	freezeEndTime = -1;
}
/// <summary>
/// Rolls success with a probability given in percent, then breaks long runs. When the roll repeats
/// the previous result and probability is between 10 and 90, it flips once winStreak reaches
/// probability/10 or loseStreak reaches 10 minus that. For 75 the limits are 7.5 and 2.5, so a
/// would-be tenth win in a row (winStreak 8) or fifth loss in a row (loseStreak 3) is inverted.
/// </summary>
public virtual bool LessRandomRoll(RandomCategory randomCategory, int probability)
{
	RandomHistory hist = randomHistory[(int)randomCategory];
	bool rolled = (UnityEngine.Random.Range(0, 100) < probability);
	if (rolled == hist.prevValue
		&& probability >= 10
		&& probability <= 90)
	{
		float grandfatherProb = ((float)probability) / 10.0f;
		float inverseGrandfatherProb = 10 - grandfatherProb;
		if (hist.winStreak >= grandfatherProb
			|| hist.loseStreak >= inverseGrandfatherProb)
		{
			rolled = !(rolled);
		}
	}
	if (rolled)
	{
		hist.numWins++;
	}
	else
	{
		hist.numLosses++;
	}
	// Streak counters count repeats after a run's first value, so they drop to 0 on a change and
	// the new value becomes prevValue. A flipped roll always takes this second path.
	if (rolled == hist.prevValue)
	{
		hist.streak++;
		if (rolled)
		{
			hist.winStreak++;
			if (hist.winStreak > hist.maxWinStreak)
			{
				hist.maxWinStreak = hist.winStreak;
			}
		}
		else
		{
			hist.loseStreak++;
			if (hist.loseStreak > hist.maxLoseStreak)
			{
				hist.maxLoseStreak = hist.loseStreak;
			}
		}
	}
	else
	{
		hist.streak = 0;
		hist.winStreak = hist.loseStreak = 0;
		hist.prevValue = rolled;
	}
	return rolled;
}
/// <summary>
/// Diagnostic that makes a million 75 percent rolls and prints streak and win-ratio figures from
/// randomHistory[0]. It then prints the longest streak of a million plain 50 percent rolls for
/// comparison.
/// </summary>
public virtual void  TestRandomGen()
{
    int streak = 0;
    int maxStreak = 0;
    bool prev = false;
	bool value = default(bool);
    for (int i = 0; i < 1000000; i++)
    {
        value = LessRandomRoll(RandomCategory.Gifts, 75);
        if (value == prev)
        {
            streak++;
        }
        else
        {
            if (streak > maxStreak)
            {
                maxStreak = streak;
            }
            streak = 0;
        }
        prev = value;
    }
    print("Max LessRandomRoll win/loss streak: " + randomHistory[0].maxWinStreak + " / " + randomHistory[0].maxLoseStreak);
    print("Average = " + (((float)randomHistory[0].numWins) / (randomHistory[0].numLosses + randomHistory[0].numWins)));

    streak = 0;
    maxStreak = 0;
    prev = false;
    for (int i = 0; i < 1000000; i++)
    {
        value = (UnityEngine.Random.Range(0, 100) < 50);
        if (value == prev)
        {
            streak++;
        }
        else
        {
            if (streak > maxStreak)
            {
                maxStreak = streak;
            }
            streak = 0;
        }
        prev = value;
    }
    print("Max Random.Range streak: " + maxStreak);
}
public virtual void  Start()
{
	Restart();
	if (!(pauseButton) || !(menuButton) || !(askQuitButton))
	{
		Debug.LogError("Some android references need to be set up in GlobalState");
	}
}
/// <summary>
/// WaitForSeconds runs on scaled time, so this 20 second wait stretches while the game is paused.
/// The banner is hidden only if the player is still alive by then.
/// </summary>
public virtual System.Collections.IEnumerator DelayedHideAd()
{
	yield return new WaitForSeconds(20.0f);
	if (playerObject.isAlive)
	{
		PlayerSession.HideBanner();
	}
}
public virtual void  Restart()
{
	playerLanesOccupied = new int[3];
	guiInteraction.enableTouchRegionHack = true;
	StartCoroutine(DelayedHideAd());
	pauseMenu.SetActive(false);
	pauseButton.gameObject.SetActive(true);
}
/// <summary>
/// Sets the static instance and resets the clock and eight random histories. It then destroys every
/// scene object that is not this one, not in a hierarchy rooted at this transform, and not reported
/// persistent by Loader.
/// </summary>
public virtual void  Awake()
{
	myInstance = this;
	time = 0.0f;
	randomHistory = new RandomHistory[8];
	for (int i = 0; i < randomHistory.Length; i++)
	{
		randomHistory[ i ] = new RandomHistory();
	}
	var transforms = FindObjectsOfType(typeof( Transform )) as Transform[];
	foreach (var t in transforms)
	{
		if (t == transform)
		{
			continue;
		}
		if (t.root == transform)
		{
			continue;
		}
		if (Loader.IsPersistentObject(t))
		{
			continue;
		}
		Destroy(t.gameObject);
	}
}
public static GlobalState GetInstance()
{
	return myInstance;
}
public virtual void  PauseAllAudio()
{
	gameObject.BroadcastMessage("PauseAudio", null, SendMessageOptions.DontRequireReceiver);
}
public virtual void  ResumeAllAudio()
{
	gameObject.BroadcastMessage("ResumeAudio", null, SendMessageOptions.DontRequireReceiver);
}
public virtual void  PausePurchase(bool contactingAppStore)
{
	if (isPaused)
	{
		return;
	}
	isPaused = true;
	PauseAllAudio();
	Time.timeScale = 0;
	guiInteraction.enableTouchRegionHack = false;
	pauseButton.gameObject.SetActive(false);
	ShowPausePurchaseUI(contactingAppStore);
}
public virtual void  ShowPausePurchaseUI(bool contactingAppStore)
{
	if (contactingAppStore)
	{
		pausePurchaseContactingMenu.SetActive(true);
		pausePurchaseMenu.SetActive(false);
	}
	else
	{
		pausePurchaseContactingMenu.SetActive(false);
		pausePurchaseMenu.SetActive(true);
	}
}
/// <summary>
/// Ignored if already paused. A loading pause only halts time and audio and leaves the UI alone;
/// otherwise the banner and pause menu appear and the pause button hides.
/// </summary>
public virtual void  PauseGame(bool loadingPause)
{
	if (isPaused)
	{
		return;
	}
	isPaused = true;
	PauseAllAudio();
	Time.timeScale = 0.00000001f;
	if (!(loadingPause))
	{
		guiInteraction.enableTouchRegionHack = false;
		PlayerSession.ShowBanner();
		pauseButton.gameObject.SetActive(false);
		pauseMenu.SetActive(true);
	}
}
/// <summary>
/// Ends either kind of pause, restoring time scale 1, the saved volume (default 1) and the UI. An
/// item queued in pendingItemToConsume is consumed now and the field is cleared.
/// </summary>
public virtual void  ResumeGame()
{
	isPaused = false;
	Time.timeScale = 1;
	ResumeAllAudio();
	AudioListener.volume = PlayerPrefs.GetFloat("VolumePercent", 1);
	guiInteraction.enableTouchRegionHack = true;
	PlayerSession.HideBanner();
	pauseButton.gameObject.SetActive(true);
	pauseMenu.SetActive(false);
	if (pendingItemToConsume != string.Empty)
	{
		playerObject.ConsumeItem(pendingItemToConsume);
		pendingItemToConsume = string.Empty;
	}
}
/// <summary>
/// Going to the background during play shows the full pause menu. Returning does nothing, so the
/// game stays paused until ResumeGame.
/// </summary>
public virtual void  OnApplicationPause(bool pause)
{
	if (pause && isPaused)
	{
		return;
	}
	if (pause && playerObject.isPlaying)
	{
		PauseGame(false);
	}
}
/// <summary>
/// The freeze is measured from level load: FreezeGame(2) called at 10 seconds keeps IsFrozen true
/// until 12.
/// </summary>
public virtual void  FreezeGame(float time)
{
	freezeEndTime = Time.timeSinceLevelLoad + time;
}
public virtual bool  IsFrozen()
{
	bool frozen = Time.timeSinceLevelLoad < freezeEndTime;
	if (!(frozen))
	{
		frozen = isPaused;
	}
	return frozen;
}
/// <summary>
/// While frozen, time stays put and deltaTime is 0, while Unity's own clock keeps running.
/// </summary>
public virtual void  Update()
{
	if (IsFrozen())
	{
		deltaTime = 0;
	}
	else
	{
		time += Time.deltaTime;
		deltaTime = Time.deltaTime;
	}
	// Back key priority: confirm a shown quit prompt, else pause live unpaused play, else press
	// the current back button, else press a visible menu button.
	if (Input.GetKeyDown(KeyCode.Escape))
	{
		if ((askQuitButton.gameObject.activeInHierarchy))
		{
			StartCoroutine(askQuitButton.OnFingerUp());
		}
		else if ((playerObject.isAlive) && 
			(!(isPaused)))
		{
			PauseGame(false);
		}
		else if (Button.currentBackButton)
		{
			Button.currentBackButton.SendMessage("OnFingerUp");
		}
		else if ((menuButton.renderer.isVisible))
		{
			StartCoroutine(menuButton.OnFingerUp());
		}
	}
}
}
