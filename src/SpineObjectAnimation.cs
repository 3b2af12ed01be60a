/*
 * Plays random idle animations on a Spine skeleton, with occasional special sequences. One second
 * after start it picks a random idle category and hooks HandleComplete to Spine's Complete event.
 * Each completion then starts either a random base idle or the next step of a chosen special
 * group. Update counts down a random timer between minTime and maxTime and picks the special group
 * when it runs out. The flags startTimer, startSpecialAnimation, endOfSpecialAnimation and
 * loopDone carry this state between Update, HandleComplete and LoopingAnimation.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpineObjectAnimation : MonoBehaviour
{
	SkeletonAnimation skeletonAnimation;
	
	int indexOfCategory;
	
	int indexOfSpecialIdel;
	int countOfSpecialChildren;
	int indexOfSpecialChildren;

	[Header("Time to get spec anim")]
	public float minTime;
	public float maxTime;

	[Header("Idel Base")]
	public List<ObjectIdleBase> idleBase;
	[Header("Special Idle")]
	public List<ObjectIdleBase> specialIdle;

	public float timer;

	bool startTimer;
	bool startSpecialAnimation;
	bool stop;

	bool endOfSpecialAnimation = true;

	/// <summary>
	/// False while a looping animation must keep playing; HandleComplete ignores Complete events
	/// until LoopingAnimation sets it back.
	/// </summary>
	bool loopDone = true;
	
	IEnumerator Start()
	{
		skeletonAnimation = GetComponent<SkeletonAnimation>();

		if(skeletonAnimation == null)
        {
			yield break;
        }

		yield return new WaitForSeconds(1);

		
		if(idleBase.Count > 0)
        {	
			indexOfCategory = Random.Range(0, idleBase.Count);

			// With more than one entry only the handler is hooked, so the first idle change waits
			// for the animation already on track 0 to complete.
			if(idleBase[indexOfCategory].objectIdleAnim.Count > 1)
            {
				skeletonAnimation.state.Complete += HandleComplete; 
			}	
            else
            {
				StartOneAnimation();
            }
			
			if(specialIdle.Count > 0)
            {
				timer = Random.Range(minTime, maxTime);
				startTimer = true;
			}
        }

	}

    private void Update()
    {
        if (startTimer)
        {
			if(timer > 0)
            {
				timer -= Time.deltaTime;
            }

			// The special group is picked only once per sequence; HandleComplete sets
			// endOfSpecialAnimation again after the group's last step.
			if(timer <= 0)
            {
				startSpecialAnimation = true;

				if (endOfSpecialAnimation)
				{
					if (specialIdle.Count > 0)
					{
						GetIndexOfCurrentSpecialChild();
						endOfSpecialAnimation = false;
					}
				}

				timer = 0;
				startTimer = false;
			}
        }
    }

    void HandleComplete(Spine.TrackEntry entry)
	{
		if (loopDone)
		{
			if (startSpecialAnimation)
			{	
				skeletonAnimation.state.SetAnimation(0, specialIdle[indexOfSpecialIdel].objectIdleAnim[indexOfSpecialChildren].idleAnimation, specialIdle[indexOfSpecialIdel].objectIdleAnim[indexOfSpecialChildren].loop);

				if(specialIdle[indexOfSpecialIdel].objectIdleAnim[indexOfSpecialChildren].loop == true)
                {
					loopDone = false;
					StartCoroutine(LoopingAnimation(Random.Range(specialIdle[indexOfSpecialIdel].objectIdleAnim[indexOfSpecialChildren].minimumDelay, specialIdle[indexOfSpecialIdel].objectIdleAnim[indexOfSpecialChildren].maximumDelay)));
				}
				else
                {
					loopDone = true;
				}

				// Steps through the group in order. Example: three entries play at indices 0, 1
				// and 2 on three completions, and after the third the index equals the count, so
				// the sequence ends and a new timer is drawn. That timer only counts down once a
				// base idle sets startTimer again.
				indexOfSpecialChildren++;

				if (countOfSpecialChildren == indexOfSpecialChildren)
				{
					
					endOfSpecialAnimation = true;
					timer = Random.Range(minTime, maxTime);
					startSpecialAnimation = false;

				}
			}
            else
            {
				if(specialIdle.Count > 0)
                {
					startTimer = true;
				}
				// The int overload of Random.Range excludes its upper bound, so both indices stay
				// in range; a category with no entries would throw when indexed.
				indexOfCategory = Random.Range(0, idleBase.Count);
				int randomIdleIndex = Random.Range(0, idleBase[indexOfCategory].objectIdleAnim.Count);

				skeletonAnimation.state.SetAnimation(0, idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].idleAnimation, idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].loop);

				if(idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].loop == true)
                {
					loopDone = false;
					StartCoroutine(LoopingAnimation(Random.Range(idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].minimumDelay, idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].maximumDelay)));
                } else {
					loopDone = true;
				}



			}
		}
	}

	/// <summary>
	/// Spine raises Complete at the end of each loop pass, and until this delay ends those passes
	/// are ignored. Example: the default delays 1 and 3 let a looping idle run for 1 to 3 seconds
	/// before the next pass end can switch it.
	/// </summary>
	IEnumerator LoopingAnimation(float randomTime)
    {
		yield return new WaitForSeconds(randomTime);

		loopDone = true;
		skeletonAnimation.loop = false;
    }

	/// <summary>
	/// Starts an idle directly when the category has at most one entry, then hooks HandleComplete
	/// for later switches.
	/// </summary>
	void StartOneAnimation()
    {
		int randomIdleIndex = Random.Range(0, idleBase[indexOfCategory].objectIdleAnim.Count);
		skeletonAnimation.state.SetAnimation(0, idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].idleAnimation, idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].loop);
		skeletonAnimation.state.Complete += HandleComplete;
	}

	/// <summary>
	/// Picks a random special group and restarts its step index at 0.
	/// </summary>
	void GetIndexOfCurrentSpecialChild()
    {
		indexOfSpecialIdel = Random.Range(0, specialIdle.Count);
		countOfSpecialChildren = specialIdle[indexOfSpecialIdel].objectIdleAnim.Count;
		indexOfSpecialChildren = 0;
    }
}

[System.Serializable]
public class ObjectIdleBase
{
	public List<ObjectIdleAnimation> objectIdleAnim;
}

[System.Serializable]
public class ObjectIdleAnimation
{
	[SpineAnimation("", "", true)]
	public string idleAnimation;
	/// <summary>
	/// When true, the animation repeats for a random time between minimumDelay and maximumDelay
	/// seconds before another one may replace it.
	/// </summary>
	public bool loop;
	public float minimumDelay = 1;
	public float maximumDelay = 3;
}
