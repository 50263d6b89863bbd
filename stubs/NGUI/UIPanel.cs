// Stand-in for NGUI (UI library and renderer, plain stand-in): UIPanel keeps its draw depth, sorting order and alpha.
using UnityEngine;

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public int depth { get; set; }
    public int sortingOrder { get; set; }
    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}
