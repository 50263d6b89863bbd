// Stand-in for UnityEngine (the Unity engine, not rebuilt): ParticleSystem with the Unity 4 members; draws nothing,
// keeps emission and particle lifetime by Time.time.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Unity's defaults for a new particle system.
        public bool loop { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public float duration { get; set; } = 5f;   // read-only in Unity; settable here so prefabs can be built

        bool played;
        bool stopped;
        float playTime, stopTime, clearTime = float.NegativeInfinity;

        // Time at which emission ends (or has ended).
        float EmitEnd
        {
            get
            {
                float end = loop ? float.PositiveInfinity : playTime + duration;
                return stopped ? Math.Min(end, stopTime) : end;
            }
        }

        /// <summary>
        /// Child particle systems are not played with this one, unlike Unity's Play, which plays
        /// them too by default.
        /// </summary>
        public void Play()
        {
            if (played && !stopped && Time.time < EmitEnd) return;   // already emitting
            played = true;
            stopped = false;
            playTime = Time.time;
        }

        public void Stop()
        {
            if (!played || stopped) return;
            stopped = true;
            stopTime = Time.time;
        }

        // Removes the particles emitted so far.
        public void Clear() { clearTime = Time.time; }

        // True while emitting or while emitted particles are still alive.
        public bool IsAlive()
        {
            if (!played) return false;
            float now = Time.time, end = EmitEnd;
            if (now < end) return true;
            return end > Math.Max(playTime, clearTime) && now < end + startLifetime;
        }
    }
}
