/*
 * Every three seconds, plays the gunkeep animation once on track 1 of the attached
 * SkeletonAnimation, layered over track 0.
 */
using UnityEngine;
using System.Collections;

namespace Spine.Unity.Examples {
	public class TrackTesting : MonoBehaviour {    
		SkeletonAnimation skeletonAnimation;
		[SpineAnimation]
		public string walk = "BaseAnim";
		[SpineAnimation]
		public string turn = "BaseAnim2";
		[SpineAnimation]
		public string gungrab = "Track";
		[SpineAnimation]
		public string gunkeep = "Track2";


		void Start () {
			// There is no null check, so a missing component makes the coroutine throw at the
			// first SetAnimation.
			skeletonAnimation = GetComponent<SkeletonAnimation>();
			StartCoroutine(GunGrabRoutine());
		}

		IEnumerator GunGrabRoutine () {
			while (true) {
				// Range(3f, 3f) always returns 3, so the interval is fixed.
				yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 3f));
				skeletonAnimation.AnimationState.SetAnimation(1, gunkeep, false);
			}


		}
	}
}
