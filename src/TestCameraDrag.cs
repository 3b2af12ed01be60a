/*
 * Pans the camera with the left mouse button and, after a fast release, lets it coast with fading
 * inertia. Dragging keeps the world point under the cursor fixed. On release, the last frame's
 * movement decides whether Swipe and SmoothTimer run each frame until smoothInertia reaches 0.
 */
using UnityEngine;

public class TestCameraDrag : MonoBehaviour
{
	Vector3 hit_position = Vector3.zero;
	Vector3 current_position = Vector3.zero;
	Vector3 camera_position = Vector3.zero;

	Vector3 lastPosition = Vector3.zero;

	bool swipe = false;

	float z;
	public float dragSpeed;
	public float initSmooth;

	float smoothInertia;

	void Start()
	{
		smoothInertia = initSmooth;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			hit_position = Input.mousePosition;
			camera_position = transform.position;
		}

        #region Left mouse button
        if (Input.GetMouseButton(0))
		{
			current_position = Input.mousePosition;
			LeftMouseDrag();
		}
        if (Input.GetMouseButtonUp(0))
        {
			smoothInertia = initSmooth;
			lastPosition = Input.mousePosition;
			Debug.Log("Hit " + Vector3.Distance(hit_position, lastPosition));
            Debug.Log(Vector3.Distance(lastPosition, current_position));

			// current_position still holds the last held frame's position, because GetMouseButton
			// is false on the release frame. A jump of over 50 pixels in that final frame starts
			// the inertia.
			if (Vector3.Distance(lastPosition, current_position) > 50)
            {
				swipe = true;
			}
            else
            {
				swipe = false;
            }
		}
        #endregion

        if(swipe)
        {
			Swipe();
			SmoothTimer();
        }
	}

	void LeftMouseDrag()
	{
		// Both screen points get a depth equal to the camera's starting y, and the offset is
		// inverted so the scene follows the cursor.
		current_position.z = hit_position.z = camera_position.y;
		Vector3 distance_in_screen = Camera.main.ScreenToWorldPoint(current_position) - Camera.main.ScreenToWorldPoint(hit_position);
		distance_in_screen *= -1f;

		Vector3 position = camera_position + distance_in_screen;

		transform.position = position;
	}

	void Swipe()
    {
		// The final frame's pixel movement in viewport units, scaled by dragSpeed and shrinking
		// with smoothInertia. Example: with initSmooth 1 the coast lasts about one second.
		Vector3 dir = Camera.main.ScreenToViewportPoint(lastPosition - current_position);

		Vector3 speed = new Vector3(dir.x * dragSpeed, dir.y * dragSpeed, 0);

		//Move camera (in the opposite direction)
		transform.Translate(speed * -1 * smoothInertia, Space.World);
	}

	/// <summary>
	/// Runs each swiping frame: smoothInertia falls from initSmooth to 0, slowing the swipe until it
	/// stops.
	/// </summary>
	void SmoothTimer()
    {
		smoothInertia -= Time.deltaTime;

        if(smoothInertia < 0)
        {
			swipe = false;
			smoothInertia = 0;
        }
	}

}
