using System;
using UnityEngine;
using CotcSdk;
using Facebook.Unity;

/// <summary>
/// Logs the gamer in to the XtraLife cloud, anonymously or with Facebook. The gamer's credentials are
/// kept in PlayerPrefs ("GamerID", "GamerSecret") so the next launch resumes the same account.
/// </summary>
public static class XLLoginFeatures {
	public static event Action<Gamer> GamerLoggedIn;
	public static event Action GamerLoggedOut;

	// Resumes the stored account; without one, a new anonymous account is made and given the local data.
	public static void AutoLoginAnonymous(){
		if (PlayerPrefs.HasKey ("GamerID") && PlayerPrefs.HasKey ("GamerSecret")) {
			XLCloudFeatures.cloud.ResumeSession (PlayerPrefs.GetString ("GamerID"), PlayerPrefs.GetString ("GamerSecret"))
				.Done (
					(gamer) =>
					{
					LoggedIn (gamer);
					// XLController checks the cloud data on this flag.
					XLManager.ins.loginAsAnonymous = true;
					},
					(ex) =>
					{
					Debug.Log ("XL could not resume the session: " + ex.Message);
					}
				);
		} else {
			XLCloudFeatures.cloud.LoginAnonymously ()
				.Done (
					(gamer) =>
					{
					LoggedIn (gamer);
					XLManager.ins.InitDataFunction ();
					// The local save loads after this login: XLController then uploads play made offline.
					XLManager.ins.loginAsAnonymous = true;
					},
					(ex) =>
					{
					Debug.Log ("XL could not log in anonymously: " + ex.Message);
					}
				);
		}
	}

	// Logs in to the account linked to this Facebook user, then syncs with it.
	public static void LoginFacebook(AccessToken accessToken){
		XLCloudFeatures.cloud.Login ("facebook", accessToken.UserId, accessToken.TokenString)
			.Done (
				(gamer) =>
				{
				LoggedIn (gamer);
				XLManager.ins.CheckSyncDataOption ();
				},
				(ex) =>
				{
				Debug.Log ("XL could not log in with Facebook: " + ex.Message);
				}
			);
	}

	static void LoggedIn(Gamer gamer){
		Debug.Log ("XL gamer logged in: " + gamer.GamerId);
		XLCloudFeatures.gamer = gamer;
		PlayerPrefs.SetString ("GamerID", gamer.GamerId);
		PlayerPrefs.SetString ("GamerSecret", gamer.GamerSecret);
		if (GamerLoggedIn != null)
			GamerLoggedIn (gamer);
	}
}
