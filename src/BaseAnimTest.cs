/*
 * After a one-second wait, plays four Spine animations once each, in sequence on track 0 of the
 * attached SkeletonAnimation; nothing repeats afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseAnimTest : MonoBehaviour
{
    Spine.Unity.SkeletonAnimation skeletonAnimation;
    [Spine.Unity.SpineAnimation]
    public string walk ="idle_2";
    [Spine.Unity.SpineAnimation]
    public string turn = "idle_3";
    [Spine.Unity.SpineAnimation]
    public string gungrab = "idle_4";
    [Spine.Unity.SpineAnimation]
    public string gunkeep = "idle_5";


    IEnumerator Start()
    {
        skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();

        if (skeletonAnimation == null) yield break;
        // The component is checked before waiting, so StartOneAnimation never runs without it.
        yield return new WaitForSeconds(1);
        StartOneAnimation();
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void StartOneAnimation ()
    {

        // Replaces the current animation; the three AddAnimation calls with delay 0 then start
        // each one when the previous ends.
        skeletonAnimation.AnimationState.SetAnimation(0, walk, false);

        skeletonAnimation.AnimationState.AddAnimation(0, turn, false, 0);
        skeletonAnimation.AnimationState.AddAnimation(0, gungrab, false, 0);

        skeletonAnimation.AnimationState.AddAnimation(0, gunkeep, false, 0);


        
    }
}
