// Stand-in for UnityEngine (the Unity engine, not rebuilt): Material asset; keeps the values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
        }

        public Vector2 mainTextureOffset { get; set; }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
    }
}
