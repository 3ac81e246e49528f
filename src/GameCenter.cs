/*
 * Offers a static score, leaderboard and achievement interface. Its public methods report no
 * service and no signed-in player, return false, zero or empty strings, and ignore report and
 * display requests. The private callbacks use the Unity Social API: after a successful sign-in
 * they cache achievement progress and log how many friends were loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class GameCenter : MonoBehaviour
{
	const int MAX_ALLOWED_PLAYER_NAME_LENGTH = 14;
	
    struct localAchievement {
		public string id;
		public double percentCompleted;
		public localAchievement( string inId, double inPercent)
		{
			id = inId;
			percentCompleted = inPercent;
		}
	}
	/// <summary>
	/// LoadAchievementsCallback clears and refills this list with the id and percentage of each
	/// achievement.
	/// </summary>
	static List< localAchievement > savedAchievements = new List<localAchievement>();
	/// <summary>
	/// Read only by HasFriendsScoresError.
	/// </summary>
	static bool errorLoadingFriendsScores = false; 
	
	public static void Init()
	{
	}
	
	/// <summary>
	/// After a successful sign-in, achievements are loaded and then friends. Each result goes to
	/// its own callback.
	/// </summary>
	private static void OnAuthenticated(bool success)
	{
		if(success)
		{
			Social.LoadAchievements(LoadAchievementsCallback);
			Social.localUser.LoadFriends(LoadFriendsCallback);
		}
	}
	
	static void LoadAchievementsCallback(IAchievement[] achievements)
	{
		savedAchievements.Clear();
		for(int i = 0 ; i < achievements.Length ; ++i)
			savedAchievements.Add( new localAchievement(achievements[i].id, achievements[i].percentCompleted) );
	}
	
	static void LoadFriendsCallback(bool success)
	{
		if(!success)
			Debug.Log("Error loading friends");
		else
			Debug.Log("Loaded friends " + Social.localUser.friends.Length);
	}
	
	public static bool IsAvailable()
	{
		return false;
	}

	public static bool IsPlayerAuthenticated()
	{
		return false;
	}

	public static string GetPlayerName()
	{
	  return string.Empty;
	}
	
	static void ReportScoreCallback(bool result)
	{
	    if(!result)
			Debug.Log("Error reporting score to Game Center.");
	}
	
	public static void ReportScore(int score, string forCategory)
	{
	}
	
	public static bool IsAchievementCompleted(string achievementId)
	{
		return false;
	}
	
	public static void UpdatelocalAchievementProgress( string achievementId, float percentComplete)
	{
	}
	
	public static void ReportAchievement(string achievementId, float percentComplete)
	{
	}
	
	public static void ResetAchievements()
	{
	}
	
	static void ResetAchievementsCallback(bool result)
	{
	   if(!result)
			Debug.Log("Error reseting achievement on Game Center.");
	}
	
	public static void ShowAchievements()
	{
	}

	public static void ShowLeaderboardAllTime(string category)
	{
	}

	public static void ShowLeaderboardToday(string category)
	{
	}

	public static void ShowLeaderboardThisWeek(string category)
	{
	}

	public static void LoadFriendsScores(string category)
	{
	}
	
	public static bool AreFriendsScoresLoaded()
	{
		return false;
	}
	
	public static int GetNumFriendsScores()
	{
		return 0;
	}

	public static string GetFriendName (int scoreNumIndex)
	{
	  return string.Empty;
	}
	public static string GetFriendScore (int scoreNumIndex)
	{
	  return string.Empty;
	}
	
	public static bool HasFriendsScoresError()
	{
		return errorLoadingFriendsScores;
	}
	
	public static void DoneWithFriendsScores()
	{
	}
}
