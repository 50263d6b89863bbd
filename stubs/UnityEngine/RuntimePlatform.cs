// Stand-in for UnityEngine (the Unity engine, not rebuilt): RuntimePlatform enum (Unity's values).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }
}
