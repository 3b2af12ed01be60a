using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Facebook login and logout. A login links the cloud account: an account already linked to Facebook
/// is logged in to, otherwise XLManager.CheckUser finds or converts one. "IsFacebookLogged" marks a
/// Facebook session, so the next launch logs in with Facebook again.
/// </summary>
public class FBManager : MonoBehaviour {
	public static FBManager ins;

	void Awake(){
		if (ins == null) {
			DontDestroyOnLoad (gameObject);
			ins = this;
		} else if (ins != this) {
			Destroy (gameObject);
		}

		if (!FB.IsInitialized) {
			FB.Init (OnInitComplete);
		}
	}

	void OnInitComplete(){
		Debug.Log ("FBManager : Facebook initialized");
	}

	public void Login(){
		Debug.Log ("FBManager : Login");
		FB.LogInWithReadPermissions (new List<string> () { "public_profile", "email" }, OnLogin);
	}

	void OnLogin(ILoginResult result){
		if (!FB.IsLoggedIn) {
			Debug.Log ("FBManager : not logged in " + (result.Cancelled ? "(cancelled)" : result.Error));
			return;
		}
		PlayerPrefs.SetInt ("IsFacebookLogged", 1);
		if (PlayerPrefs.HasKey ("IsLinkedToFacebook")) {
			XLLoginFeatures.LoginFacebook (AccessToken.CurrentAccessToken);
		} else {
			XLManager.ins.CheckUser (AccessToken.CurrentAccessToken);
		}
	}

	public void Logout(){
		Debug.Log ("FBManager : Logout");
		FB.LogOut ();
		PlayerPrefs.DeleteKey ("IsFacebookLogged");
	}
}
