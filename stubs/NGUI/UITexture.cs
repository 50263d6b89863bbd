// Stand-in for NGUI (UI library and renderer, plain stand-in): UITexture keeps its texture and UV rectangle.
using UnityEngine;

public class UITexture : UIWidget
{
    Texture mTexture;
    Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public Rect uvRect { get { return mRect; } set { mRect = value; } }
}
