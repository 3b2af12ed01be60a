// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in of one configured test user;
// GAME_FB_CANCEL=1 makes the user cancel the login dialog.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result);

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		internal AccessToken(string tokenString, string userId) { TokenString = tokenString; UserId = userId; }
	}

	public interface ILoginResult
	{
		bool Cancelled { get; }
		string Error { get; }
	}

	class LoginResult : ILoginResult
	{
		public AccessToken AccessToken { get; set; }
		public bool Cancelled { get; set; }
		public string Error { get; set; }
	}

	public static class FB
	{
		// The configured test user.
		const string TestUserId = "100000000000042";
		const string TestUserToken = "EAATestUserAccessToken42";

		// The launch (the engine's generation) that initialized the SDK: each launch starts signed out.
		static int initialized;
		public static bool IsInitialized { get { return initialized == Engine.gen; } }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>
		/// Init calls back at once and drops any token, whereas the SDK initializes asynchronously
		/// and can restore a saved login.
		/// </summary>
		public static void Init(InitDelegate onInitComplete)
		{
			initialized = Engine.gen;
			AccessToken.CurrentAccessToken = null;
			onInitComplete();
		}

		/// <summary>
		/// Permissions are ignored here, whereas the SDK asks the user to grant them.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LoginResult result = new LoginResult();
			if (Application.internetReachability == NetworkReachability.NotReachable)
				result.Error = "Network unreachable";
			else if (Environment.GetEnvironmentVariable("GAME_FB_CANCEL") == "1")
				result.Cancelled = true;
			else
				result.AccessToken = AccessToken.CurrentAccessToken = new AccessToken(TestUserToken, TestUserId);
			Debug.Log("[Facebook] login " + (result.AccessToken != null ? "as " + TestUserId : result.Cancelled ? "cancelled" : "failed: " + result.Error));
			callback(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}
	}
}
