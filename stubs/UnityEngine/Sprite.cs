// Stand-in for UnityEngine (the Unity engine, not rebuilt): Sprite asset (only the texture it comes from).
namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>
        /// Settable here; in Unity a sprite's texture is read-only.
        /// </summary>
        public Texture2D texture { get; set; }
    }
}
