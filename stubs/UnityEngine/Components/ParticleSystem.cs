// Stand-in for UnityEngine's ParticleSystem (engine stand-in; a play lasts a fixed time, no particles are drawn).
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // How long one play stays alive.
        const float Duration = 1f;

        public uint randomSeed { get; set; }

        [NonSerialized] float playStart = float.NegativeInfinity;
        [NonSerialized] bool wasActive;

        public bool isPlaying => Time.time < playStart + Duration;

        public void Play() { playStart = Time.time; }

        public void Stop() { playStart = float.NegativeInfinity; }

        public bool IsAlive(bool withChildren) => isPlaying;

        // Plays when its object becomes active, as Unity's default play-on-awake does.
        internal override void Sync()
        {
            if (!alive || gameObject.sleeping || gameObject.template) return;
            bool on = gameObject.activeInHierarchy;
            if (on && !wasActive) Play();
            wasActive = on;
        }

        internal override string ShowState() => "particles" + (isPlaying ? " playing" : " stopped");
    }
}
