/*
 * Tracks a streak of consecutive days on which the daily bonus was collected, in cycles of five.
 * The streak and the last collection day are saved to PlayerPrefs as "lastDay.count" together with
 * a hash XORed with a tag constant; if the hash does not match on load, both reset. Start loads
 * the data and then breaks the streak if a day was missed. The static queries turn the streak into
 * a coin amount, a first-aid flag or a display index.
 */
using UnityEngine;

public class DailyBonus : MonoBehaviour 
{
#region #### STATIC DAILY BONUS ####
	private const int bonusCoinsDay = 100;
	private const int bonusCoinsPerDayExtra = 50;

	private const int bonusCoinsFifthDay = 500;

	private const string DAILY_BONUS_KEY = "KBD";				//Key to daily bonus + the day counter
	private const string DAILY_BONUS_HASH = "KBDH";				//Lame saved data hash
	private const int DBH_MAGIC = 137214292;					//TAG data for lame hash
#endregion ///

	/// <summary>
	/// This value grows without bound; every reader takes it modulo 5.
	/// </summary>
	private static int daysPlayedInRow;
	/// <summary>
	/// A day of the year from DailyTrial.GetCurrentDay. It is -1 when the bonus has never been
	/// collected.
	/// </summary>
	private static int lastDayPlayed = -1;


#region MonoBehaviour Functions
	private void Start()
	{
		LoadFromPrefs();

		CheckDaysInRow();
	}
#endregion /// 


#region Public Interface

	public static void OnGetBonus()
	{
		int curDay = DailyTrial.GetCurrentDay();
		lastDayPlayed = curDay;
		// Each collection extends the streak and saves it at once.
		daysPlayedInRow ++;

		SaveToPrefs();
	}

	public static int GetBonusForCurrentDay()
	{
		CheckDaysInRow();
		int currentDay = GetDaysInARow();
		return GetBonusAmount(currentDay);
	}

	public static int GetBonusAmount(int dayNum)
	{
		int nextDay = dayNum % 5;
		bool fifthDay = (nextDay == 4);
		// Index 4 pays 500. Other indices pay 100 + 50 × index, so index 0 pays 100 and index 2
		// pays 200.
		return fifthDay ? bonusCoinsFifthDay : bonusCoinsDay + bonusCoinsPerDayExtra*nextDay;
	}

	public static bool IsCurrentBonusFirstAid()
    {
		CheckDaysInRow();
		int currentDay = GetDaysInARow();
        return IsBonusFirstAid(currentDay);
    }

	public static bool IsBonusFirstAid(int dayNum)
	{
		int nextDay = dayNum % 5;
		// Index 3 of each five-day cycle is the first-aid day.
		return (nextDay == 3);
	}

	public static int GetDaysInARow()
	{
		return daysPlayedInRow % 5;
	}

	public static int GetMinutesLeft()
	{
		return DailyTrial.GetMinutesLeftInDay();
	}

	public static bool IsActive()
	{
		int currentDay = DailyTrial.GetCurrentDay();
		if (currentDay == lastDayPlayed)
		{
			return false;
		}
		return true;
	}

	public static int GetCurrentDayIndex()
	{
		int dayIndex = GetDaysInARow();
		if (!IsActive())
		{
			// Once today's bonus is collected, the display index steps back one. For example, a
			// streak of 3 shows index 2.
			dayIndex = (daysPlayedInRow + 4) % 5;
		}
		return dayIndex;
	}
#endregion /// 


#region Private Functions
	private static void CheckDaysInRow()
	{
		int curDay = DailyTrial.GetCurrentDay();
		// The streak survives only when the bonus was already collected today, on the previous
		// day, or on day 365 or 366 when today is day 1. Any other gap resets it to 0.
		if (curDay == lastDayPlayed)
		{
			// bonus already collected today
		}
		else if (curDay == (lastDayPlayed+1))
		{
			// consecutive day
		}
		else if (curDay == 1 && (lastDayPlayed == 366 || lastDayPlayed == 365)) // leap year
		{
			// year boundary
		}
		else
		{
			daysPlayedInRow = 0;
		}
	}

#region Prefs
	private static void LoadFromPrefs()
	{
		string curDailyBonusData = PlayerPrefs.GetString(DAILY_BONUS_KEY, "0.0");
		int dailyBonusHash = PlayerPrefs.GetInt(DAILY_BONUS_HASH, 0);
		
		// Check hash.
		if ((StringHash.Of(curDailyBonusData) ^ DBH_MAGIC) == dailyBonusHash)
		{
			// No tampering found.  Try reading the trial data.
			string[] dailyBonusData = curDailyBonusData.Split(new char[] {'.'});
			try
			{
				lastDayPlayed = System.Convert.ToInt32(dailyBonusData[0]);
				daysPlayedInRow = System.Convert.ToInt32(dailyBonusData[1]);
			}
			catch
			{
				Debug.Log("Error reading bonus.");
			}
		}
		else	// default to nothing
		{
			Debug.Log("Error reading bonus 2.");
			lastDayPlayed = -1;
			daysPlayedInRow = 0;
		}
	}

	private static void SaveToPrefs()
	{
		string dailyBonusData = lastDayPlayed + "." + daysPlayedInRow;

		PlayerPrefs.SetString(DAILY_BONUS_KEY, dailyBonusData);
		PlayerPrefs.SetInt(DAILY_BONUS_HASH, StringHash.Of(dailyBonusData) ^ DBH_MAGIC);
	}
#endregion /// 
#endregion /// 
}
