/*
 * Keeps the player's progress in step between a local PlayerInfo asset and the player's "private"
 * domain on the CotcSdk cloud, using one instance that survives scene loads. Awake and Update
 * watch internet reachability and store the last known status in PlayerPrefs. At startup, and
 * again when the connection comes back, the cloud is initialized and the gamer logs in either
 * anonymously or through Facebook, and then local data is copied up or a sync check runs. Init and
 * Copy methods upload the balance, LastPlay, ZZLevelData and one Map_N value per map, Push methods
 * patch single values during play, and Pull methods merge cloud values back into PlayerInfo. A
 * SyncOption counter is kept both locally and in the cloud, and every cloud call finishes later in
 * its Done callbacks.
 */
using System;
using Facebook.Unity;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CotcSdk;
using UnityEngine.UI;

/// <summary>
/// Singleton MonoBehaviour. The static ins field points at the surviving instance, and cloud state
/// is reached through the static XLCloudFeatures rather than through fields of this class.
/// </summary>
public class XLManager : MonoBehaviour {
	///////////////////////////////////////////////////////////////////////////////////////
	// Data
	//
	public static XLManager ins;

	/// <summary>
	/// Loaded in Awake from Resources. Every Init, Copy, Push-map and Pull method reads or writes
	/// playerInfo.info directly, so this must be set before any of them runs.
	/// </summary>
	public PlayerInfo playerInfo;

	/// <summary>
	/// Copied from the gamer on each login. This class only writes these two fields and never reads
	/// them.
	/// </summary>
	public string gamerID;
	public string gamerSecret;

	public Text idText;

	private bool waitingForOnline;
	private bool waitingForOffline;

	/// <summary>
	/// Set when a past Facebook login is found during a normal cloud init. This class sets the flag
	/// but starts no login because of it.
	/// </summary>
	public bool loginAsFacebook;
	public bool loginAsAnonymous;
	/// <summary>
	/// Set by Update when the connection returns while no gamer is logged in. OnCloudInitialized
	/// then clears it and starts the Facebook login at once, instead of only setting
	/// loginAsFacebook.
	/// </summary>
	public bool xtraLiftNotInit;

	/// <summary>
	/// Record whether InitDataBase or Update found the stored status offline or online.
	/// CheckSyncDataOption reads one of them, clears it, and acts on it once; if neither is set,
	/// the check does nothing.
	/// </summary>
	private bool wasOffline;
	private bool wasOnline;

	/// <summary>
	/// Event loop on the private domain for the current gamer. It is replaced on each login.
	/// </summary>
	private DomainEventLoop Loop;

