/*
 * Drives a Spine SkeletonAnimation for a walking character and plays footstep sounds. SetAnimation
 * maps a direction code to a walk animation: left is shown as the right walk mirrored by FlipX,
 * and any code outside 0 to 3 selects InitAnimation. Start subscribes HandleEvent to the
 * skeleton's events, so the foot1 and foot2 events trigger footstep clips from SoundManager.ins.
 */
using Spine.Unity;
using UnityEngine;

public class ZoonyMovementAnimation : MonoBehaviour
{
    public static ZoonyMovementAnimation ins;

    public AudioSource audioSource;

    [SpineAnimation] public string InitAnimation;
    
    [SpineAnimation] public string animWalkDown;
    [SpineAnimation] public string animWalkUp;
    [SpineAnimation] public string animWalkRight;
 
    [SpineEvent] public string foot1;   /// Направо
    [SpineEvent] public string foot2;   /// Налево

 
    private SkeletonAnimation skeletonAnimation;

    public float moveSpeed = 3f;

    
    private void Awake()
    {
        // Each Awake overwrites ins, so with several instances the last one awakened is the one
        // reached through it.
        ins = this;
    }

    void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();

        skeletonAnimation.state.Event += HandleEvent;
    }

    public void SetAnimation(int direction)
    {
        // SetAnimation can run before Start has cached the component, so it is fetched on demand
        // here too.
        if (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }

        // Each case returns early when the requested look is already showing; otherwise it sets
        // the animation name and the flip. Example: calling with 1 twice in a row changes the
        // animation once and then just returns.
        switch (direction)
        {
            case 0 /*RIGHT*/:

                if (skeletonAnimation.AnimationName == animWalkRight && !skeletonAnimation.skeleton.FlipX)
                {
                    return;
                }
                else
                {
                    skeletonAnimation.AnimationName = animWalkRight;
                    skeletonAnimation.skeleton.FlipX = false;        /// Чтобы флипнуть спрайт ( RIGHT = RIGHT; LEFT = RIGHT + FLIP )
                }
                break;
            case 1 /*LEFT*/:

                // Left is recognised only as the right walk with FlipX set, so switching between
                // right and left changes just the flip.
                if (skeletonAnimation.AnimationName == animWalkRight && skeletonAnimation.skeleton.FlipX)
                {
                    return;
                }
                else
                {
                    skeletonAnimation.AnimationName = animWalkRight;
                    skeletonAnimation.skeleton.FlipX = true;
                }
                break;
            case 2 /*UP*/:
                
                if (skeletonAnimation.AnimationName == animWalkUp)
                {
                    return;
                }
                else
                {
                    skeletonAnimation.AnimationName = animWalkUp;
                    skeletonAnimation.skeleton.FlipX = false;
                }
                break;
            case 3 /*DOWN*/:
                
                if (skeletonAnimation.AnimationName == animWalkDown)
                {
                    return;
                }
                else
                {
                    skeletonAnimation.AnimationName = animWalkDown;
                    skeletonAnimation.skeleton.FlipX = false;
                }
                break;
            default:
                // FlipX is left as it was, so idling after walking left stays mirrored.
                if (skeletonAnimation.AnimationName == InitAnimation)
                {
                    return;
                }
                else
                {
                    skeletonAnimation.AnimationName = InitAnimation;
                }
                break;
        }
    }

    void HandleEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        // Footstep clips play only while SoundManager.ins.GetSound is false.
        if (e.Data.Name == foot1 && !SoundManager.ins.GetSound)
        {
            audioSource.PlayOneShot(SoundManager.ins.rightFootMove);
        }

        if (e.Data.Name == foot2 && !SoundManager.ins.GetSound)
        {
            audioSource.PlayOneShot(SoundManager.ins.leftFootMove);
        }
    }

    #region ChangeMixerEffect

    public void ChangeAudioMixerGroupToMovement()   
    {
    }
    
    public void ChangeAudioMixerGroupToZoony()
    {
        // Invoke finds the method by its string name one second later, so renaming
        // ChangeAudioMixerGroupToZoonyInvoke breaks this call without a compile error.
        Invoke("ChangeAudioMixerGroupToZoonyInvoke", 1f);
    }
    
    private void ChangeAudioMixerGroupToZoonyInvoke()
    {
    }

    #endregion
    
}
