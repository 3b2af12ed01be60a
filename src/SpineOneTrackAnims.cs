/*
 * Replays one Spine animation on track 1 forever, waiting a random delay between minimumDelay and
 * maximumDelay after each start.
 */
using UnityEngine;
using System.Collections;

public class SpineOneTrackAnims : MonoBehaviour
{
    const int TrackNumber = 1;

    [Spine.Unity.SpineAnimation]
    public string TrackAnim;

    public float minimumDelay = 0.15f;
    public float maximumDelay = 3f;

    IEnumerator Start()
    {
        var skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
        if (skeletonAnimation == null) yield break;

        while (true)
        {
            Debug.Log("start track animation");

            // Restarts the animation from its beginning, so a delay shorter than its length cuts
            // it off.
            skeletonAnimation.state.SetAnimation(TrackNumber, TrackAnim, false);


            yield return new WaitForSeconds(Random.Range(minimumDelay, maximumDelay));
        }
    }
}
