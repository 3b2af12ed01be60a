/*
 * Sends game events to Firebase Analytics, one method per event. The six level events share
 * LogLevelEvent, which attaches the map and level ids as "Map" and "Level" parameters; the other
 * events build their parameters inline.
 */
using UnityEngine;
using Firebase.Analytics;

/// <summary>
/// The Firebase twin of GAManager: GAManager forwards each of its events here, with the same parameters.
/// </summary>
public class FBAManager : MonoBehaviour {
	/// <summary>
	/// Every Awake overwrites this with no duplicate check, so the most recently awakened instance
	/// receives calls, and it stays null until one awakes.
	/// </summary>
	public static FBAManager ins;

	void Awake(){
		ins = this;
	}

	public void LevelStart(int mapId, int levelId){
		LogLevelEvent ("Level_Start", mapId, levelId);
	}

	public void LevelComplete(int mapId, int levelId){
		LogLevelEvent ("Level_Complete", mapId, levelId);
	}

	public void LevelFailed(int mapId, int levelId){
		LogLevelEvent ("Level_Failed", mapId, levelId);
	}

	public void LevelRestart(int mapId, int levelId){
		LogLevelEvent ("Level_Restart", mapId, levelId);
	}

	public void LevelNotStarted(int mapId, int levelId){
		LogLevelEvent ("Level_Not_Started", mapId, levelId);
	}

	public void LevelQuit(int mapId, int levelId){
		LogLevelEvent ("Level_Quit", mapId, levelId);
	}

	public void CancelVideoReward(string sceneName){
		FirebaseAnalytics.LogEvent ("Cancel_Video_Reward", new Parameter ("Scene", sceneName));
	}

	public void CancelFacebookLogin(){
		FirebaseAnalytics.LogEvent ("Cancel_Facebook_Login");
	}

	/// <summary>
	/// The zuper events add the colour string as a "Zuper" parameter ahead of the same Map and
	/// Level pair the level events send.
	/// </summary>
	public void ZuperMeterFilled(string zuperColor, int mapId, int levelId){
		FirebaseAnalytics.LogEvent ("Zuper_Meter_Filled", new Parameter ("Zuper", zuperColor), new Parameter ("Map", mapId), new Parameter ("Level", levelId));
	}

	public void ZuperUsed(string zuperColor, int mapId, int levelId){
		FirebaseAnalytics.LogEvent ("Zuper_Used", new Parameter ("Zuper", zuperColor), new Parameter ("Map", mapId), new Parameter ("Level", levelId));
	}

	/// <summary>
	/// Only the event name differs between the level events.
	/// </summary>
	void LogLevelEvent(string name, int mapId, int levelId){
		FirebaseAnalytics.LogEvent (name, new Parameter ("Map", mapId), new Parameter ("Level", levelId));
	}
}
