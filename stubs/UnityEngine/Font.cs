// Stand-in for UnityEngine (the Unity engine, not rebuilt): Font asset (no glyphs).
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
