/*
 * Tracks daily character trials: whether the trial in PlayerSession is running today and how many
 * plays are left. The component registers itself as a static instance in Start after loading its
 * play count, and the static accessors return empty, zero, false or null until then. The play
 * count is stored in PlayerPrefs together with the start day it belongs to, so a new trial resets
 * it. Day and minute values are computed from UTC shifted by a fixed eight hours.
 */
using UnityEngine;

public class DailyTrial : MonoBehaviour 
{
	/// <summary>
	/// Each entry is matched to the session trial by prefab name, ignoring case.
	/// </summary>
	[System.Serializable]
	public class CharacterTrial
	{
		public string name;
		public string prefab;
		public Material material;
	}

#region Public/Private Vars and Defines
	private static DailyTrial myInstance;
	/// <summary>
	/// Stored as "startDay.played"; missing data reads as "0.0".
	/// </summary>
	private static string TRIALS_PLAYED_KEY = "PTK";					//Key to trials played + start day combo
#endregion

	public CharacterTrial[] characters = new CharacterTrial[1];
	public int			trialsPlayed;
	public int			trialStartDay;

#region MonoBehaviour functions
	private void Start()
	{
		LoadFromPrefs();
		myInstance = this;
	}
#endregion 


#region Prefs
    private void LoadFromPrefs()
	{
		string curTrialsPlayed = PlayerPrefs.GetString(TRIALS_PLAYED_KEY, "0.0");

	    string[] trialData = curTrialsPlayed.Split(new char[] {'.'});
	    try
	    {
	        trialStartDay   = System.Convert.ToInt32(trialData[0]);
	        trialsPlayed    = System.Convert.ToInt32(trialData[1]);
	    }
	    catch
	    {
			Debug.Log("Error reading trials.");
	    }
	}

	private void SaveToPrefs()
	{
		string curTrialsPlayed = trialStartDay + "." + trialsPlayed;
	    PlayerPrefs.SetString(TRIALS_PLAYED_KEY, curTrialsPlayed);
	}
#endregion 

	/// <summary>
	/// Increment the number of trials played.  So the player
	/// doesn't get stuck making above one play.
	/// </summary>
    private void IncrementTrialsPlayed()
	{
        // With no session trial the count is reset to 0. A trial with a new start day begins the
        // count at 1. For the same trial the count goes up by one and is kept at least 1. Every
        // path saves.
        if(PlayerSession.trial == null)
        {
            trialsPlayed = 0;
        }
        else
        {
		    if (PlayerSession.trial.startDay != trialStartDay)
		    {
			    trialsPlayed = 1;
			    trialStartDay = PlayerSession.trial.startDay;
		    }
		    else
		    {
			    trialsPlayed++;
				trialsPlayed = Mathf.Max(trialsPlayed, 1);
		    }
        }
		SaveToPrefs();
	}

#region STATICS
	public static int GetCurrentDay()
	{
		// Get the current date/time in UTC.
		System.DateTime utcNow = System.DateTime.UtcNow;
		
		// Convert to Pacific time.  Can't use TimeZoneInfo since it
		// doesn't exist in .NET 2.0.
		System.TimeSpan pacificSpan = new System.TimeSpan(-8, 0, 0);
		// The offset is a fixed -8 hours with no daylight-saving change, and the result is a day
		// of the year from 1 to 366.
		System.DateTime pacificNow = utcNow.Add(pacificSpan);
		return pacificNow.DayOfYear;
	}

    //Minutes remaining today
	public static int GetMinutesLeftInDay()
	{
		// Get the current date/time in UTC.
		System.DateTime utcNow = System.DateTime.UtcNow;

		// Convert to Pacific time.  Can't use TimeZoneInfo since it
		// doesn't exist in .NET 2.0.
		System.TimeSpan pacificSpan = new System.TimeSpan(-8, 0, 0);
		System.DateTime pacificNow = utcNow.Add(pacificSpan);
		int minutesToday = pacificNow.Minute + (pacificNow.Hour * 60);

		// For example, 22:30 gives 1350 minutes elapsed and 90 left. The result ranges from 1 to
		// 1440.
		int minutesLeft = 24 * 60 - minutesToday;
		return minutesLeft;
	}

