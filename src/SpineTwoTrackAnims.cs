/*
 * Replays one Spine animation on track 2 forever, with a random wait between minimumDelay and
 * maximumDelay after each start.
 */
using UnityEngine;
using System.Collections;

public class SpineTwoTrackAnims : MonoBehaviour
{
    /// <summary>
    /// Higher Spine tracks are applied over lower ones, so this layers above tracks 0 and 1.
    /// </summary>
    const int TrackNumber = 2;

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
            skeletonAnimation.state.SetAnimation(TrackNumber, TrackAnim, false);


            yield return new WaitForSeconds(Random.Range(minimumDelay, maximumDelay));
        }
    }
}
