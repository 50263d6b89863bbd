// Stand-in for UnityEngine (the Unity engine, not rebuilt): legacy Animation component; animates nothing,
// only knows its clips by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        // Stand-in hook: the clip names a prefab gives this component.
        public readonly List<string> clipNames = new List<string>();

        public int GetClipCount() { return clipNames.Count; }

        // Starts the named clip; false when there is no such clip.
        public bool Play(string animation) { return clipNames.Contains(animation); }
    }
}
