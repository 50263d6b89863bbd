// Stand-in for UnityEngine (the Unity engine, not rebuilt): SystemLanguage enum (Unity's values).
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        Korean = 23,
    }
}
