// Stand-in for NGUI (UI library and renderer, plain stand-in): UIButton runs its onClick delegates on the NGUI
// "OnClick" message while enabled; its normal sprite and colors are shown on the UISprite of its object.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public List<EventDelegate> onClick = new List<EventDelegate>();

    bool mInit;
    bool mEnabled = true;
    string mNormalSprite;
    Color mDefaultColor = Color.white;

    public bool isEnabled
    {
        get { return enabled && mEnabled; }
        set { Init(); mEnabled = value; UpdateLook(); }
    }

    public string normalSprite
    {
        get { Init(); return mNormalSprite; }
        set { Init(); mNormalSprite = value; UpdateLook(); }
    }

    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { Init(); mDefaultColor = value; UpdateLook(); }
    }

    // The starting look comes from the object's sprite, as NGUI reads it on first use.
    void Init()
    {
        if (mInit) return;
        mInit = true;
        UISprite sp = GetComponent<UISprite>();
        if (sp != null) { mNormalSprite = sp.spriteName; mDefaultColor = sp.color; }
    }

    void UpdateLook()
    {
        UISprite sp = GetComponent<UISprite>();
        if (sp == null) return;
        if (!string.IsNullOrEmpty(mNormalSprite)) sp.spriteName = mNormalSprite;
        sp.color = isEnabled ? mDefaultColor : disabledColor;
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}
