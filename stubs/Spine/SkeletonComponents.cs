// Stand-in for spine-unity's SkeletonRenderer, SkeletonAnimation, SkeletonGraphic and inspector attributes (no mesh drawn; tracks advance on the frame loop).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public string initialSkinName;
        // The events keyed in the placeholder skeleton's animations.
        public EventKey[] eventKeys;
        [System.NonSerialized] public Skeleton skeleton;
        [System.NonSerialized] public bool valid;

        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

        public virtual void Awake() { Initialize(false); }

        // Builds the skeleton with the initial skin; overwrite rebuilds a valid one.
        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            skeleton = new Skeleton();
            if (!string.IsNullOrEmpty(initialSkinName)) skeleton.SetSkin(initialSkinName);
            valid = true;
        }

        internal override string ShowState() =>
            "spine" + (skeleton?.Skin != null ? " skin=" + skeleton.Skin.Name : "") + (skeleton != null && skeleton.FlipX ? " flipX" : "");
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [System.NonSerialized] public AnimationState state;
        // The starting animation and whether it (and AnimationName's later ones) loop.
        [SerializeField] string _animationName;
        public bool loop;
        public float timeScale = 1f;

        public AnimationState AnimationState { get { Initialize(false); return state; } }

        // The animation on track 0. Setting the one already playing with the same loop does not restart it.
        public string AnimationName
        {
            get { TrackEntry e = AnimationState.GetCurrent(0); return e?.Animation.Name; }
            set
            {
                TrackEntry e = AnimationState.GetCurrent(0);
                if (e != null && e.Animation.Name == value && e.Loop == loop) return;
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = new AnimationState(eventKeys);
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }

        public void Update() { AnimationState.Update(Time.deltaTime * timeScale); }

        internal override string ShowState() => base.ShowState() + state?.Describe();
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        [System.NonSerialized] AnimationState state;

        public AnimationState AnimationState
        {
            get
            {
                if (state == null)
                {
                    // Built without eventKeys, so this component's tracks never raise Event,
                    // unlike the runtime, where events keyed in the skeleton data fire for a
                    // SkeletonGraphic too.
                    state = new AnimationState();
                    if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
                }
                return state;
            }
        }

        public void Awake() { _ = AnimationState; }

        public void Update() { AnimationState.Update(Time.deltaTime * timeScale); }

        internal override string ShowState() => "spine" + state?.Describe();
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SpineAnimation : System.Attribute
    {
        /// <summary>
        /// Every argument is dropped; spine-unity's attribute keeps them for its inspector
        /// drop-down, which has no effect at run time either.
        /// </summary>
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SpineEvent : System.Attribute
    {
        public SpineEvent(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false, bool audioOnly = false) { }
    }
}
