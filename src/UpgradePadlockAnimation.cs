using Spine.Unity;
using UnityEngine;

/// <summary>
/// The padlock over a locked zuper on the upgrade panel: it hangs shut, and breaks open once when
/// the zuper is unlocked.
/// </summary>
public class UpgradePadlockAnimation : MonoBehaviour
{
    [SpineAnimation] public string lockedAnimation = "Locked";
    [SpineAnimation] public string openAnimation = "Open";

    public void SetLockedAnimation()
    {
        GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, lockedAnimation, true);
    }

    public void SetNewUnlockedAnimation()
    {
        GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, openAnimation, false);
    }
}
