/*
 * Shows a fraction of a UITexture as a fill bar by cropping its UV rect, shrinking it horizontally
 * and shifting it so the left or right edge stays fixed. Values are clamped to 0..1 and drawn once
 * Start has captured the texture's width.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class UITextureSlider : MonoBehaviour {
    public UITexture SliderImg;
    public enum Align { Left, Right };
    public Align align;

    private float m_value = 1.0f;

    Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    private float m_size;
    private Vector3 m_scale;
    private Vector3 m_sliderImgPosition = Vector3.zero;
    private bool m_isInit = false;
    private Transform sliderImgTransform;

    /// <summary>
    /// The change test runs before clamping, so passing 1.5 while at 1 still redraws. Before Start
    /// the value is only stored and drawn later by init.
    /// </summary>
    public void SetValue(float v)
    {
        if (m_value != v)
        {
            m_value = Mathf.Clamp01(v);
            ReDraw();
        }
    }
    public float GetValue()
    {
        return m_value;
    }

    // Use this for initialization
    void Start()
    {
        init();               
    }

    private void init()
    {
        if (!m_isInit)
        {
            m_isInit = true;

            m_size = SliderImg.width;
            m_scale = Vector3.one;

            sliderImgTransform = SliderImg.transform;
            m_sliderImgPosition = sliderImgTransform.localPosition;

            ReDraw();
        }
    }

    void ReDraw()
    {
        if (!m_isInit)
            return;

        m_value = Mathf.Clamp(m_value, 0f, 1f);
        // An exact half is drawn as 0.51.
        if (m_value == .5f)
            m_value = .51f;

        switch (align)
        {
            case Align.Left:
                uvRect.x = 0;
                uvRect.width = m_value;
                m_scale.x = m_value;
                // For a 200-wide texture at 0.25, the scale makes it 50 wide and x = ceil(-75) =
                // -75, so it spans -100..-50 and the left edge stays put; Right gives x = 75. The
                // captured x is overwritten, and only y and z are kept.
                m_sliderImgPosition.x = Mathf.CeilToInt(m_size * (m_value - 1) / 2);
                break;
            case Align.Right:
                uvRect.x = -m_value;
                uvRect.width = m_value;
                m_scale.x = m_value;
                m_sliderImgPosition.x = Mathf.FloorToInt(-m_size * (m_value - 1) / 2);
                break;
        }

        SliderImg.uvRect = uvRect;
        sliderImgTransform.localPosition = m_sliderImgPosition;
        sliderImgTransform.localScale = m_scale;
    }
}
