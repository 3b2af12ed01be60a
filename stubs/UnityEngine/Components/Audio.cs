// Stand-in for UnityEngine's AudioClip and AudioSource (engine stand-in; no sound output, playing is recorded).
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Unity reads the length from the sound data; here the asset data may set it.
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        AudioClip playing;
        float playStart;
        AudioClip lastOneShot;
        float oneShotEnd = float.NegativeInfinity;

        // A played clip plays for its length (or for ever when looping); a one-shot for its length.
        public bool isPlaying =>
            playing != null && (loop || Time.time < playStart + playing.length) || Time.time < oneShotEnd;

        public void Play() { playing = clip; playStart = Time.time; }

        public void Stop() { playing = null; oneShotEnd = float.NegativeInfinity; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            lastOneShot = clip;
            oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length);
        }

        internal override string ShowState() =>
            "audio clip=" + ComponentShow.Name(clip) + (isPlaying ? " playing" : "") + (loop ? " loop" : "")
            + (mute ? " mute" : "") + (volume != 1f ? " volume=" + ComponentShow.F(volume) : "")
            + (lastOneShot != null ? " lastOneShot=" + lastOneShot.name : "") + ComponentShow.Off(this);
    }
}
