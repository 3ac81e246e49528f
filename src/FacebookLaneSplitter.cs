/*
 * The game's wrapper over the Facebook SDK: login and logout, the player's id and name, the
 * friend list for the friends' scores, page likes for the Facebook store items, and the wall post
 * whose success leaves the "FBDidPostToWall" pref for the Facebook achievement. Requests answer
 * through callbacks; the Is...ing calls report what is still in flight.
 */
using System.Collections.Generic;
using System.Text.Json;
using Facebook;
using UnityEngine;

public static class FacebookLaneSplitter
{
	private const string POSTED_TO_WALL_PREF = "FBDidPostToWall";
	private const string READ_SCOPE = "public_profile,user_friends,user_likes";
	private const string PUBLISH_SCOPE = ",publish_actions";

	private static bool connecting;
	private static bool requestingFriends;
	private static bool friendsLoaded;
	private static List<FacebookUserInfo> friends = new List<FacebookUserInfo>();
	private static string userName = "";
	private static string firstName = "";
	private static HashSet<string> likesRequested = new HashSet<string>();
	private static HashSet<string> likedPages = new HashSet<string>();

	public static void DoInit(bool connect)
	{
		FBClient.Init(() => { if (connect) Connect(false); });
	}

	public static bool IsConnected()
	{
		return FBClient.IsLoggedIn;
	}

	public static bool IsConnecting()
	{
		return connecting;
	}

	// The wall post and the store's Facebook items ask for the publish permission as well.
	public static void Connect(bool publish)
	{
		if (connecting || IsConnected())
			return;
		connecting = true;
		string scope = READ_SCOPE + (publish ? PUBLISH_SCOPE : "");
		if (FBClient.IsInitialized)
			FBClient.Login(scope, OnLogin);
		else
			FBClient.Init(() => FBClient.Login(scope, OnLogin));
	}

	private static void OnLogin(FBResult result)
	{
		connecting = false;
		if (!FBClient.IsLoggedIn)
		{
			Debug.Log("Facebook login failed: " + result.Error);
			return;
		}
		FBClient.API("/me?fields=id,name,first_name", r =>
		{
			JsonElement me;
			if (Parse(r, out me))
			{
				userName = Field(me, "name");
				firstName = Field(me, "first_name");
			}
		});
	}

	public static void Disconnect()
	{
		FBClient.Logout();
		friends = new List<FacebookUserInfo>();
		friendsLoaded = false;
		userName = firstName = "";
		likedPages.Clear();
	}

	public static string GetLocalUserId()
	{
		return FBClient.UserId;
	}

	public static string GetUserName(bool firstNameOnly)
	{
		return firstNameOnly && firstName != "" ? firstName : userName;
	}

	public static void RequestFriendData(bool forceRefresh)
	{
		if (!IsConnected() || requestingFriends || (friendsLoaded && !forceRefresh))
			return;
		requestingFriends = true;
		FBClient.API("/me/friends", r =>
		{
			requestingFriends = false;
			JsonElement list;
			if (!ParseList(r, out list))
				return;
			friends = new List<FacebookUserInfo>();
			foreach (JsonElement e in list.EnumerateArray())
				friends.Add(new FacebookUserInfo { fbId = Field(e, "id"), name = Field(e, "name") });
			friendsLoaded = true;
		});
	}

	public static bool IsRequestingFriendData()
	{
		return requestingFriends;
	}

	public static int GetNumFriends()
	{
		return IsConnected() ? friends.Count : 0;
	}

	public static FacebookUserInfo GetFriendData(int index)
	{
		return friends[index];
	}

	public static Dictionary<string, string> MakeFriendIDToNameDict()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		for (int i = 0; i < GetNumFriends(); i++)
			dict[friends[i].fbId] = friends[i].name;
		return dict;
	}

	public static void RequestLike(string pageId)
	{
		if (!IsConnected() || likesRequested.Contains(pageId))
			return;
		likesRequested.Add(pageId);
		FBClient.API("/me/likes/" + pageId, r =>
		{
			likesRequested.Remove(pageId);
			JsonElement list;
			if (ParseList(r, out list) && list.GetArrayLength() > 0)
				likedPages.Add(pageId);
		});
	}

	public static bool IsRequestingLike(string pageId)
	{
		return likesRequested.Contains(pageId);
	}

	public static bool LikeResult(string pageId)
	{
		return IsConnected() && likedPages.Contains(pageId);
	}

	public static void PostToWall(string link, string linkName, string caption, string picture)
	{
		if (!IsConnected())
		{
			Debug.Log("PostToWall: not connected to Facebook");
			return;
		}
		FBClient.Feed(link, linkName, caption, picture, r =>
		{
			if (r.Error == null)
				PlayerPrefs.SetInt(POSTED_TO_WALL_PREF, 1);
			else
				Debug.Log("PostToWall failed: " + r.Error);
		});
	}

	public static bool HasPostedToWall()
	{
		return PlayerPrefs.GetInt(POSTED_TO_WALL_PREF, 0) == 1;
	}

	// Unity cannot tell whether an app handles the fb:// address, and on Android an unhandled
	// address fails without a word. The web address always opens, and the Facebook app takes it
	// over where it is installed, so that is the one opened here.
	public static void OpenURL(string appUrl, string webUrl)
	{
		Application.OpenURL(webUrl);
	}

	private static bool Parse(FBResult result, out JsonElement root)
	{
		root = default(JsonElement);
		if (result.Error != null)
		{
			Debug.Log("Facebook request failed: " + result.Error);
			return false;
		}
		try
		{
			root = JsonSerializer.Deserialize<JsonElement>(result.Text ?? "");
			return root.ValueKind == JsonValueKind.Object;
		}
		catch (JsonException e)
		{
			Debug.Log("Facebook reply not understood: " + e.Message);
			return false;
		}
	}

	// A Graph list reply: {"data":[…]}.
	private static bool ParseList(FBResult result, out JsonElement list)
	{
		JsonElement root;
		list = default(JsonElement);
		return Parse(result, out root) && root.TryGetProperty("data", out list) && list.ValueKind == JsonValueKind.Array;
	}

	private static string Field(JsonElement e, string name)
	{
		JsonElement value;
		return e.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : "";
	}
}
