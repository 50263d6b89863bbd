// Stand-in for UnityEngine (the Unity engine, not rebuilt): AudioClip asset (no sound data, only its length).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; a blank clip lasts one second.
        public float length { get; set; } = 1f;
    }
}
