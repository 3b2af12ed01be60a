using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// A zoony's idle life on track 0: while idling, each animation that ends is followed by a random
/// idle. Stop hands the zoony to the level (select, walk, zuper highlight), ReStart gives it back.
/// A zoony whose name holds "Sleeping" sleeps until ReStart wakes it.
/// </summary>
public class ZoonyAnimation : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;

    [SpineAnimation] public List<string> idleAnimations = new List<string> { "idle_1", "idle_2", "idle_3", "idle_4", "idle_5" };
    [SpineAnimation] public string noPathAnimation = "no_path";
    [SpineAnimation] public string fallAsleepAnimation = "fall_asleep";
    [SpineAnimation] public string sleepAnimation = "sleep";

    public bool isSleeping;
    // Set by the level while a zuper highlights this zoony; its ready animation then keeps playing.
    public bool isReadyForZuper;

    bool idling;

    void Awake()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    void Start()
    {
        skeletonAnimation.state.Complete += HandleComplete;
        // What plays now (the starting or spawn animation) finishes before the first idle.
        if (name.Contains("Sleeping"))
            StartCoroutine(Slepping());
        else
            idling = true;
    }

    void HandleComplete(Spine.TrackEntry entry)
    {
        if (idling && !isReadyForZuper && entry.TrackIndex == 0)
            PlayIdle();
    }

    void PlayIdle()
    {
        skeletonAnimation.state.SetAnimation(0, idleAnimations[Random.Range(0, idleAnimations.Count)], false);
    }

    public void ReStart()
    {
        isSleeping = false;
        idling = true;
        PlayIdle();
    }

    public void Stop()
    {
        idling = false;
    }

    // The zoony shakes its head once, then idles on.
    public void NoPathAnimation()
    {
        idling = true;
        skeletonAnimation.state.SetAnimation(0, noPathAnimation, false);
    }

    public IEnumerator Slepping()
    {
        isSleeping = true;
        idling = false;
        skeletonAnimation.state.SetAnimation(0, fallAsleepAnimation, false);
        yield return new WaitForSeconds(skeletonAnimation.state.GetCurrent(0).AnimationEnd);
        // A zoony woken in the meantime stays awake.
        if (isSleeping)
            skeletonAnimation.state.SetAnimation(0, sleepAnimation, true);
    }
}
