/*
 * Plays the looping success animation that matches a star count on track 0 of this object's
 * SkeletonGraphic.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

public class GnoodiAnimationSuccess : MonoBehaviour
{
    public static GnoodiAnimationSuccess ins;
    SkeletonGraphic skeletonGraphic;

    [SpineAnimation]
    public string oneStar;

    [SpineAnimation]
    public string twoStars;

    [SpineAnimation]
    public string threeStars;

    void Awake()
    {
        ins = this;
    }

    // Use this for initialization
    void Start()
    {
        skeletonGraphic = GetComponent<SkeletonGraphic>();
    }

    public void StartAnimation(int stars)
    {
        // The component is fetched again here, so this works even when called before Start.
        skeletonGraphic = GetComponent<SkeletonGraphic>();
        Debug.Log("StartAnimation");

        // For example, 2 plays twoStars. Values other than 1, 2 or 3 match no case and leave the
        // current animation running.
        switch (stars)
        {
            case 1:
                skeletonGraphic.AnimationState.SetAnimation(0, oneStar, true);
                break;
            case 2:
                skeletonGraphic.AnimationState.SetAnimation(0, twoStars, true);
                break;
            case 3:
                skeletonGraphic.AnimationState.SetAnimation(0, threeStars, true);
                break;
        }
    }
}
