// Stand-in for UnityEngine (the Unity engine, not rebuilt): Texture and Texture2D assets (size only, no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
        // Pixels; a blank texture is 0 x 0 until someone sets its size.
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
}
