// Stand-in for the Spine runtime's AnimationState, TrackEntry, Animation, Skeleton and events (no skeleton art: every animation is Animation.Length long).
using System.Collections.Generic;
using System.Text;

namespace Spine
{
    public class Animation
    {
        // There is no skeleton data, so every animation lasts this long.
        public const float Length = 1f;

        public Animation(string name) { Name = name; }

        public string Name { get; }
        public float Duration => Length;
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        // For a queued entry: the time on the previous entry's track at which this one starts.
        public float Delay { get; set; }
        // Seconds played; below 0 while an entry waits for its delay.
        public float TrackTime { get; set; }
        public float AnimationEnd => Animation.Duration;
        public TrackEntry Next { get; internal set; }

        internal string Describe()
        {
            string s = Animation.Name + (Loop ? "(loop)" : TrackTime >= AnimationEnd ? "(done)" : "");
            var queue = new List<string>();
            for (TrackEntry n = Next; n != null; n = n.Next) queue.Add(n.Animation.Name + (n.Loop ? "(loop)" : ""));
            return queue.Count > 0 ? s + " queue=[" + string.Join(",", queue) + "]" : s;
        }
    }

    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; }
    }

    public class Event
    {
        public Event(EventData data) { Data = data; }
        public EventData Data { get; }
    }

    // An event keyed in an animation of the placeholder skeleton: the animation, the event's name and its time in it.
    [System.Serializable]
    public class EventKey
    {
        public string animation;
        public string name;
        public float time;
    }

    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; }
    }

    public class Skeleton
    {
        public Skin Skin { get; private set; }
        public bool FlipX { get; set; }

        public void SetSkin(string skinName) { Skin = new Skin(skinName); }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Complete;
        // Raised for the events keyed in an animation when its track's time passes them.
        public event TrackEntryEventDelegate Event;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly EventKey[] keys;

        public AnimationState(EventKey[] keys = null) { this.keys = keys ?? new EventKey[0]; }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        // Plays the animation on the track now, dropping what played there and its queue.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Animation = new Animation(animationName), TrackIndex = trackIndex, Loop = loop };
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        // Queues the animation after the last one on the track. A delay of 0 or less starts it at the end of
        // the previous one's current pass plus the delay; a positive delay counts from the previous one's start.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.TrackTime = -delay;
                return first;
            }
            while (last.Next != null) last = last.Next;
            float d = last.Animation.Duration;
            float start = delay > 0 ? delay : (last.Loop ? d * ((int)(last.TrackTime / d) + 1) : System.Math.Max(d, last.TrackTime)) + delay;
            last.Next = new TrackEntry { Animation = new Animation(animationName), TrackIndex = trackIndex, Loop = loop, Delay = start };
            return last.Next;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count) tracks[trackIndex] = null;
        }


        // Advances every track: Complete at the end of each pass (once for an entry that does not loop), then the
        // queued entry takes over when its start time comes.
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                float before = e.TrackTime;
                e.TrackTime += delta;
                float d = e.Animation.Duration;
                foreach (EventKey key in keys)
                {
                    if (key.animation != e.Animation.Name) continue;
                    // Each pass of the animation (one unless it loops) keys the event at pass start + time.
                    for (int pass = System.Math.Max(0, (int)(before / d)); pass <= (e.Loop ? (int)(e.TrackTime / d) : 0); pass++)
                        if (before < pass * d + key.time && pass * d + key.time <= e.TrackTime)
                            Event?.Invoke(e, new Event(new EventData(key.name)));
                }
                bool completed = e.Loop ? e.TrackTime >= d && (int)(e.TrackTime / d) > (int)(before / d) : before < d && e.TrackTime >= d;
                if (completed)
                {
                    Complete?.Invoke(e);
                    if (i >= tracks.Count || tracks[i] != e) continue; // a handler set another animation
                }
                TrackEntry next = e.Next;
                if (next != null && e.TrackTime >= next.Delay)
                {
                    next.TrackTime = e.TrackTime - next.Delay;
                    tracks[i] = next;
                }
            }
        }

        internal string Describe()
        {
            var s = new StringBuilder();
            for (int i = 0; i < tracks.Count; i++)
                if (tracks[i] != null) s.Append(" track" + i + "=" + tracks[i].Describe());
            return s.ToString();
        }
    }
}
