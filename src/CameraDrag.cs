using UnityEngine;

/// <summary>
/// Pans the camera with one finger or the mouse and pinch-zooms with two touches. A quick
/// tap-release starts a flick whose strength decays over initSmooth seconds.
/// </summary>
public class CameraDrag:MonoBehaviour
{
	public float dragSpeed;
	Vector3 dragOrigin, firstOrigin, lastOrigin;
	public float initSmooth;
	float smoothInertia;
	Vector3 pos, move, lastPosition;
	public float checkDraggingTimer;
	float draggingTimer;
	Camera camera;
	public float minZoom, maxZoom;
	Vector3 startMousePos;
	bool up, upDragging;
	[HideInInspector]
	public float perspectiveZoomSpeed = 0.5f;//zoom speed for perspective camera
	public float orthoZoomSpeed = 0.01f;//zoom speed for orthographic camera
	Vector3 firstOriginDragging,
 lastTransform;
	private float hlodTimer=1;
	void Start ()
	{
		smoothInertia = initSmooth;
		camera = GetComponent<Camera> ();
	}
	void Update ()
	{

		// While a map menu is open or the map has switched, neither pan nor zoom runs.
		if (UIMapController.ins.menuIsActive) {
			return;
		}
		if (MapController.ins.switched)
			return;
		// Exactly two touches zoom. Any other count, including zero in the editor, goes through
		// mouse-button dragging.
		if (Input.touchCount == 2)
			Zooming ();
		else
			Dragging ();
	}
	void SmoothTimer ()
	{
		smoothInertia -= Time.deltaTime;
	}
	void HoldTimer(){
		Debug.Log ("hlodTimer : "+hlodTimer);
		if (hlodTimer > 0) {
			hlodTimer -= Time.deltaTime;
		} else {
			Debug.Log ("Timer End");
		}
	}
	void Dragging ()
	{
		if (Input.GetMouseButtonDown (0)) {
			startMousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			startMousePos.z = 0;
			up = false;
			firstOrigin = Input.mousePosition;

		}
		if (Input.GetMouseButton (0)) {
			draggingTimer += Time.deltaTime;
			if (draggingTimer <= checkDraggingTimer) {
				startMousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				startMousePos.z = 0;
			}

		}	
		if (Input.GetMouseButtonUp (0)) {
			// A release held longer than checkDraggingTimer cancels inertia. Only shorter presses
			// start a flick from firstOrigin to lastOrigin.
			if (draggingTimer > checkDraggingTimer) {
				smoothInertia = 0;
			} else {
				smoothInertia = initSmooth;
				up = true;
				lastOrigin = Input.mousePosition;
			}
			draggingTimer = 0;
		}

		if (up) {
			if (smoothInertia > 0) {
				SmoothTimer ();
			} else {
				smoothInertia = 0;
				up = false;
			}	
			// The pixel delta becomes a viewport fraction, so flick length ignores resolution.
			// With a full-screen camera, a 540 px swipe on a 1080 px wide screen gives x 0.5,
			// times dragSpeed.
			pos = Camera.main.ScreenToViewportPoint (lastOrigin) - Camera.main.ScreenToViewportPoint (firstOrigin);
			move = new Vector3 (pos.x * dragSpeed, pos.y * dragSpeed, 0);
			// Moves opposite to the finger so the map follows it. The step shrinks each frame with
			// the remaining inertia.
			transform.Translate (move * -1 * smoothInertia, Space.World);
		}
		if (upDragging) {
			if (smoothInertia > 0) {
				SmoothTimer ();
			} else {
				smoothInertia = 0;
				upDragging = false;
			}	
			pos = Camera.main.ScreenToViewportPoint (lastOrigin - firstOriginDragging);
			move = new Vector3 (pos.x * dragSpeed, pos.y * dragSpeed, 0);
			transform.Translate (move * -1 * smoothInertia, Space.World);
		}

	}
	void Swipe ()
	{
		if (Input.GetMouseButtonDown (0)) {
			
			firstOrigin = Input.mousePosition;
			return;

		}
		if (Input.GetMouseButtonUp (0)) {
		}
		if (smoothInertia > 0) {
			SmoothTimer ();
		} else {
			smoothInertia = 0;

		}
		if (Input.GetMouseButton (0)) {
			 
			draggingTimer += Time.deltaTime;
			if (draggingTimer > checkDraggingTimer) {
				Debug.Log ("test1");
				if (smoothInertia > 0) {
					SmoothTimer ();
				} else {
					smoothInertia = 0;

				}
				transform.Translate (move * -1 * smoothInertia, Space.World);
				return;

			}
			lastOrigin = Input.mousePosition;
			smoothInertia = initSmooth;
		}	
		pos = Camera.main.ScreenToViewportPoint (lastOrigin - firstOrigin);
		move = new Vector3 (pos.x * dragSpeed, pos.y * dragSpeed, 0);
		transform.Translate (move * -1 * smoothInertia, Space.World);
	}

	/// <summary>
	/// Fingers moving closer give a positive difference and zoom out. A gap shrinking from 300 to
	/// 280 px adds 20 * 0.01 = 0.2 to orthographicSize.
	/// </summary>
	void Zooming ()
	{
		// Store both touches.  
		Touch touchZero = Input.GetTouch (0);
		Touch touchOne = Input.GetTouch (1);

		// Find the position in the previous frame of each touch.
		Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
		Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

		// Find the magnitude of the vector (the distance) between the touches in each frame.
		float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
		float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

		// Find the difference in the distances between each frame.
		float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

		if (camera.orthographic) {
			// ... change the orthographic size based on the change in distance between the touches.
			camera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

			// Keep the orthographic size between the zoom limits.
			camera.orthographicSize = Mathf.Clamp (camera.orthographicSize, minZoom, maxZoom);
		} else {
			// Otherwise change the field of view based on the change in distance between the touches.
			camera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;

			// Clamp the field of view to make sure it's between 0 and 180.
			camera.fieldOfView = Mathf.Clamp (camera.fieldOfView, 0.1f, 179.9f);
		}
	}
}
