using Spine.Unity;
using UnityEngine;

/// <summary>
/// A zuper zoony on the upgrade panel: locked, unlocked, or being unlocked right now (the unlock
/// animation once, then the unlocked idle).
/// </summary>
public class UpgradeZoonyAnimation : MonoBehaviour
{
    [SpineAnimation] public string lockedAnimation = "Locked";
    [SpineAnimation] public string unlockAnimation = "Unlock";
    [SpineAnimation] public string unlockedAnimation = "Idle02";

    public void ShowLockedAnimation()
    {
        GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, lockedAnimation, true);
    }

    public void ShowUnLockedZuperAnimation()
    {
        GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, unlockedAnimation, true);
    }

    public void SetUnLockedZuperAnimation()
    {
        GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, unlockAnimation, false);
        GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, unlockedAnimation, true, 0);
    }
}
