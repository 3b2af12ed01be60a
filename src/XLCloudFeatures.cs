using System;
using UnityEngine;
using CotcSdk;

/// <summary>
/// The XtraLife cloud and the gamer logged in to it. XLLoginFeatures sets the gamer.
/// </summary>
public static class XLCloudFeatures {
	public static Cloud cloud;
	public static Gamer gamer;

	public static event Action<Cloud> CloudInitialized;

	// Every call sets the cloud up again and raises CloudInitialized to all its handlers.
	public static void InitializeCloud(){
		Debug.Log ("XLCloudFeatures InitializeCloud");
		Cloud.Setup ().Done (
			(c) =>
			{
			cloud = c;
			if (CloudInitialized != null)
				CloudInitialized (c);
			},
			(ex) =>
			{
			Debug.LogError ("XL cloud setup failed: " + ex);
			}
		);
	}

	public static bool IsGamerLoggedIn(bool verbose){
		if (gamer == null && verbose) {
			Debug.Log ("XL gamer is not logged in");
		}
		return gamer != null;
	}
}
