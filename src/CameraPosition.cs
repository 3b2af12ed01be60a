/*
 * Pans the camera toward a chosen level on the map and stops the pan when the player taps.
 * AwakeFunction picks the last opened level of the first map and passes it to
 * MapController.ShowCurrentLevel. It then clears stop, so Update calls Position every frame. A tap
 * only stops the pan once funCalled is set and canTapScreen has turned true, two seconds later
 * through Invoke. GetVeseNumber reads the integer after the first hyphen in a level object's name.
 */
using UnityEngine;
using System.Collections;
public class CameraPosition : MonoBehaviour{

	public static CameraPosition ins;
	[SerializeField] Transform levelTransform;
	int  index;
	int lastMapPlayed, lastLevelPlayed;
	string url= string.Empty;
	/// <summary>
	/// stop starts true, so no panning happens until AwakeFunction or GetPosition clears it.
	/// </summary>
	bool stop = true, funCalled,canTapScreen;
	public bool CanTapScreen{
		get{ return canTapScreen; }
		set{ canTapScreen = value; }
	}
	void Awake () {
		Debug.Log("CameraPosition : Awake");
			ins = this;
	}
	void SetCanTapScreenTrue(){
		canTapScreen = true;
	}
	public void AwakeFunction(){
		Debug.Log ("CameraPosition : AwakeFunction");
		Invoke ("SetCanTapScreenTrue", 2);
		// The index of the last entry in map 0's open list is the level the camera focuses on.
		int levelIndex = PlayerInfoManager.ins.playerInfo.info.maps [0].open.Count - 1;
		levelTransform =  MapController.ins.levels [levelIndex].transform;
		MapController.ins.ShowCurrentLevel (levelTransform,levelIndex,GetVeseNumber(MapController.ins.levels [levelIndex].transform.name));

		stop = false;
		funCalled = true;
	}
	public void ResetMapAfterFinalSceneClip(){
		int levelIndex = 0;
		levelTransform =  MapController.ins.levels [levelIndex].transform;
		MapController.ins.ShowCurrentLevel (levelTransform,levelIndex,GetVeseNumber(MapController.ins.levels [levelIndex].transform.name));
	}
	IEnumerator GetPosition () {
		for (int i = 0; i < MapController.ins.levels.Count; i++) {
			// Once index is above 13, levels 11 through 14 are passed over in the scan.
			if (index > 13 && (i == 13 || i == 12 || i == 11 || i == 14))
				continue;
			levelTransform = MapController.ins.levels [i].transform;
			stop = false;

			// The scan ends at the first level whose first child is active, and the camera targets
			// the level before it.
			if (MapController.ins.levels[i].transform.GetChild (0).gameObject.activeInHierarchy) {
				levelTransform = MapController.ins.levels [i - 1].transform;
				break;
			}
			yield return new WaitForSeconds (0.05f);
		}
		canTapScreen = false;
		stop = false;
		funCalled = true;
	}

	void Update () {
		
		if (UIMapController.ins.menuIsActive) {
			return;
		}
		if (funCalled && Input.GetMouseButtonDown (0)&&canTapScreen) {
			stop = true;
		}

		if (stop == false) {
			Position ();
		}
	}

	void Position () {
		// A Lerp factor of 0.03 covers 3% of the remaining distance each frame, so the pan eases
		// out toward the target, with z held at -10.
		transform.position = Vector3.Lerp (new Vector3 (transform.position.x, transform.position.y, -10),
			new Vector3 (levelTransform.position.x, levelTransform.position.y, -10), 0.03f);
	}
	public int  GetVeseNumber (string vase) {
		int value=0;
		for (int i = 0; i < vase.Length; i++) {
			// "Level-12" gives 12. A name with no hyphen returns 0.
			if (vase.Substring (i, 1) == "-") {
				value = int.Parse(vase.Substring (i + 1, vase.Length - 1 - i));
				break;
			}
		}
		return value;
	}


}
