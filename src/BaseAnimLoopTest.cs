/*
 * Repeatedly chains nine inspector-named Spine animations on track 0, each playing once, then
 * waits a random delay before starting the chain again. SetAnimation replaces whatever is playing
 * and drops queued entries, so a delay shorter than the whole chain cuts it off and restarts it
 * from the first animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BaseAnimLoopTest : MonoBehaviour {

    const int TrackNumber = 0;

    [Spine.Unity.SpineAnimation]
    public string BaseAnimOne;

    [Spine.Unity.SpineAnimation]
    public string BaseAnimTwo;

    [Spine.Unity.SpineAnimation]
    public string BaseAnimthree;

    [Spine.Unity.SpineAnimation]
    public string BaseAnimFour;

    [Spine.Unity.SpineAnimation]
    public string BaseAnimFive;

    [Spine.Unity.SpineAnimation]
    public string BaseAnimSix;

    [Spine.Unity.SpineAnimation]
    public string BaseAnimSeven;

    [Spine.Unity.SpineAnimation]
    public string BaseAnimEight;

    [Spine.Unity.SpineAnimation]
    public string BaseAnimNine;


    public float minimumDelay = 0.15f;
    public float maximumDelay = 3f;
    

    IEnumerator Start()
    {
        var skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
        // Without a SkeletonAnimation the coroutine ends and nothing plays.
        if (skeletonAnimation == null) yield break;

        while (true)
        {
            skeletonAnimation.state.SetAnimation(TrackNumber, BaseAnimOne, false);
            // A delay of 0 queues each entry to start when the previous one finishes.
            skeletonAnimation.state.AddAnimation(TrackNumber, BaseAnimTwo, false, 0f);
            skeletonAnimation.state.AddAnimation(TrackNumber, BaseAnimthree, false, 0f);
            skeletonAnimation.state.AddAnimation(TrackNumber, BaseAnimFour, false, 0f);
            skeletonAnimation.state.AddAnimation(TrackNumber, BaseAnimFive, false, 0f);
            skeletonAnimation.state.AddAnimation(TrackNumber, BaseAnimSix, false, 0f);
            skeletonAnimation.state.AddAnimation(TrackNumber, BaseAnimSeven, false, 0f);
            skeletonAnimation.state.AddAnimation(TrackNumber, BaseAnimEight, false, 0f);
            skeletonAnimation.state.AddAnimation(TrackNumber, BaseAnimNine, false, 0f);

            // Float Range, so with the defaults the wait falls between 0.15 and 3 seconds.
            yield return new WaitForSeconds(Random.Range(minimumDelay, maximumDelay));
        }
    }

}
