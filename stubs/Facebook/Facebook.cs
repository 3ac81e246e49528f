// Stand-in for the Facebook SDK for Unity: it initialises, but no account is ever logged in, so login, wall posts and Graph calls fail.
using System;
using FB;
using UnityEngine;

namespace Facebook
{
	public class FBResult
	{
		public string Text { get; private set; }
		public string Error { get; private set; }
		public FBResult(string text, string error) { Text = text; Error = error; }
	}

	public interface IFacebook
	{
		bool IsLoggedIn { get; }
		string UserId { get; }
		void Init(Action onInitComplete);
		void Login(string scope, Action<FBResult> callback);
		void Logout();
		void API(string query, Action<FBResult> callback);
		void Feed(string link, string linkName, string linkCaption, string picture, Action<FBResult> callback);
	}

	public static class FBComponentFactory
	{
		const string OBJECT_NAME = "UnityFacebookSDKPlugin";

		public static T GetComponent<T>() where T : MonoBehaviour
		{
			GameObject go = GameObject.Find(OBJECT_NAME);
			if (go == null)
			{
				go = new GameObject(OBJECT_NAME);
				UnityEngine.Object.DontDestroyOnLoad(go);
			}
			T c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}
	}

	// A platform loader: when its object starts, its implementation becomes the SDK's.
	public abstract class CompiledFacebookLoader : MonoBehaviour
	{
		protected abstract IFacebook fb { get; }

		void Start()
		{
			FBClient.implementation = fb;
			Destroy(this);
		}
	}

	// The SDK's entry point for game code.
	public static class FBClient
	{
		internal static IFacebook implementation;

		public static bool IsInitialized { get { return implementation != null; } }
		public static bool IsLoggedIn { get { return IsInitialized && implementation.IsLoggedIn; } }
		public static string UserId { get { return IsLoggedIn ? implementation.UserId : ""; } }

		public static void Init(Action onInitComplete)
		{
			if (implementation == null) implementation = FBComponentFactory.GetComponent<IOSFacebook>();
			implementation.Init(onInitComplete);
		}

		public static void Login(string scope, Action<FBResult> callback) { Call(callback)?.Login(scope, callback); }
		public static void Logout() { implementation?.Logout(); }
		public static void API(string query, Action<FBResult> callback) { Call(callback)?.API(query, callback); }
		public static void Feed(string link, string linkName, string linkCaption, string picture, Action<FBResult> callback)
		{
			Call(callback)?.Feed(link, linkName, linkCaption, picture, callback);
		}

		static IFacebook Call(Action<FBResult> callback)
		{
			if (implementation == null) callback?.Invoke(new FBResult(null, "FB.Init has not been called"));
			return implementation;
		}
	}
}

namespace FB
{
	using Facebook;

	// The native side: there is no Facebook app or account on this device.
	public class IOSFacebook : MonoBehaviour, IFacebook
	{
		public bool IsLoggedIn { get { return false; } }
		public string UserId { get { return ""; } }

		public void Init(Action onInitComplete) { onInitComplete?.Invoke(); }

		/// <summary>
		/// Login always reports failure here and shows no dialog, unlike the Facebook SDK, which
		/// asks the player to log in and calls back with the session.
		/// </summary>
		public void Login(string scope, Action<FBResult> callback)
		{
			Debug.Log("Facebook login (" + scope + "): no account on this device");
			callback?.Invoke(new FBResult(null, "Login failed: no Facebook account on this device"));
		}

		public void Logout() { }

		/// <summary>
		/// Graph queries and feed posts never reach Facebook in this stub, unlike the SDK, which
		/// sends them. Each callback gets a "Not logged in" error at once.
		/// </summary>
		public void API(string query, Action<FBResult> callback) { callback?.Invoke(new FBResult(null, "Not logged in")); }

		public void Feed(string link, string linkName, string linkCaption, string picture, Action<FBResult> callback)
		{
			callback?.Invoke(new FBResult(null, "Not logged in"));
		}
	}
}
