// Stand-in for UnityEngine (the Unity engine, not rebuilt): Renderer (draws nothing; holds material and sorting order).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        Material instance;

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; instance = null; }
        }

        // As in Unity: the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if ((object)instance == null)
                {
                    instance = (object)shared != null ? new Material(shared) : new Material();
                    shared = instance;
                }
                return instance;
            }
            set { shared = value; instance = value; }
        }

        public int sortingOrder { get; set; }
    }
}
