/*
 * Variant of SpineObjectAnimation that keeps the same timer, special-group and loop-delay fields.
 * Its start always plays the chosen category's first animation and hooks TestComplete, which steps
 * through that category in order and wraps around. HandleComplete and LoopingAnimation repeat the
 * main class's random base and special selection. Debug logs mark the start and each special-group
 * pick.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class SpineObjectAnimationTest : MonoBehaviour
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

	bool loopDone = true;

    /// <summary>
    /// Position in the chosen category for TestComplete's in-order playback.
    /// </summary>
    private int indexTest;

	IEnumerator Start()
	{
		skeletonAnimation = GetComponent<SkeletonAnimation>();

		if (skeletonAnimation == null)
		{
			yield break;
		}

		yield return new WaitForSeconds(1);

		if (idleBase.Count > 0)
		{
			indexOfCategory = Random.Range(0, idleBase.Count);

			// Both branches call StartOneAnimation, so the entry count does not change how
			// playback starts.
			if (idleBase[indexOfCategory].objectIdleAnim.Count > 1)
			{
                StartOneAnimation();
			}
			else
			{
				StartOneAnimation();
			}

			if (specialIdle.Count > 0)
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
			if (timer > 0)
			{
				timer -= Time.deltaTime;
			}

			// When the timer expires, a special group is picked once; startTimer stays false until
			// HandleComplete plays a base idle.
			if (timer <= 0)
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

				if (specialIdle[indexOfSpecialIdel].objectIdleAnim[indexOfSpecialChildren].loop == true)
				{
					loopDone = false;
					StartCoroutine(LoopingAnimation(Random.Range(specialIdle[indexOfSpecialIdel].objectIdleAnim[indexOfSpecialChildren].minimumDelay, specialIdle[indexOfSpecialIdel].objectIdleAnim[indexOfSpecialChildren].maximumDelay)));
				}
				else
				{
					loopDone = true;
				}

				// Advances through the special group; when the index reaches the count, the
				// sequence ends and a fresh random timer is set.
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
				if (specialIdle.Count > 0)
				{
					startTimer = true;
				}
				indexOfCategory = Random.Range(0, idleBase.Count);
				int randomIdleIndex = Random.Range(0, idleBase[indexOfCategory].objectIdleAnim.Count);

				skeletonAnimation.state.SetAnimation(0, idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].idleAnimation, idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].loop);

				if (idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].loop == true)
				{
					loopDone = false;
					StartCoroutine(LoopingAnimation(Random.Range(idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].minimumDelay, idleBase[indexOfCategory].objectIdleAnim[randomIdleIndex].maximumDelay)));
				}
				else
				{
					loopDone = true;
				}
			}
		}
	}

	/// <summary>
	/// Holds off HandleComplete switches for randomTime seconds while a looping animation repeats,
	/// then releases them and clears skeletonAnimation.loop.
	/// </summary>
	IEnumerator LoopingAnimation(float randomTime)
	{
		yield return new WaitForSeconds(randomTime);

		loopDone = true;
		skeletonAnimation.loop = false;
	}

	/// <summary>
	/// Plays entry 0 of the category and subscribes TestComplete; a category with no entries would
	/// throw here.
	/// </summary>
	void StartOneAnimation()
	{
        Debug.Log("SpineObjectAnimationTest : StartOneAnimation");

		skeletonAnimation.state.SetAnimation(0, idleBase[indexOfCategory].objectIdleAnim[0].idleAnimation, idleBase[indexOfCategory].objectIdleAnim[0].loop);
        indexTest = 0;

        skeletonAnimation.state.Complete += TestComplete;
	}

    /// <summary>
    /// Moves to the next entry on each completion and wraps to 0 at the end. Example: with three
    /// entries the order is 0, 1, 2, 0, 1 and so on, and with one entry it replays entry 0 each
    /// time.
    /// </summary>
    private void TestComplete(Spine.TrackEntry entry)
    {
        indexTest++;

        if(indexTest == idleBase[indexOfCategory].objectIdleAnim.Count)
        {
            indexTest = 0;
        }

        skeletonAnimation.state.SetAnimation(0, idleBase[indexOfCategory].objectIdleAnim[indexTest].idleAnimation, idleBase[indexOfCategory].objectIdleAnim[indexTest].loop);
    }

    void GetIndexOfCurrentSpecialChild()
	{
        Debug.Log("SpineObjectAnimationTest : GetIndexOfCurrentSpecialChild");

        indexOfSpecialIdel = Random.Range(0, specialIdle.Count);
		countOfSpecialChildren = specialIdle[indexOfSpecialIdel].objectIdleAnim.Count;
		indexOfSpecialChildren = 0;
	}
}

/// <summary>
/// Serializable mirrors of ObjectIdleBase and ObjectIdleAnimation with the same fields.
/// </summary>
[System.Serializable]
public class ObjectIdleBaseTest
{
	public List<ObjectIdleAnimation> objectIdleAnim;
}

[System.Serializable]
public class ObjectIdleAnimationTest
{
	[SpineAnimation("", "", true)]
	public string idleAnimation;
	public bool loop;
	public float minimumDelay = 1;
	public float maximumDelay = 3;
}
