// Stand-in for NGUI (UI library and renderer, plain stand-in): UISprite keeps its atlas, sprite name and fill amount.
// Atlases hold no art, so every sprite asked for exists as blank placeholder art the size the widget already has.
using UnityEngine;

public class UISprite : UIWidget
{
    string mSpriteName;
    UIAtlas mAtlas;
    float mFillAmount = 1f;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    public UISpriteData GetAtlasSprite()
    {
        if (string.IsNullOrEmpty(mSpriteName)) return null;
        return new UISpriteData { name = mSpriteName, width = width, height = height };
    }

    public override void MakePixelPerfect()
    {
        UISpriteData sp = GetAtlasSprite();
        if (sp == null) return;
        width = sp.width;
        height = sp.height;
    }
}

// NGUI's description of one sprite inside an atlas.
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

// NGUI's sprite atlas; loaded as a blank asset (Resources.Load(path, typeof(UIAtlas))), it carries no art.
public class UIAtlas : MonoBehaviour
{
}
