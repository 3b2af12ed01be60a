/*
 * Plays one randomly chosen fail animation, looping, on track 0 of this object's SkeletonGraphic.
 * It does nothing when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

public class GnoodiAnimationFail : MonoBehaviour
{
    public static GnoodiAnimationFail ins;
    SkeletonGraphic skeletonGraphic;

    [SpineAnimation]
    public List<string> gnoodiAnimationFail;

    void Awake()
    {
        ins = this;
    }

    // Use this for initialization
    void Start()
    {
        skeletonGraphic = GetComponent<SkeletonGraphic>();
    }

    public void StartAnimation()
    {
        // The component is fetched again here, so StartAnimation also works when called before
        // Start has run.
        skeletonGraphic = GetComponent<SkeletonGraphic>();
        Debug.Log("StartAnimation");
        if (gnoodiAnimationFail.Count <= 0)
            return;
        // The int range excludes Count, so value is always a valid index.
        int value = Random.Range(0, gnoodiAnimationFail.Count);
        Debug.Log("index = " + value);
        skeletonGraphic.AnimationState.SetAnimation(0, gnoodiAnimationFail[value], true);
    }
}