	///////////////////////////////////////////////////////////////////////////////////////
	// Awake
	//
	void Awake(){
		Debug.Log ("XLManager : Awake");
		if (ins == null)
		{
			// The first instance survives scene loads and becomes the shared ins. Any later copy
			// destroys itself and stops here, so only the first one sets up the cloud.
			DontDestroyOnLoad(gameObject);
			ins = this;
		}
		else if (ins != this)
		{
			Destroy(gameObject);
			return;
		}

		// Load player data
		UnityEngine.Object playerInfoObj = Resources.Load("PlayerInfo/PlayerInfo");
		// The as cast yields null if the asset is missing or has another type. The loaded asset
		// must therefore exist at this path.
		playerInfo = playerInfoObj as PlayerInfo;

		// Only on the very first run, when no status was ever stored, is the current reachability
		// written here. On later runs the value left by the previous session is kept, so
		// InitDataBase can tell whether that session ended offline.
		if(!PlayerPrefs.HasKey ("LastStatusOfConnection")){
			if(!CheckConnection ()){
				SetOffline ();
				SetLastStatusOfConnection (0);
			}else{
				SetOnline ();
				SetLastStatusOfConnection (1);
			}
		}

		// Runs after the first-run write above. So on a first run that is online,
		// LastStatusOfConnection already reads 1 and InitDataBase takes its "was online" path.
		InitDataBase ();
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Update
	//
	void Update(){
		// Check if there is internet
		if(CheckConnection ()){
			// "waitingForOnline" is true only after SetOffline has run. So this block runs once per
			// offline-to-online transition, not on every connected frame.
			if(waitingForOnline){
				Debug.Log ("online");
				SetOnline ();

				// Every SetOffline call in this class is paired with storing 0. So after a drop
				// seen in this session, the stored status is normally 0 here and this branch runs.
				if (!LastStatusOfConnection ()) {
					Debug.Log ("Was Offline");
					// Was offline
					wasOffline = true;

					// If a gamer is already logged in, the cloud was set up earlier and the data
					// can be sent at once. If not, the cloud init and login are restarted with
					// xtraLiftNotInit set, which OnCloudInitialized uses to start Facebook login
					// directly.
					if(XLCloudFeatures.IsGamerLoggedIn (true)){
						Debug.Log ("Yes logged");
						// Without the IsLinkedToFacebook key, offline progress is uploaded
						// directly. With it, CheckSyncDataOption first compares the local and
						// cloud SyncOption counters to choose between pulling and pushing.
						if(!PlayerPrefs.HasKey ("IsLinkedToFacebook")){
							// The "WasOffline" flag set to 1 marks local progress made while
							// offline that has not been uploaded yet. It is cleared right after
							// the copy starts, and a failed upload sets it again.
							if(PlayerPrefs.GetInt ("WasOffline") == 1){
								CopyDataFunction ();
								PlayerPrefs.SetInt ("WasOffline", 0);
							}else{
								Debug.Log ("There is no data to copy...");
							}
						}else{
							Debug.Log ("CheckSyncDataOption Called");
							CheckSyncDataOption ();
						}
					}else{
						Debug.Log ("Not login...");
						xtraLiftNotInit = true;
						StartInitiXtraLife ();
					}
				}
				// Stored only after the transition branch, so that LastStatusOfConnection above
				// still saw the value from before the reconnect.
				SetLastStatusOfConnection (1);
			}
		}else{
			// Runs once per online-to-offline change. It stores 0, which is what the reconnect
			// branch of Update later reads.
			if(waitingForOffline){
				Debug.Log ("offline");
				SetOffline ();
				SetLastStatusOfConnection (0);
			}
		}
		// Pressing G renames the logged-in gamer's display name on the server to the fixed text
		// used by ChangeNameToNotUse.
		if (Input.GetKeyDown (KeyCode.G)) {
			ChangeNameToNotUse ();
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Init
	//
	void InitDataBase(){
		// Called once from Awake. Both online paths start the cloud init and differ only in which
		// of wasOffline or wasOnline is set. The online path also resets WasOffline to 0, so a
		// later reconnect in Update won't upload an offline copy.
		Debug.Log ("InitDataBase");
		// When offline at start, the cloud isn't started here. Update starts it once reachability
		// returns, through its not-logged-in branch.
		if(!CheckConnection()){
			SetOffline ();
			SetLastStatusOfConnection (0);
		}else{
			SetOnline ();
			if (!LastStatusOfConnection ()) {
				Debug.Log ("Was Offline");
				// Was offline
				wasOffline = true;

				StartInitiXtraLife ();
			}else{
				Debug.Log ("Was Online");
				// Was online
				wasOnline = true;
				PlayerPrefs.SetInt ("WasOffline", 0);
				StartInitiXtraLife ();
			}
			SetLastStatusOfConnection (1);
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// XL Features
	//
	public void StartInitiXtraLife(){
		Debug.Log ("XLManager StartInit");
		// The handler is taken off before it is added, so a second call still runs
		// OnCloudInitialized once.
		XLCloudFeatures.CloudInitialized -= new Action<Cloud>(this.OnCloudInitialized);
		XLCloudFeatures.CloudInitialized += new Action<Cloud>(this.OnCloudInitialized);
		// The login chain continues in OnCloudInitialized when CloudInitialized fires.
		XLCloudFeatures.InitializeCloud ();
		Debug.Log ("XLManager End StartInit");
	}

	// The function observing when the cloud is initialized
	private void OnCloudInitialized(Cloud cloud)
	{
		Debug.Log ("XLManager OnCloudInitialized");
		// These handlers are taken off before they are added, so a second init still delivers
		// every login and logout event once.
		XLLoginFeatures.GamerLoggedIn -= new Action<Gamer>(this.OnGamerLoggedIn);
		XLLoginFeatures.GamerLoggedIn += new Action<Gamer>(this.OnGamerLoggedIn);
		XLLoginFeatures.GamerLoggedOut -= new Action(this.OnGamerLoggedOut);
		XLLoginFeatures.GamerLoggedOut += new Action(this.OnGamerLoggedOut);

		// Does it Converted to facebook before ?
		if(PlayerPrefs.HasKey ("IsLinkedToFacebook")){
			Debug.Log ("Converted before..........");
			if(PlayerPrefs.HasKey ("IsFacebookLogged")){
				Debug.Log ("Facebook logged before..........");
				// On the reconnect path from Update, the Facebook login starts right here. On a
				// normal init only loginAsFacebook is set, and no login starts in this method.
				if(xtraLiftNotInit){
					xtraLiftNotInit = false;
					FBManager.ins.Login ();
				}else{
					loginAsFacebook = true;
				}
			}else{
				Debug.Log ("Facebook not logged..........");
				// Login as Anonymous
				XLLoginFeatures.AutoLoginAnonymous ();
			}
		}else{
			Debug.Log ("Is not convert..........");
			// Login as Anonymous
			XLLoginFeatures.AutoLoginAnonymous ();
		}
		Debug.Log ("XLManager End OnCloudInitialized");
	}

	// The function observing when a gamer is logged in
	private void OnGamerLoggedIn(Gamer gamer)
	{
		Debug.Log ("XLManager OnGamerLoggedIn");
		gamerID = gamer.GamerId;
		gamerSecret = gamer.GamerSecret;

		// The "private" domain is the same one used for every balance and key-value call in this
		// class. The loop of an earlier login is stopped first.
		if (Loop != null) Loop.Stop();
		// The loop is started from XLCloudFeatures.gamer, not from the gamer argument, so
		// XLCloudFeatures.gamer must already hold the new gamer when this handler runs.
		Loop = XLCloudFeatures.gamer.StartEventLoop("private");
		Loop.ReceivedEvent += Loop_ReceivedEvent; // Register to get notified when we receive an event.
	}
	/// <summary>
	/// Only logs each received event's type and JSON. No game state changes here.
	/// </summary>
	void Loop_ReceivedEvent (DomainEventLoop sender, EventLoopArgs e)
	{
		Debug.Log ("Loop_ReceivedEvent");
		// Since we registered to the ReceivedEvent event of the myEventLoop object, we'll get notified here when it has received an event.
		Debug.Log("Received event of type " + e.Message.Type + ": " + e.Message.ToJson());
	}

	// The function observing when a gamer is logged out
	private void OnGamerLoggedOut()
	{
		// Logout only logs. The event loop, gamerID and gamerSecret keep their last values.
		Debug.Log ("XLManager OnGamerLoggedOut");
	}

	/// <summary>
	/// Sets the server profile's displayName to the fixed text "NOT USE". On success it writes the
	/// same bundle into the local gamer object, so reads of its profile match without fetching
	/// again. CheckUser calls this just before logging into an existing Facebook account, so it
	/// acts on whichever gamer is current at that moment.
	/// </summary>
	public void ChangeNameToNotUse(){
		Debug.Log ("ChangeNameToNotUse");
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}
		Cloud cloud = XLCloudFeatures.cloud;
		Gamer gmaer = XLCloudFeatures.gamer;

		Bundle fieldsValues = Bundle.CreateObject();
		fieldsValues["displayName"] = new Bundle("NOT USE");

		gmaer.Profile.Set(fieldsValues)
			.Done(
				(result) =>
				{
				Debug.Log(string.Format("Profile set done ›› {0}", result));
				gmaer["profile"]["displayName"] = fieldsValues["displayName"];
				Debug.Log(string.Format("New gamer nickname ›› {0}", gmaer["profile"]["displayName"]));
				},
				(exception) =>
				{
				Debug.LogError(string.Format("Profile set failed ›› {0}", exception));
				}
		);
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Init the XtraLife database
	//
	public void InitDataFunction(){
		// Uploads the full local state, meant for a first upload. The four calls start back to
		// back without waiting for each other; only InitMap chains further writes, map by map.
		Debug.Log ("InitDataFunction");
		if(!ins.CheckConnection ()){
			return;
		}

		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}
			
		InitData ();
		InitLastLevelPlayed ();
		InitZZLevelData ();
		InitMap ();
	}

	public void InitData(){
		Debug.Log("InitData");
		// Transaction balance 
		Bundle transactionData = Bundle.CreateObject("Mana", playerInfo.info.mana, "Heart", playerInfo.info.hearts);

		// Transactions add to the balance rather than set it, as CopyData's difference step shows.
		// So posting the local totals equals them only when the cloud balance starts at zero; for
		// example, balance 0 and local mana 5 gives a balance of 5.
		XLCloudFeatures.gamer.Transactions.Domain("private").Post(transactionData, "Init data at a first time")
			.Done(
				(postTransactionRes) =>
				{
				Debug.Log("Transaction posted: " + postTransactionRes);
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Failed post transaction: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}
		
	public void InitLastLevelPlayed(){
		// last play data
		CotcSdk.Bundle userData = CotcSdk.Bundle.CreateObject("MapId", playerInfo.info.lastMapPlayed, "LevelId", playerInfo.info.lastLevelPlayed);
		// Replaces the LastPlay key with an object of MapId and LevelId. PullLastLevelPlayed reads
		// the same two fields back.
		XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("LastPlay", userData)
			.Done(
				(setUserValueRes) =>
				{
				Debug.Log("Init LastPlay data set: " + setUserValueRes);
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not set user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}
		
	/// <summary>
	/// Builds one object per colour, each holding unlocked and value, under the keys Green, Red,
	/// Purple, Blue, White and Brown, and stores them as a single ZZLevelData value.
	/// CopyZZLevelData and PushZZLevelData build the same shape, and PullZZLevelData reads it.
	/// </summary>
	public void InitZZLevelData(){
		// zuper zuzu data
		CotcSdk.Bundle userData = CotcSdk.Bundle.CreateObject();
		CotcSdk.Bundle greenZuper = CotcSdk.Bundle.CreateObject();
		greenZuper["unlocked"] = playerInfo.info.zzLevelData.isGreenUnLocked;
		greenZuper["value"] = playerInfo.info.zzLevelData.greenZuper;
		userData["Green"] = greenZuper;

		CotcSdk.Bundle redZuper = CotcSdk.Bundle.CreateObject();
		redZuper["unlocked"] = playerInfo.info.zzLevelData.isRedUnLocked;
		redZuper["value"] = playerInfo.info.zzLevelData.redZuper;
		userData["Red"] = redZuper;

		CotcSdk.Bundle purpleZuper = CotcSdk.Bundle.CreateObject();
		purpleZuper["unlocked"] = playerInfo.info.zzLevelData.isPurpleUnLocked;
		purpleZuper["value"] = playerInfo.info.zzLevelData.purpleZuper;
		userData["Purple"] = purpleZuper;

		CotcSdk.Bundle blueZuper = CotcSdk.Bundle.CreateObject();
		blueZuper["unlocked"] = playerInfo.info.zzLevelData.isBlueUnLocked;
		blueZuper["value"] = playerInfo.info.zzLevelData.blueZuper;
		userData["Blue"] = blueZuper;

		CotcSdk.Bundle whiteZuper = CotcSdk.Bundle.CreateObject();
		whiteZuper["unlocked"] = playerInfo.info.zzLevelData.isWhiteUnLocked;
		whiteZuper["value"] = playerInfo.info.zzLevelData.whiteZuper;
		userData["White"] = whiteZuper;

		CotcSdk.Bundle brownZuzu = CotcSdk.Bundle.CreateObject();
		brownZuzu["unlocked"] = playerInfo.info.zzLevelData.isBrownUnLocked;
		brownZuzu["value"] = playerInfo.info.zzLevelData.brownZuper;
		userData["Brown"] = brownZuzu;

		XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("ZZLevelData", userData)
			.Done(
				(setUserValueRes) =>
				{
				Debug.Log("Init ZZLeveldata: " + setUserValueRes);
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not set user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}
		
	/// <summary>
	/// mapNumber is zero-based and is stored as Map_{mapNumber+1}. After each successful write the
	/// method calls itself for the next map, so maps are written one after another. With three
	/// maps: Map_1, then Map_2, then Map_3, then it stops because 3 is not greater than 3. A failed
	/// write ends the chain at that map.
	/// </summary>
	public void InitMap(int mapNumber = 0){
		CotcSdk.Bundle userData = CotcSdk.Bundle.CreateObject();

		// With no maps nothing is uploaded. Recursion only passes indexes below Count.
		if(playerInfo.info.maps.Count <= 0){return;}

		string mapName = "Map_" + (mapNumber + 1).ToString ();

		// Each list becomes an object keyed by position, so index 0 is Level_1, index 1 is
		// Level_2, and so on. An empty list leaves its key out, which the Push and Pull readers
		// handle with Has checks.
		if(playerInfo.info.maps[mapNumber].open.Count > 0){
			Bundle openData = Bundle.CreateObject ();
			for (int i = 0; i < playerInfo.info.maps[mapNumber].open.Count; i++) {
				openData ["Level_" + (i + 1).ToString ()] = playerInfo.info.maps [mapNumber].open [i];
			}
			userData["LevelsOpened"] = openData;
		}

		if(playerInfo.info.maps[mapNumber].completed.Count > 0){
			Bundle completedData = Bundle.CreateObject ();
			for (int i = 0; i < playerInfo.info.maps[mapNumber].completed.Count; i++) {
				completedData ["Level_" + (i + 1).ToString ()] = playerInfo.info.maps [mapNumber].completed [i];
			}
			userData["LevelsCompleted"] = completedData;
		}

		if(playerInfo.info.maps[mapNumber].stars.Count > 0){
			Bundle starsData = Bundle.CreateObject ();
			for (int i = 0; i < playerInfo.info.maps[mapNumber].stars.Count; i++) {
				starsData ["Level_" + (i + 1).ToString ()] = playerInfo.info.maps [mapNumber].stars [i];
			}
			userData["LevelsStars"] = starsData;
		};

		// The whole map object is written as one value under Map_N.
		XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue(mapName, userData)
			.Done(
				(setUserValueRes) =>
				{
				Debug.Log("Init Map: " + setUserValueRes);
				// Init next map
				if(playerInfo.info.maps.Count > mapNumber + 1){
					InitMap (mapNumber + 1);
				}
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not set user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Copy the XtraLife database
	//
	public void CopyDataFunction(){
		// Re-uploads local state after offline play, in the same four parts as InitDataFunction.
		// The balance is brought to the local totals by posting differences, and the map chain
		// ends by raising SyncOption and starting XLCheckData's server check.
		Debug.Log ("CopyDataFunction");
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}

		CopyData ();
		CopyLastLevelPlayed ();
		CopyZZLevelData ();
		CopyMap ();
	}

	public void CopyData(){
		Debug.Log("CopyData");
		int mana = 0;
		int heart = 0;

		XLCloudFeatures.gamer.Transactions.Domain("private").Balance()
			.Done(
				(getBalanceRes) =>
				{
				Debug.Log("Current balance: " + getBalanceRes);
				// The delta is local minus cloud. With local mana 12 and cloud 9, +3 is posted and
				// the cloud ends at 12. With local 4 and cloud 9, -5 is posted. Mana and hearts go
				// up in one transaction.
				mana = playerInfo.info.mana - (int)getBalanceRes ["Mana"];
				heart = playerInfo.info.hearts - (int)getBalanceRes ["Heart"];

				// Transaction balance 
				Bundle transactionData = Bundle.CreateObject("Mana", mana, "Heart", heart);

				XLCloudFeatures.gamer.Transactions.Domain("private").Post(transactionData, "Copying data, player was offline")
					.Done(
						(postTransactionRes) =>
						{
						Debug.Log("Transaction copying posted: " + postTransactionRes);
						},
						(ex) =>
						{
						PlayerPrefs.SetInt ("WasOffline", 1);
						CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
						Debug.Log("XL Failed post transaction: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
						}
					);
				},
				(ex) =>
				{
				PlayerPrefs.SetInt ("WasOffline", 1);
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not get balance: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
			);
	}

	/// <summary>
	/// Same write as InitLastLevelPlayed, but a failure marks WasOffline again so a later reconnect
	/// retries the copy.
	/// </summary>
	public void CopyLastLevelPlayed(){
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}
		// last play data
		CotcSdk.Bundle userData = CotcSdk.Bundle.CreateObject("MapId", playerInfo.info.lastMapPlayed, "LevelId", playerInfo.info.lastLevelPlayed);
		XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("LastPlay", userData)
			.Done(
				(setUserValueRes) =>
				{
				Debug.Log("Copy LastPlay data set: " + setUserValueRes);
				},
				(ex) =>
				{
				PlayerPrefs.SetInt ("WasOffline", 1);
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not set user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	/// <summary>
	/// Same ZZLevelData shape as InitZZLevelData, except that a failure marks WasOffline again. It
	/// has no login check of its own; in this class it is called only from CopyDataFunction, after
	/// that check.
	/// </summary>
	public void CopyZZLevelData(){
		// zuper zuzu data
		CotcSdk.Bundle userData = CotcSdk.Bundle.CreateObject();
		CotcSdk.Bundle greenZuper = CotcSdk.Bundle.CreateObject();
		greenZuper["unlocked"] = playerInfo.info.zzLevelData.isGreenUnLocked;
		greenZuper["value"] = playerInfo.info.zzLevelData.greenZuper;
		userData["Green"] = greenZuper;

		CotcSdk.Bundle redZuper = CotcSdk.Bundle.CreateObject();
		redZuper["unlocked"] = playerInfo.info.zzLevelData.isRedUnLocked;
		redZuper["value"] = playerInfo.info.zzLevelData.redZuper;
		userData["Red"] = redZuper;

		CotcSdk.Bundle purpleZuper = CotcSdk.Bundle.CreateObject();
		purpleZuper["unlocked"] = playerInfo.info.zzLevelData.isPurpleUnLocked;
		purpleZuper["value"] = playerInfo.info.zzLevelData.purpleZuper;
		userData["Purple"] = purpleZuper;

		CotcSdk.Bundle blueZuper = CotcSdk.Bundle.CreateObject();
		blueZuper["unlocked"] = playerInfo.info.zzLevelData.isBlueUnLocked;
		blueZuper["value"] = playerInfo.info.zzLevelData.blueZuper;
		userData["Blue"] = blueZuper;

		CotcSdk.Bundle whiteZuper = CotcSdk.Bundle.CreateObject();
		whiteZuper["unlocked"] = playerInfo.info.zzLevelData.isWhiteUnLocked;
		whiteZuper["value"] = playerInfo.info.zzLevelData.whiteZuper;
		userData["White"] = whiteZuper;
		 
		CotcSdk.Bundle brownZuzu = CotcSdk.Bundle.CreateObject();
		brownZuzu["unlocked"] = playerInfo.info.zzLevelData.isBrownUnLocked;
		brownZuzu["value"] = playerInfo.info.zzLevelData.brownZuper;
		userData["Brown"] = brownZuzu;

		XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("ZZLevelData", userData)
			.Done(
				(setUserValueRes) =>
				{
				Debug.Log("Init ZZLeveldata: " + setUserValueRes);
				},
				(ex) =>
				{
				PlayerPrefs.SetInt ("WasOffline", 1);
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not set user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	/// <summary>
	/// Walks the maps one write at a time, like InitMap. When the last map succeeds, SyncOption is
	/// raised and XLCheckData's server check runs. If a write fails, the chain stops and WasOffline
	/// is marked. SyncOption is still raised in that case, but the server check doesn't run.
	/// </summary>
	public void CopyMap(int mapNumber = 0){
		Debug.Log ("COPY MAP_____________");
		CotcSdk.Bundle userData = CotcSdk.Bundle.CreateObject();

		if(playerInfo.info.maps.Count <= 0){return;}

		string mapName = "Map_" + (mapNumber + 1).ToString ();

		if(playerInfo.info.maps[mapNumber].open.Count > 0){
			Bundle openData = Bundle.CreateObject ();
			for (int i = 0; i < playerInfo.info.maps[mapNumber].open.Count; i++) {
				openData ["Level_" + (i + 1).ToString ()] = playerInfo.info.maps [mapNumber].open [i];
				Debug.Log("Open level "+(i+1) +" "+playerInfo.info.maps [mapNumber].open [i]);
			}
			userData["LevelsOpened"] = openData;
		}

		if(playerInfo.info.maps[mapNumber].completed.Count > 0){
			Bundle completedData = Bundle.CreateObject ();
			for (int i = 0; i < playerInfo.info.maps[mapNumber].completed.Count; i++) {
				completedData ["Level_" + (i + 1).ToString ()] = playerInfo.info.maps [mapNumber].completed [i];
				Debug.Log("Completed level "+(i+1) +" "+playerInfo.info.maps [mapNumber].completed [i]);
			}
			userData["LevelsCompleted"] = completedData;
		}

		if(playerInfo.info.maps[mapNumber].stars.Count > 0){
			Bundle starsData = Bundle.CreateObject ();
			for (int i = 0; i < playerInfo.info.maps[mapNumber].stars.Count; i++) {
				starsData ["Level_" + (i + 1).ToString ()] = playerInfo.info.maps [mapNumber].stars [i];
				Debug.Log("Stars level "+(i+1) +" "+playerInfo.info.maps [mapNumber].stars [i]);
			}
			userData["LevelsStars"] = starsData;
		};

		XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue(mapName, userData)
			.Done(
				(setUserValueRes) =>
				{
				Debug.Log("Copy Map: " + setUserValueRes);
				// Init next map
				if(playerInfo.info.maps.Count > mapNumber + 1){
					CopyMap (mapNumber + 1);
				}else{
					// The counter is raised only when a local SyncOption value exists; a device
					// that never stored one keeps none.
					if(PlayerPrefs.HasKey ("SyncOption")){
						// PushSyncDataOption saves the new number locally only after the cloud
						// accepts it. For example, local 4 leads to cloud 5 and then local 5.
						PushSyncDataOption (PlayerPrefs.GetInt ("SyncOption") + 1);
					}
					Debug.Log ("Check server data");
					XLCheckData.ins.CheckServerDatabase (0);
				}
				},
				(ex) =>
				{
				PlayerPrefs.SetInt ("WasOffline", 1);
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL current map noe exist " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");

				if(PlayerPrefs.HasKey ("SyncOption")){
					PushSyncDataOption (PlayerPrefs.GetInt ("SyncOption") + 1);
				}
			}
				);
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Push the XtraLife database
	//
	public void PushNewOpenLevel(int mapId, int levelId){
		// mapId is one-based here: the key is Map_{mapId} and the local index is mapId-1. The
		// local open list should already end with the new level, and the cloud map must otherwise
		// match local exactly; then only the new Level_N entry is appended. Any mismatch, or a
		// missing cloud list, deletes Map_{mapId} and rebuilds it from local data.
		Debug.Log ("AddNewOpenLevel");

		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}

		string mapName = "Map_" + mapId.ToString ();

		XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue(mapName)
			.Done(
				(getUserValueRes) =>
				{
				// GetValue returns the stored value wrapped as result.{key}, so the map object
				// sits under data[mapName].
				CotcSdk.Bundle data = getUserValueRes["result"];
				CotcSdk.Bundle map = data[mapName];
				if(map.Has("LevelsOpened")){
					CotcSdk.Bundle listOpen = map["LevelsOpened"];
					var cOpen = listOpen.AsDictionary();
					if(map.Has("LevelsCompleted") && map.Has("LevelsStars")){
						CotcSdk.Bundle listCompleted = map["LevelsCompleted"];
						var cCompleted = listCompleted.AsDictionary();
						CotcSdk.Bundle listStars = map["LevelsStars"];
						var cStars = listStars.AsDictionary();
						// The cloud must hold as many completed and stars entries as opened ones.
						if(cOpen.Count == cCompleted.Count && cOpen.Count == cStars.Count){
							Debug.Log("database equal levels");

							// Local open must be exactly one longer than the cloud's, and the
							// local completed and stars counts must equal the cloud's. Cloud 3/3/3
							// with local 4/3/3 passes; cloud 3/3/3 with local 3/3/3 goes to a
							// rebuild.
							if(cOpen.Count == playerInfo.info.maps[mapId - 1].open.Count-1 && cCompleted.Count == playerInfo.info.maps[mapId - 1].completed.Count && cStars.Count == playerInfo.info.maps[mapId - 1].stars.Count){
								Debug.Log("check if equals then push");
								bool check = true;

								// Each cloud entry is compared by position with the local list. A
								// missing key or a different value clears check and stops that
								// loop.
								for(int i = 0; i < cOpen.Count;i++){
									if(cOpen.ContainsKey ("Level_"+(i + 1).ToString ())){
										if(cOpen["Level_"+(i + 1).ToString ()] == playerInfo.info.maps[mapId - 1].open[i]){
											continue;
										}
									}
									check = false;
									break;
								}

								for(int i = 0; i < cCompleted.Count;i++){
									if(cCompleted.ContainsKey ("Level_"+(i + 1).ToString ())){
										if(cCompleted["Level_"+(i + 1).ToString ()] == playerInfo.info.maps[mapId - 1].completed[i]){
											continue;
										}
									}
									check = false;
									break;
								}

								// Stars entries are compared through GetIdFromStars, so only the
								// level id before the first underscore must match, not the star
								// count.
								for(int i = 0; i < cStars.Count;i++){
									if(cStars.ContainsKey ("Level_"+(i + 1).ToString ())){
										if(GetIdFromStars((string)cStars["Level_"+(i + 1).ToString ()]) == GetIdFromStars(playerInfo.info.maps[mapId - 1].stars[i])){
											continue;
										}
									}
									check = false;
									break;
								}

								if(check){
									// The next key must be free, levelId must not already be among
									// the opened values, and it must equal the last local open
									// entry. Otherwise the map is rebuilt.
									if(!cOpen.ContainsKey ("Level_"+(cOpen.Count + 1).ToString ()) && !cOpen.ContainsValue (levelId)){
										if(levelId == playerInfo.info.maps [mapId - 1].open[playerInfo.info.maps [mapId - 1].open.Count-1]){
											Debug.Log("ready to add");
											Debug.Log ("Add New OPEN");
											// The new entry takes the key right after the existing
											// ones, for example Level_4 after three entries, and
											// map is then written whole.
											cOpen.Add("Level_" + (cOpen.Count + 1).ToString(), levelId);
											PushEditTheMap (map, mapName);
										}else{
											DeleteMapUserAndRecreateItForPush (mapId);
										}
									}else{
										DeleteMapUserAndRecreateItForPush(mapId);
									}
								}else{
									DeleteMapUserAndRecreateItForPush(mapId);
								}
							}else{
								DeleteMapUserAndRecreateItForPush(mapId);
							}
						}else{
							DeleteMapUserAndRecreateItForPush(mapId);
						}
					}else{
						DeleteMapUserAndRecreateItForPush(mapId);
					}
				}else{
					DeleteMapUserAndRecreateItForPush(mapId);
				}
				},
				(ex) =>
				{
				// A failed read only logs. Unlike the mismatch branches, it doesn't rebuild the
				// map.
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not get user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	public void PushNewCompletedLevel(int mapId, int levelId){
		// Appends levelId as the next Level_N in the cloud completed list and writes the map back.
		// Unlike PushNewOpenLevel, nothing is compared with local data first, and no rebuild
		// happens on a mismatch.
		Debug.Log("AddNewCompletedLevel");
		if(!CheckConnection()){
			return;
		}

		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}

		string mapName = "Map_" + mapId.ToString ();

		XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue(mapName)
			.Done(
				(getUserValueRes) =>
				{
				CotcSdk.Bundle data = getUserValueRes["result"];
				CotcSdk.Bundle map = data[mapName];
				// Read previous
				CotcSdk.Bundle list = map["LevelsCompleted"];
				var cCompleted = list.AsDictionary();
				cCompleted.Add("Level_" + (cCompleted.Count + 1).ToString(), levelId);

				PushEditTheMap (map, mapName);
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not get user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	public void PushNewRankLevel(int mapId, int levelId, string levelRank){
		// Sets or replaces the stars entry under Level_{levelId}. Here the key number comes from
		// levelId, while Init, Copy and the other Push methods key entries by their position in
		// the list.
		Debug.Log("AddNewRankLevel");
		if(!CheckConnection()){
			return;
		}
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}

		string mapName = "Map_" + mapId.ToString ();

		XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue(mapName)
			.Done(
				(getUserValueRes) =>
				{
				CotcSdk.Bundle data = getUserValueRes["result"];
				CotcSdk.Bundle map = data[mapName];
				// Read previous
				CotcSdk.Bundle list = map["LevelsStars"];
				var cStars = list.AsDictionary();
				// Logs the previous entry at that key, or the default when there is none, before
				// it is overwritten.
				Debug.Log(cStars.GetValueOrDefault("Level_" + levelId));

				cStars["Level_" + levelId] = levelRank;
				Debug.Log(cStars["Level_" + levelId]);


				PushEditTheMap (map, mapName);
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not get user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	public void PushNewCompletedAndRankLevel(int mapId, int levelId, string levelRank){
		// Accepts the write only when the cloud is exactly one completion behind local. The cloud
		// must have one more opened entry than completed or stars entries, and local completed and
		// stars must each be one longer than the cloud's while the opened counts match. Cloud
		// 3/2/2 with local 3/3/3 passes. Then levelId and levelRank are appended; otherwise the
		// map is rebuilt from local data.
		Debug.Log("AddNewCompletedAndRankLevel");
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}

		string mapName = "Map_" + mapId.ToString ();

		XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue(mapName)
			.Done(
				(getUserValueRes) =>
				{
				CotcSdk.Bundle data = getUserValueRes["result"];
				CotcSdk.Bundle map = data[mapName];

				// Is the earned level synced?
				bool check = true;
				if(map.Has("LevelsOpened")){
					Debug.Log("LevelsOpened");
					CotcSdk.Bundle listOpen = map["LevelsOpened"];
					var cOpen = listOpen.AsDictionary();
					if(map.Has("LevelsCompleted") && map.Has("LevelsStars")){
						Debug.Log("LevelsCompleted && LevelsStars");
						CotcSdk.Bundle listCompleted = map["LevelsCompleted"];
						var cCompleted = listCompleted.AsDictionary();
						CotcSdk.Bundle listStars = map["LevelsStars"];
						var cStars = listStars.AsDictionary();
						// Example: cloud open 3, completed 2, stars 2 satisfies 3-1 == 2 on both
						// counts.
						if(cOpen.Count-1 == cCompleted.Count && cOpen.Count-1 == cStars.Count){
							Debug.Log("listOpen.Count - 1 == listCompleted.Count && listOpen.Count - 1 == listStars.Count");
							if(cOpen.Count == playerInfo.info.maps[mapId - 1].open.Count && cCompleted.Count == playerInfo.info.maps[mapId - 1].completed.Count-1 && cStars.Count == playerInfo.info.maps[mapId - 1].stars.Count-1){
								Debug.Log ("2");
								for(int i = 0; i < cOpen.Count;i++){
									if(cOpen.ContainsKey ("Level_"+(i + 1).ToString ())){
										if(cOpen["Level_"+(i + 1).ToString ()] == playerInfo.info.maps[mapId - 1].open[i]){
											continue;
										}
									}
									check = false;
									break;
								}

								for(int i = 0; i < cCompleted.Count;i++){
									if(cCompleted.ContainsKey ("Level_"+(i + 1).ToString ())){
										if(cCompleted["Level_"+(i + 1).ToString ()] == playerInfo.info.maps[mapId - 1].completed[i]){
											continue;
										}
									}
									check = false;
									break;
								}

								for(int i = 0; i < cStars.Count;i++){
									if(cStars.ContainsKey ("Level_"+(i + 1).ToString ())){
										if(GetIdFromStars((string)cStars["Level_"+(i + 1).ToString ()]) == GetIdFromStars(playerInfo.info.maps[mapId - 1].stars[i])){
											continue;
										}
									}
									check = false;
									break;
								}
							}else{
								check = false;
							}
						}else{
							check = false;
						}
					}else{
						// With no completed or stars list in the cloud, the only accepted state is
						// a single opened level that equals the single local opened level.
						Debug.Log("no LevelsCompleted or LevelsStars");
						if(cOpen.Count == 1 && playerInfo.info.maps [mapId - 1].open.Count == 1){
							if(cOpen.ContainsKey ("Level_1")){
								if(cOpen["Level_1"] != playerInfo.info.maps [mapId - 1].open[0]){
									check = false;
								}
							}else{
								check = false;
							}
						}else{
							check = false;
						}
					}
				}else{
					check = false;
				}

				if(check){
					Debug.Log("Can Push");
					// Read previous
					if(map.Has("LevelsCompleted")){
						CotcSdk.Bundle listComp = map["LevelsCompleted"];
						var cComp = listComp.AsDictionary();
						if(!cComp.ContainsKey ("Level_"+(cComp.Count + 1).ToString ()) && !cComp.ContainsValue (levelId)){
							Debug.Log ("Add New COMPLETED");
							cComp.Add("Level_" + (cComp.Count + 1).ToString(), levelId);
						}
					}else{
						CotcSdk.Bundle completed = CotcSdk.Bundle.CreateObject("Level_1", levelId);
						map["LevelsCompleted"] = completed;
					}
					// Read previous
					if(map.Has("LevelsStars")){
						CotcSdk.Bundle listRank = map["LevelsStars"];
						var cRank = listRank.AsDictionary();
						// For stars, the duplicate test compares the whole rank string, not only
						// the level id.
						if(!cRank.ContainsKey ("Level_"+(cRank.Count + 1).ToString ()) && !cRank.ContainsValue (levelRank)){
							Debug.Log ("Add New RANK");
							cRank.Add("Level_" + (cRank.Count + 1).ToString(), levelRank);
						}
					}else{
						CotcSdk.Bundle stars = CotcSdk.Bundle.CreateObject("Level_1", levelRank);
						map["LevelsStars"] = stars;
					}

					PushEditTheMap (map, mapName);
				}else{
					Debug.Log("Can't Push");
					DeleteMapUserAndRecreateItForPush (mapId);
				}


				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not get user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}
		
	/// <summary>
	/// Takes a one-based mapNumber and deletes Map_{mapNumber}. Only after the delete succeeds does
	/// it call ReCreateMapForPush with mapNumber-1, the zero-based index. For example, 2 deletes
	/// Map_2 and rebuilds it from maps[1] as Map_2.
	/// </summary>
	private void DeleteMapUserAndRecreateItForPush(int mapNumber){
		Debug.Log ("DeleteMapUserAndRecreateIt");
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}
		string mapName = "Map_" + mapNumber.ToString ();

		XLCloudFeatures.gamer.GamerVfs.Domain("private").DeleteValue(mapName)
			.Done(
				(deleteUserValueRes) =>
				{
				Debug.Log("User data deleted: " + deleteUserValueRes);
				Debug.Log ("Recreate Map Database ***");
				ReCreateMapForPush (mapNumber - 1);
				},
				(ex) =>
				{
				// If the delete fails, the rebuild never starts and the old cloud map stays.
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.LogError("Could not delete user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	/// <summary>
	/// Same upload as InitMap for one zero-based map, but it doesn't go on to the next map. On
	/// success it raises SyncOption like the other Push paths.
	/// </summary>
	public void ReCreateMapForPush(int mapNumber = 0){
		Debug.Log ("ReCreateMap");
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}
		CotcSdk.Bundle userData = CotcSdk.Bundle.CreateObject();

		if(playerInfo.info.maps.Count <= 0){return;}

		string mapName = "Map_" + (mapNumber + 1).ToString ();

		if(playerInfo.info.maps[mapNumber].open.Count > 0){
			Bundle openData = Bundle.CreateObject ();
			for (int i = 0; i < playerInfo.info.maps[mapNumber].open.Count; i++) {
				openData ["Level_" + (i + 1).ToString ()] = playerInfo.info.maps [mapNumber].open [i];
			}
			userData["LevelsOpened"] = openData;
		}

		if(playerInfo.info.maps[mapNumber].completed.Count > 0){
			Bundle completedData = Bundle.CreateObject ();
			for (int i = 0; i < playerInfo.info.maps[mapNumber].completed.Count; i++) {
				completedData ["Level_" + (i + 1).ToString ()] = playerInfo.info.maps [mapNumber].completed [i];
			}
			userData["LevelsCompleted"] = completedData;
		}

		if(playerInfo.info.maps[mapNumber].stars.Count > 0){
			Bundle starsData = Bundle.CreateObject ();
			for (int i = 0; i < playerInfo.info.maps[mapNumber].stars.Count; i++) {
				starsData ["Level_" + (i + 1).ToString ()] = playerInfo.info.maps [mapNumber].stars [i];
			}
			userData["LevelsStars"] = starsData;
		};

		XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue(mapName, userData)
			.Done(
				(setUserValueRes) =>
				{
				Debug.Log("Map Recreated For Push: " + setUserValueRes);

				if(PlayerPrefs.HasKey ("SyncOption")){
					PushSyncDataOption (PlayerPrefs.GetInt ("SyncOption") + 1);
				}
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not set user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	/// <summary>
	/// Final write for the map bundles patched by the Push methods. The whole Map_N value is
	/// replaced, and on success SyncOption rises by one when a local value exists.
	/// </summary>
	private void PushEditTheMap(CotcSdk.Bundle bundle, string mapName){
		Debug.Log ("Edit Map");

		XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue(mapName, bundle)
			.Done(
				(setUserValueRes) =>
				{
				Debug.Log("User map data set: " + setUserValueRes);

				if(PlayerPrefs.HasKey ("SyncOption")){
					PushSyncDataOption (PlayerPrefs.GetInt ("SyncOption") + 1);
				}
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not set user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	/// <summary>
	/// Local mana and hearts are updated through PlayerInfoManager before the connection checks, so
	/// an offline win still reaches local data. The same two numbers are posted as one transaction
	/// only when online and logged in. Unlike PushMana and PushHeart, this doesn't raise
	/// SyncOption.
	/// </summary>
	public void PushWinState(int mana, int heart){
		PlayerInfoManager.ins.UpdateMana (mana);
		PlayerInfoManager.ins.UpdateHeart (heart);
		// CHeck if connected to xtralife server
		if(!CheckConnection()){
			return;
		}

		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}

		Bundle transactionData = Bundle.CreateObject("Mana", mana,"Heart", heart);

		XLCloudFeatures.gamer.Transactions.Domain("private").Post(transactionData, "Win State")
			.Done(
				(postTransactionRes) =>
				{
				Debug.Log("Transaction Win posted: " + postTransactionRes);
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Failed post transaction: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	/// <summary>
	/// Posts a mana-only transaction with the description "Win State" and raises SyncOption on
	/// success. Local PlayerInfo isn't touched here.
	/// </summary>
	public void PushMana(int mana){
		// CHeck if connected to xtralife server
		if(!CheckConnection()){
			return;
		}

		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}

		Bundle transactionData = Bundle.CreateObject("Mana", mana);

		XLCloudFeatures.gamer.Transactions.Domain("private").Post(transactionData, "Win State")
			.Done(
				(postTransactionRes) =>
				{
				Debug.Log("Transaction posted: " + postTransactionRes);
				Debug.Log (postTransactionRes["Mana"]);

				if(PlayerPrefs.HasKey ("SyncOption")){
					PushSyncDataOption (PlayerPrefs.GetInt ("SyncOption") + 1);
				}
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Failed post transaction: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}
		
	/// <summary>
	/// Posts a heart-only transaction with the caller's description. Like PushMana, it raises
	/// SyncOption on success and leaves local data alone.
	/// </summary>
	public void PushHeart(int heart, string description){
		// CHeck if connected to xtralife server
		if(!CheckConnection()){
			return;
		}

		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}

		Bundle transactionData = Bundle.CreateObject("Heart", heart);

		XLCloudFeatures.gamer.Transactions.Domain("private").Post(transactionData, description)
			.Done(
				(postTransactionRes) =>
				{
				Debug.Log("Transaction posted: " + postTransactionRes);
				Debug.Log (postTransactionRes["Heart"]);
				if(PlayerPrefs.HasKey ("SyncOption")){
					PushSyncDataOption (PlayerPrefs.GetInt ("SyncOption") + 1);
				}
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Failed post transaction: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
					Debug.Log (heart);
				}
				);
	}

	/// <summary>
	/// The argument order is levelId then mapId, while the stored object lists MapId first. This
	/// write doesn't raise SyncOption.
	/// </summary>
	public void PushLastLevelPlayed(int levelId, int mapId){
		// CHeck if connected to xtralife server
		if(!CheckConnection()){
			return;
		}

		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}
		// last play data
		CotcSdk.Bundle userData = CotcSdk.Bundle.CreateObject("MapId", mapId, "LevelId", levelId);
		XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("LastPlay", userData)
			.Done(
				(setUserValueRes) =>
				{
				Debug.Log("LastPlay data set: " + setUserValueRes);
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not set user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	/// <summary>
	/// Rebuilds the full ZZLevelData object from local PlayerInfo and replaces the cloud value. It
	/// checks login but not reachability, and doesn't raise SyncOption.
	/// </summary>
	public void PushZZLevelData(){
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}

		// zuper zuzu data
		CotcSdk.Bundle userData = CotcSdk.Bundle.CreateObject();
		CotcSdk.Bundle greenZuper = CotcSdk.Bundle.CreateObject();
		greenZuper["unlocked"] = playerInfo.info.zzLevelData.isGreenUnLocked;
		greenZuper["value"] = playerInfo.info.zzLevelData.greenZuper;
		userData["Green"] = greenZuper;

		CotcSdk.Bundle redZuper = CotcSdk.Bundle.CreateObject();
		redZuper["unlocked"] = playerInfo.info.zzLevelData.isRedUnLocked;
		redZuper["value"] = playerInfo.info.zzLevelData.redZuper;
		userData["Red"] = redZuper;

		CotcSdk.Bundle purpleZuper = CotcSdk.Bundle.CreateObject();
		purpleZuper["unlocked"] = playerInfo.info.zzLevelData.isPurpleUnLocked;
		purpleZuper["value"] = playerInfo.info.zzLevelData.purpleZuper;
		userData["Purple"] = purpleZuper;

		CotcSdk.Bundle blueZuper = CotcSdk.Bundle.CreateObject();
		blueZuper["unlocked"] = playerInfo.info.zzLevelData.isBlueUnLocked;
		blueZuper["value"] = playerInfo.info.zzLevelData.blueZuper;
		userData["Blue"] = blueZuper;

		CotcSdk.Bundle whiteZuper = CotcSdk.Bundle.CreateObject();
		whiteZuper["unlocked"] = playerInfo.info.zzLevelData.isWhiteUnLocked;
		whiteZuper["value"] = playerInfo.info.zzLevelData.whiteZuper;
		userData["White"] = whiteZuper;

		CotcSdk.Bundle brownZuzu = CotcSdk.Bundle.CreateObject();
		brownZuzu["unlocked"] = playerInfo.info.zzLevelData.isBrownUnLocked;
		brownZuzu["value"] = playerInfo.info.zzLevelData.brownZuper;
		userData["Brown"] = brownZuzu;

		XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("ZZLevelData", userData)
			.Done(
				(setUserValueRes) =>
				{
				Debug.Log("Pushed ZZLeveldata: " + setUserValueRes);
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not set user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	/// <summary>
	/// Writes value to the cloud key SyncOption and, only after the cloud accepts it, to
	/// PlayerPrefs. Callers pass the local value plus one, while Convert passes 1 to start the
	/// count for a newly linked account. A failed write leaves the local number unchanged, so the
	/// next success raises it from the same base.
	/// </summary>
	public void PushSyncDataOption(int value){
		
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}
		XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("SyncOption", value)
			.Done(
				(setUserValueRes) =>
				{
				Debug.Log("SyncOption data set: " + setUserValueRes);
				PlayerPrefs.SetInt ("SyncOption", value);
				},
				(ex) =>
				{
					Debug.Log("Error set sync option");
				}
				);
	}

	/// <summary>
	/// Compares the local and cloud counters after a reconnect. A lower local number means the
	/// cloud has recorded more successful writes, so PullDataFunction merges the cloud in; local 3
	/// with server 5 pulls. With local 5 and server 5, the wasOffline path uploads pending offline
	/// progress or runs the server check. The wasOnline path either pulls or checks.
	/// </summary>
	public void CheckSyncDataOption(){
		Debug.Log("GetSyncDataOption");
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}
		XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue("SyncOption")
			.Done(
				(getUserValueRes) =>
				{
				Debug.Log("SyncOption data get: " + getUserValueRes);
				Bundle data = getUserValueRes["result"];
				// Any failed read only logs, and neither a pull nor a push starts.
				int serverSyncOption = data["SyncOption"].AsInt();
				// GetInt returns 0 when no local SyncOption exists, so any positive cloud value
				// leads to a pull.
				int localSyncOption = PlayerPrefs.GetInt ("SyncOption");
				Debug.Log(localSyncOption + " < " + serverSyncOption);

				if(wasOffline){
					wasOffline = false;
					Debug.Log("wasOffline");
					if(localSyncOption < serverSyncOption){
						Debug.Log("Pull");
						PullDataFunction ();
					}else{
						Debug.Log("Push");
						if(PlayerPrefs.GetInt ("WasOffline") == 1){
							CopyDataFunction ();
							PlayerPrefs.SetInt ("WasOffline", 0);
						}else{
							Debug.Log("Check server data...");
							XLCheckData.ins.CheckServerDatabase(0);
						}
					}
				}else if(wasOnline){
					wasOnline = false;
					Debug.Log("wasOnline");
					if(localSyncOption < serverSyncOption){
						Debug.Log("Pull");
						PullDataFunction ();
					}else{
						Debug.Log("Check server data");
						XLCheckData.ins.CheckServerDatabase(0);
					}
				}

				},
				(ex) =>
				{
					Debug.Log("Error set sync option");
				}
				);
	}

	/// <summary>
	/// Adopts the cloud counter as the local one, then re-uploads all local data through
	/// CopyDataFunction. PullMapData calls it when it reads past the last stored map, so a complete
	/// pull ends with a copy back up.
	/// </summary>
	public void GetSyncDataOptionToSaveItLocally(){
		Debug.Log("GetSyncDataOption");
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}
		XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue("SyncOption")
			.Done(
				(getUserValueRes) =>
				{
				Debug.Log("SyncOption data get: " + getUserValueRes);
				Bundle data = getUserValueRes["result"];
				int serverSyncOption = data["SyncOption"].AsInt();
				PlayerPrefs.SetInt ("SyncOption", serverSyncOption);
				CopyDataFunction ();
				},
				(ex) =>
				{
					Debug.Log("Error set sync option");
				}
				);
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Pull the cloude data
	//
	public void PullDataFunction(){
		// Starts four independent reads at once. They may finish in any order, each saves the
		// local file itself, and only PullMapData goes on to further calls.
		Debug.Log ("PullDataFunction");
		PullTransactionsData ();
		PullLastLevelPlayed ();
		PullZZLevelData ();
		PullMapData();
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Get all transactions
	//
	public void PullTransactionsData(){
		Debug.Log("GetTransactionsData");

		XLCloudFeatures.gamer.Transactions.Domain("private").Balance()
			.Done(
				(getBalanceRes) =>
				{
				Debug.Log("Current balance: " + getBalanceRes);
				// The merge keeps the larger of cloud and local, so a pull never lowers mana or
				// hearts. Cloud 7 and local 10 gives 10; cloud 12 and local 10 gives 12. The cloud
				// balance is not adjusted to match.
				playerInfo.info.mana = Mathf.Max (getBalanceRes ["Mana"], playerInfo.info.mana);
				playerInfo.info.hearts = Mathf.Max (getBalanceRes ["Heart"], playerInfo.info.hearts);
				PlayerInfoManager.ins.SaveLocalFile ();
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("Could not get balance: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Get last level played
	//
	public void PullLastLevelPlayed(){
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}
			
		XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue("LastPlay")
			.Done(
				(getUserValueRes) =>
				{
				Debug.Log("Pulled last level played");
				CotcSdk.Bundle data = getUserValueRes["result"]["LastPlay"];
				// Unlike the other pulls, the cloud values here replace the local ones outright.
				playerInfo.info.lastMapPlayed = (int)data ["MapId"];
				playerInfo.info.lastLevelPlayed = (int)data ["LevelId"];
				PlayerInfoManager.ins.SaveLocalFile ();
				},
				(ex) =>
				{
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Could not set user data due to error: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}
	///////////////////////////////////////////////////////////////////////////////////////
	// Get zuper zuzu data
	//
	public void PullZZLevelData(){
		if(!XLCloudFeatures.IsGamerLoggedIn(true)){
			return;
		}

		XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue("ZZLevelData")
			.Done(
				(getUserValueRes) =>
				{
				Debug.Log ("Pulled ZZLevel data get: " + getUserValueRes);
				CotcSdk.Bundle data = getUserValueRes["result"];
				Debug.Log ("Result => " + data.ToJson ());
				CotcSdk.Bundle zzData = data["ZZLevelData"];
				CotcSdk.Bundle greenZuper = zzData["Green"];
				// For each colour, unlocked becomes true if either side is true, and value takes
				// the larger of the two. So a pull never locks a colour again or lowers its value.
				playerInfo.info.zzLevelData.isGreenUnLocked = (bool)greenZuper["unlocked"] == true ? true : playerInfo.info.zzLevelData.isGreenUnLocked;
				playerInfo.info.zzLevelData.greenZuper = Mathf.Max((int)greenZuper["value"], playerInfo.info.zzLevelData.greenZuper);

				CotcSdk.Bundle redZuper = zzData["Red"];
				playerInfo.info.zzLevelData.isRedUnLocked = (bool)redZuper["unlocked"] == true ? true : playerInfo.info.zzLevelData.isRedUnLocked;
				playerInfo.info.zzLevelData.redZuper = Mathf.Max((int)redZuper["value"], playerInfo.info.zzLevelData.redZuper);

				CotcSdk.Bundle purpleZuper = zzData["Purple"];
				playerInfo.info.zzLevelData.isPurpleUnLocked = (bool)purpleZuper["unlocked"] == true ? true : playerInfo.info.zzLevelData.isPurpleUnLocked;
				playerInfo.info.zzLevelData.purpleZuper = Mathf.Max((int)purpleZuper["value"], playerInfo.info.zzLevelData.purpleZuper);
				CotcSdk.Bundle blueZuper = zzData["Blue"];
				playerInfo.info.zzLevelData.isBlueUnLocked = (bool)blueZuper["unlocked"] == true ? true : playerInfo.info.zzLevelData.isBlueUnLocked;
				playerInfo.info.zzLevelData.blueZuper = Mathf.Max((int)blueZuper["value"], playerInfo.info.zzLevelData.blueZuper);

				CotcSdk.Bundle whiteZuper = zzData["White"];
				playerInfo.info.zzLevelData.isWhiteUnLocked = (bool)whiteZuper["unlocked"] == true ? true : playerInfo.info.zzLevelData.isWhiteUnLocked;
				playerInfo.info.zzLevelData.whiteZuper = Mathf.Max((int)whiteZuper["value"], playerInfo.info.zzLevelData.whiteZuper);

				CotcSdk.Bundle brownZuzu = zzData["Brown"];
				playerInfo.info.zzLevelData.isBrownUnLocked = (bool)brownZuzu["unlocked"] == true ? true : playerInfo.info.zzLevelData.isBrownUnLocked;
				playerInfo.info.zzLevelData.brownZuper = Mathf.Max((int)brownZuzu["value"], playerInfo.info.zzLevelData.brownZuper);
				PlayerInfoManager.ins.SaveLocalFile ();
				},
				(ex) =>
				{
					// A failed read only logs, and the local file is not saved.
					Debug.Log ("Error ZZ data");
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				}
				);
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Get all maps data 
	//
	public void PullMapData(int mapNumber = 0){
		// mapNumber is zero-based. Map_1, Map_2 and so on are read one after another by recursion,
		// and the chain stops at the first failed read; normally that is the first key that
		// doesn't exist.
		string mapName = "Map_" + (mapNumber + 1).ToString ();
		Debug.Log ("PullMapData : " + mapName);
		XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue(mapName)
			.Done(
				(getUserValueRes) =>
				{
				Debug.Log("Map data get: " + getUserValueRes);
				CotcSdk.Bundle data = getUserValueRes["result"];
				CotcSdk.Bundle map = data[mapName];

				if(map.Has("LevelsOpened")){
					Debug.Log ("Has LevelsOpened");
					CotcSdk.Bundle list = map["LevelsOpened"];
					var cOpen = list.AsDictionary();

					for(int i = 0; i < cOpen.Count; i++){
						// A cloud entry is taken only when it equals the level id at the same
						// position in MapController's list for this map. It is appended only if
						// the local list doesn't already hold it.
						if (cOpen["Level_" + (i + 1).ToString ()] == MapController.ins.mapsAndLevelsId [mapNumber].levelsID [i]) {	
							if(!playerInfo.info.maps[mapNumber].open.Contains (cOpen["Level_" + (i + 1).ToString ()])){
								Debug.Log (cOpen["Level_" + (i + 1).ToString ()]);		
									playerInfo.info.maps[mapNumber].open.Add (cOpen["Level_" + (i + 1).ToString ()]);
								}
							}
					}
				}

				if(map.Has("LevelsCompleted")){
					Debug.Log ("Has LevelsCompleted");
					CotcSdk.Bundle list = map["LevelsCompleted"];
					var cCompleted = list.AsDictionary();

					for(int i = 0; i < cCompleted.Count; i++){
						if (cCompleted["Level_" + (i + 1).ToString ()] == MapController.ins.mapsAndLevelsId [mapNumber].levelsID [i]){
								if(!playerInfo.info.maps[mapNumber].completed.Contains (cCompleted["Level_" + (i + 1).ToString ()])){
									Debug.Log (cCompleted["Level_" + (i + 1).ToString ()]);		
									playerInfo.info.maps[mapNumber].completed.Add (cCompleted["Level_" + (i + 1).ToString ()]);
							}
						}
					}

					// When the local completed count reaches the map's level count, FinishFirstMap
					// is set, whatever the mapNumber is.
					if(playerInfo.info.maps[mapNumber].completed.Count == MapController.ins.mapsAndLevelsId[mapNumber].levelsID.Count){
						PlayerPrefs.SetInt ("FinishFirstMap", 1);
					}
				}

				if(map.Has("LevelsStars")){
					Debug.Log ("Has LevelsStars");
					CotcSdk.Bundle list = map["LevelsStars"];
					var cStars = list.AsDictionary();

					for(int i = 0; i < cStars.Count; i++){
						// A stars string starts with the level id before its first underscore, and
						// that id must match the map's level list at the same position.
						if(GetIdFromStars((string)cStars["Level_" + (i + 1).ToString ()]) == MapController.ins.mapsAndLevelsId[mapNumber].levelsID[i])
						{
							Debug.Log (cStars["Level_" + (i + 1).ToString ()]);
							// Drops the first and last character of the entry's string form, so a
							// quoted "12_3" becomes 12_3 before it is compared with local entries.
							string cString = cStars["Level_" + (i + 1).ToString ()].ToString().Remove (0, 1);
							cString = cString.Remove (cString.Length - 1, 1);
							if(!playerInfo.info.maps[mapNumber].stars.Contains (cString)){
								Debug.Log (cString);		
								playerInfo.info.maps[mapNumber].stars.Add (cString);
							}
						}
					}
				}

				// Check next map
				PullMapData(mapNumber + 1);
				},
				(ex) =>
				{
				// A real network error also ends the pull early, but then local data is not copied
				// back over the maps that were not pulled.
				Debug.Log (mapName + "does not exist");
				// Saved here, after the chain stops, so all merged maps go to the local file in
				// one save before the main map view is refreshed.
				PlayerInfoManager.ins.SaveLocalFile ();

				XLController.ins.UpdateTheMainMap ();
				// Only a KeyNotFound error, meaning the next map key is absent, continues into
				// GetSyncDataOptionToSaveItLocally.
				if(((CotcSdk.CotcException)ex).ServerData["name"].AsString() == "KeyNotFound"){
					GetSyncDataOptionToSaveItLocally ();
				}
				}
				);
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Handle IDs
	//
	public int GetIdFromStars(string str){
		// Returns the integer before the first underscore: "7_2" gives 7, and a string with no
		// underscore is parsed whole, so "7" gives 7. int.Parse throws if that part is empty, as
		// in "_2", or holds a non-digit.
		string level = string.Empty;

		for (int i = 0; i < str.Length; i++) {
			if (str.Substring (i, 1) != "_") {
				level += str.Substring (i, 1);
			} else {
				break;
			}
		}
		return int.Parse (level);
	}

	/// <summary>
	/// Parses only the last character, so it reads a single digit: "7_2" gives 2.
	/// </summary>
	public int GetStar(string str){
		return int.Parse (str.Substring (str.Length - 1, 1));
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Check Connection
	//
	public bool CheckConnection(){
		// Reachability only reports whether a carrier or local-network route exists, so cloud
		// calls can still fail while this returns true.
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork){
			return true;
		}
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork){
			return true;
		}

		return false;
	}

	public void SetOnline(){
		Debug.Log ("Connected.");		
		// SetOnline clears "waitingForOnline" and sets "waitingForOffline", so Update stops running its online branch
		// every frame and instead waits for the connection to drop. SetOffline does the reverse.
		// Each flag means "a transition to this state is still pending", not the current state.
		waitingForOnline = false;
		waitingForOffline = true;
	}

	public void SetOffline(){
		Debug.Log ("No connection.");		
		waitingForOnline = true;
		waitingForOffline = false;
	}

	public bool LastStatusOfConnection(){
		// A missing key reads as 0, which counts as offline.
		return PlayerPrefs.GetInt ("LastStatusOfConnection") == 1 ? true : false;
	}

	public void SetLastStatusOfConnection(int value){
		PlayerPrefs.SetInt ("LastStatusOfConnection", value);	
	}

	///////////////////////////////////////////////////////////////////////////////////////
	// Facebook 
	//
	public void ConvertToFacebook(){
		// Only starts the Facebook login through FBManager; nothing else happens in this method.
		Debug.Log ("ConvertToFacebook");

		// Show facebook res
		FBManager.ins.Login ();
	}

	// Check if user does exist or not
	public void CheckUser(AccessToken aToken){
		// Asks the cloud whether a Facebook user with this id exists. On success the device is
		// marked as linked, the current gamer's display name is set, and Facebook login starts. On
		// failure the current gamer is converted to a Facebook account instead.
		Debug.Log ("CheckUser");
		XLCloudFeatures.cloud.UserExists("facebook", aToken.UserId)
			.Done(
				(userExistsRes) =>
				{
					Debug.Log("Check Done");

				PlayerPrefs.SetInt ("IsLinkedToFacebook", 1);
				ChangeNameToNotUse();
				XLLoginFeatures.LoginFacebook (aToken);
				},
				(ex) =>
				{
					Debug.Log("Failed to check user..");
				Convert(aToken);
				}
				);
	}

	/// <summary>
	/// Same flow as the one-argument overload, but the existence check uses the business token when
	/// it isn't null or empty, and the user id otherwise. LoginFacebook and Convert still receive
	/// the full access token.
	/// </summary>
	public void CheckUser(AccessToken aToken, string aTokenForBusiness){
		string token;
		if(!System.String.IsNullOrEmpty (aTokenForBusiness)){
			token = aTokenForBusiness;
		}else{
			token = aToken.UserId;
		}
		Debug.Log ("CheckUser");
		XLCloudFeatures.cloud.UserExists("facebook", token)
			.Done(
				(userExistsRes) =>
				{
				Debug.Log("Check Done");

				PlayerPrefs.SetInt ("IsLinkedToFacebook", 1);
				ChangeNameToNotUse();
				XLLoginFeatures.LoginFacebook (aToken);
				},
				(ex) =>
				{
				Debug.Log("Failed to check user..");
				Convert(aToken);
				}
				);
	}

	// Convert to facebook
	public void Convert(AccessToken aToken){
		// Converts the current gamer to a Facebook login using the token string. On success it
		// marks the link in PlayerPrefs and starts the SyncOption counter at 1; a failure only
		// logs.
		Debug.Log ("Convert");
		XLCloudFeatures.gamer.Account.Convert("facebook", string.Empty, aToken.TokenString)
			.Done(
				(convertRes) =>
				{	
				Debug.Log("Convert succeeded: " + convertRes);
				PlayerPrefs.SetInt ("IsLinkedToFacebook", 1);
				PushSyncDataOption (1);
				},
				(ex) =>
				{
				Debug.LogError("[Convert] ERROR: " + ex);
				CotcSdk.CotcException exception = ex as CotcSdk.CotcException;
				Debug.Log("XL Failed to convert: " + exception.ErrorCode + " (" + exception.ErrorInformation + ")");
				}
				);
	}
}