	private int GetCurrentCharacterIndex()
	{
		if (PlayerSession.trial != null &&
		    PlayerSession.trial.prefab != string.Empty)
		{
		    for(int i = 0; i < characters.Length; i ++)
		    {
                if (characters[i].prefab.Equals(PlayerSession.trial.prefab, System.StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
		}
	    // This is -1 when there is no trial, the prefab is empty or no configured character
	    // matches.
	    return -1;
	}

	public static string GetCurrentCharPrefab()
	{
		if (myInstance != null)
		{
            int curCharIndex = myInstance.GetCurrentCharacterIndex();
            if (curCharIndex >= 0)
            {
                return myInstance.characters[curCharIndex].prefab;
            }
        }
        return string.Empty;
    }

	public static string GetCurrentCharName()
	{
		if (myInstance != null)
		{
            int curCharIndex = myInstance.GetCurrentCharacterIndex();
            if (curCharIndex >= 0)
            {
                return myInstance.characters[curCharIndex].name;
            }
        }
        return string.Empty;
    }

	public static Material GetCurrentCharMaterial()
	{
		if (myInstance != null)
		{
            int curCharIndex = myInstance.GetCurrentCharacterIndex();
            if (curCharIndex >= 0)
            {
                return myInstance.characters[curCharIndex].material;
            }
        }
        return null;
    }

	public static int GetTrialsRemaining()
	{
		if (myInstance != null && PlayerSession.trial != null)
		{
			// Stored plays count only when they belong to the current trial's start day. For
			// example, maxPlays 3 with 1 play returns 2, and the result is never below 0.
			int played = myInstance.trialStartDay == PlayerSession.trial.startDay ? myInstance.trialsPlayed : 0;
			return Mathf.Max(PlayerSession.trial.maxPlays - played, 0);
		}
		return 0;
	}

	public static int GetTrialMinutesRemaining()
	{
		if (myInstance != null && PlayerSession.trial != null)
		{
			// For example, a 3-day trial that started on day 100 has 2 days left on day 101. That
			// is 1440 minutes plus the minutes left today.
			int daysLeft = PlayerSession.trial.days - (GetCurrentDay() - PlayerSession.trial.startDay);
			int minutesLeft = (daysLeft-1) * (24*60);
			minutesLeft += GetMinutesLeftInDay();
			return minutesLeft;
		}
		return 0;
	}

	public static bool IsTrialActive(string prefabName)
    {
        // Check prefab name.
        if (prefabName != string.Empty && 
            PlayerSession.trial != null &&  
            PlayerSession.trial.prefab.Equals(prefabName, System.StringComparison.OrdinalIgnoreCase))
        {
            return IsTrialTimePeriod();
        }
		return false;
	}

	public static bool IsTrialTimePeriod()
	{
		if (PlayerSession.trial == null)
		{
			return false;
		}

	    int  currentDay     = GetCurrentDay();
	    int  trialStart     = PlayerSession.trial.startDay;
	    int  trialEnd       = trialStart + PlayerSession.trial.days;

	    // Wrap.
	    if (trialEnd > 365 && currentDay < trialStart)
	    {
		    currentDay += 365;
	    }

		if (currentDay >= trialStart && currentDay < trialEnd)
		{
			return true;
		}
		return false;
	}

	public static bool IsTrialAllowed(string prefabName)
	{
		// A play is allowed only with a registered instance, a matching active trial and at least
		// one play left.
		if (myInstance == null)
		{
			return false;
		}

		// Check to see if it is an active daily trial.
		if (!IsTrialActive(prefabName))
		{
			return false;
		}

		// Check to see if the player has played too many times already.
		if (GetTrialsRemaining() == 0)
		{
			return false;
		}

		// It's a go.
		return true;
	}

	public static void OnTrialPlay()
	{
		if (myInstance != null)
		{
			// Records the play and saves it to prefs; does nothing before Start has registered the
			// instance.
			myInstance.IncrementTrialsPlayed();
		}
	}
#endregion 
}
