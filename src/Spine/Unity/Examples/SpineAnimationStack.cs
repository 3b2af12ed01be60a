/*
 * Loops a Spine sequence on track 0 forever. The startup animation plays once with the show
 * animation queued to loop after it, and after runWalkDuration seconds the end animation replaces
 * both, followed by a half-second pause.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity.Examples
{
    public class SpineAnimationStack : MonoBehaviour
    {
        [SpineAnimation("", "", true)]
        public string StartupName;

        [SpineAnimation("", "", true)]
        public string ZZShowName;

        [SpineAnimation("", "", true)]
        public string EndName;

        [SpineEvent("", "", true)]
        public string test;

        SkeletonAnimation skeletonAnimation;
        public AnimationState spineAnimationState;
        public Skeleton skeleton;

        public float runWalkDuration = 15;

        void Start()
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
            spineAnimationState = skeletonAnimation.AnimationState;
            skeleton = skeletonAnimation.Skeleton;

            // Needs a SkeletonAnimation on the same GameObject, since the coroutine uses the state
            // cached just above.
            StartCoroutine(DoDemoRoutine());
        }

        IEnumerator DoDemoRoutine()
        {
            while (true)
            {
                spineAnimationState.SetAnimation(0, StartupName, false);

                spineAnimationState.AddAnimation(0, ZZShowName, true, 0);

                // Counted from when the startup animation was set, so a startup longer than
                // runWalkDuration is cut off by the end animation.
                yield return new WaitForSeconds(runWalkDuration);

                spineAnimationState.SetAnimation(0, EndName, false);

                yield return new WaitForSeconds(.5f);
            }
        }


    }

}
