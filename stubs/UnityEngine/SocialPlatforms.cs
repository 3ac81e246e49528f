// Stand-in for Unity's Social API (Game Center / Google Play Games): the local user is never authenticated, so loads answer empty or failed.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
	}

	public interface IUserProfile
	{
	}

	public interface ILocalUser : IUserProfile
	{
		IUserProfile[] friends { get; }
		void LoadFriends(Action<bool> callback);
	}

	sealed class LocalUser : ILocalUser
	{
		public bool authenticated { get { return false; } }
		public IUserProfile[] friends { get; } = new IUserProfile[0];
		public void LoadFriends(Action<bool> callback) { callback?.Invoke(authenticated); }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		public static ILocalUser localUser { get; } = new LocalUser();

		public static void LoadAchievements(Action<IAchievement[]> callback) { callback?.Invoke(new IAchievement[0]); }
	}
}
