/*
 * Plays a random Spine animation on this object's SkeletonGraphic. It first picks a random group
 * from gnoodiAnimationList, then a random entry in that group, and plays that entry on track 0
 * with its loop flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

public class GnoodiAnimation : MonoBehaviour
{
	public static GnoodiAnimation ins;
    SkeletonGraphic skeletonGraphic;
	public List<GnoodiAnimationList> gnoodiAnimationList;

	void Awake(){
		ins = this;
	}

	public void StartAnimation(){
		skeletonGraphic = GetComponent<SkeletonGraphic> ();
		// The int overload of Random.Range excludes its upper bound, so both indices fall within
		// their lists' counts.
		int groupIndex = Random.Range (0, gnoodiAnimationList.Count);
		int animationIndex = Random.Range (0, gnoodiAnimationList[groupIndex].animation.Count);
		skeletonGraphic.AnimationState.SetAnimation (0, gnoodiAnimationList [groupIndex].animation[animationIndex].animationGnoodi, gnoodiAnimationList [groupIndex].animation [animationIndex].loop);
	}
}

[System.Serializable]
public class GnoodiAnimationList{
	public List<SpecialAnimation> animation;
}
[System.Serializable]
public class SpecialAnimation{
	/// <summary>
	/// The attribute lets the inspector pick this name from the skeleton's animations.
	/// </summary>
	[SpineAnimation ()]
	public string animationGnoodi;
	public bool loop;
}
