using System.Collections;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Plays trackAnimation on track 1, over the zoony's track 0 animations, after each random wait
/// of minimumDelay to maximumDelay seconds. A sleeping zoony starts it only when woken.
/// </summary>
public class ZoonyTrackAnimation : MonoBehaviour
{
    const int TrackNumber = 1;

    [SpineAnimation] public string trackAnimation = "blink";

    public float minimumDelay = 1f;
    public float maximumDelay = 4f;

    void Start()
    {
        if (!name.Contains("Sleeping"))
            StartTrack();
    }

    public void StartTrack()
    {
        StartCoroutine(Track());
    }

    IEnumerator Track()
    {
        SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(minimumDelay, maximumDelay));
            skeletonAnimation.state.SetAnimation(TrackNumber, trackAnimation, false);
        }
    }
}
