// Stand-in for NGUI (UI library and renderer, plain stand-in): nothing is drawn; widgets and panels keep what the
// code sets (color/alpha, size, pivot, sprite/texture names). UIRect is NGUI's common base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    Color mColor = Color.white;
    int mWidth = 100;
    int mHeight = 100;
    Pivot mPivot = Pivot.Center;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public virtual int width { get { return mWidth; } set { mWidth = value; } }
    public virtual int height { get { return mHeight; } set { mHeight = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

    // Sizes the widget to its content's natural size; plain widgets have none.
    public virtual void MakePixelPerfect() { }
}
