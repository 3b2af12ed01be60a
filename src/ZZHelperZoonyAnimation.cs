using Spine.Unity;
using UnityEngine;

/// <summary>
/// The helper zoony shown while a zuper is chosen. StartAnimation and EndAnimation take the
/// action state: 1 RemoveRow, 2 RemoveColumn, 3 RemoveDiagonal, 4 Multicolor, 5 EarthQuake,
/// 6 WakeUpSleeping. It plays the power's start animation, loops its idle, and after the end
/// animation hides itself unless another power was started meanwhile.
/// </summary>
public class ZZHelperZoonyAnimation : MonoBehaviour
{
    public static ZZHelperZoonyAnimation ins;

    // True from StartAnimation until the power ends or is dropped.
    public bool isEnable;

    string[] actionAnimations = { "", "remove_row", "remove_column", "remove_diagonal", "multicolor", "earthquake", "wake_up_sleeping" };

    SkeletonAnimation skeletonAnimation;

    void Awake()
    {
        ins = this;
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        skeletonAnimation.AnimationState.Complete += HandleComplete;
    }

    public void StartAnimation(int i)
    {
        isEnable = true;
        skeletonAnimation.AnimationState.SetAnimation(0, actionAnimations[i] + "_start", false);
        skeletonAnimation.AnimationState.AddAnimation(0, actionAnimations[i] + "_idle", true, 0);
    }

    public void EndAnimation(int i)
    {
        isEnable = false;
        skeletonAnimation.AnimationState.SetAnimation(0, actionAnimations[i] + "_end", false);
    }

    void HandleComplete(Spine.TrackEntry entry)
    {
        if (!isEnable && entry.Animation.Name.EndsWith("_end"))
        {
            gameObject.SetActive(false);
        }
    }
}
