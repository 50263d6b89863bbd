// Stand-in for UnityEngine (the Unity engine, not rebuilt): SpriteRenderer (draws nothing; holds its sprite).
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
