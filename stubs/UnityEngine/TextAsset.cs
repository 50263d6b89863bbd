// Stand-in for UnityEngine (the Unity engine, not rebuilt): TextAsset (a text file from Resources).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this(new byte[0]) { }

        public TextAsset(string text)
        {
            this.text = text ?? "";
            bytes = Encoding.UTF8.GetBytes(this.text);
        }

        // Text is the bytes read as UTF-8, without a byte-order mark.
        public TextAsset(byte[] bytes)
        {
            this.bytes = bytes ?? new byte[0];
            text = Encoding.UTF8.GetString(this.bytes).TrimStart('\uFEFF');
        }

        public string text { get; private set; }
        public byte[] bytes { get; private set; }
    }
}
