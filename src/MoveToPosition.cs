/*
 * Each frame moves this object in a straight line toward target at speed units per second, in
 * world space.
 */
using UnityEngine;

public class MoveToPosition : MonoBehaviour
{
    public Transform target;
    public float speed = 3.0f;

    void Update()
    {
        Vector3 direction = target.position - transform.position;
        float distanceThisFrame = speed * Time.deltaTime;
        float distance = direction.magnitude;
        direction = direction.normalized;

        // Stops overshoot: at speed 3 and deltaTime 0.5, a 1.5 step is cut to 0.4 when the target
        // is 0.4 away.
        if (distanceThisFrame > distance)
            distanceThisFrame = distance;

        transform.Translate(direction * distanceThisFrame, Space.World);
    }
}
