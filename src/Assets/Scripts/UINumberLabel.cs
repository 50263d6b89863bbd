/*
 * Draws a non-negative integer using one child quad per digit, picking each glyph by setting its
 * material's texture offset into a digit sheet. Because of ExecuteInEditMode, Update redraws in
 * the editor too. ReDraw re-lays the digits only when value changes and re-tints only when alpha
 * changes. Children beyond the digit count are scaled to zero. The number of children has to be at
 * least the number of digits shown.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UINumberLabel : MonoBehaviour {
    public enum LabelAlign { Left, Right, Center };

    private bool m_isInit = false;

    public float fontDefWidth = 32;

    /// <summary>
    /// Spacing adjustment for each digit 0 to 9, added to the base width fontDefWidth during
    /// layout.
    /// </summary>
    public float[] fontDefWidthPrefix = { -4, -9, -4, -5, -4, -4, -5, -3, -7, -2 } ;
    

    /// <summary>
    /// Starts at -1 so that the first ReDraw always lays out the digits, since value is clamped to
    /// zero or more.
    /// </summary>
    public int m_appliedValue = -1;
    /// <summary>
    /// Starts at -1 so that the first ReDraw applies the tint.
    /// </summary>
    private float m_appliedAlpha = -1f;

    public float alpha = 0;
    public Vector2 fontSize = new Vector2(28, 32);
    
    public int value = 1234567890;


    /// <summary>
    /// Texture offset of the glyph for each digit 0 to 9, laid out four per row, 0.21875 apart
    /// across and 0.25 apart down.
    /// </summary>
    public Vector2[] offsets = {
                                   new Vector2(0, 0.75f), new Vector2(0.21875f, 0.75f), new Vector2(0.4375f, 0.75f), new Vector2(0.65625f, 0.75f),
                                   new Vector2(0, 0.5f), new Vector2(0.21875f, 0.5f), new Vector2(0.4375f, 0.5f), new Vector2(0.65625f, 0.5f),
                                   new Vector2(0, 0.25f), new Vector2(0.21875f, 0.25f)
                               };    //0.21875

    public LabelAlign labelAlign = LabelAlign.Right;


    private UnityEngine.Transform TransformObject;
    private UnityEngine.Material[] m_childsM;
    private UnityEngine.Transform[] m_childsT;

    void Awake() {
        init();
    }

    /// <summary>
    /// Returns digit i counting from the units, or -1 once 10 to the power i exceeds value. For
    /// 507: get(0)=7, get(1)=0, get(2)=5, get(3)=-1. A value of 0 yields 0 for every position.
    /// </summary>
    int get(int i) {
        if (value == 0) {
            return 0;
        } else {
            int v = (int)Mathf.Pow(10, i);
            if (v > value) {
                return -1;
            } else {
                return (value / v) % 10;
            }
        }
    }
    void init() {
        if (!m_isInit) {
            m_isInit = true;
            TransformObject  = transform;

            int c = 0;
            m_childsT = new UnityEngine.Transform[TransformObject.childCount];
            for (int i = 0; i < TransformObject.childCount; i++) {
                m_childsT[c++] = TransformObject.GetChild(i);
            }
            m_childsM = new UnityEngine.Material[c];
            for (int i = 0; i < c; i++) {
                // Reading .material gives each renderer its own material copy, so the digits can
                // be tinted independently. OnDestroy releases these copies.
                m_childsM[i] = m_childsT[i].renderer.material;
            }
        }
    }

    /// <summary>
    /// Decimal digit count. For 507, Log10 is about 2.7, floor gives 2, plus 1 gives 3. Zero is
    /// treated as one digit.
    /// </summary>
    public int intLen(int i) {
        if (i == 0) {
            return 1;
        } else {
            return (int)System.Math.Floor(System.Math.Log10(i)) + 1;
        }
    }

    void ReDraw() {
        init();
        if (m_appliedValue != value) {
            value = value >= 0 ? value : 0;
            m_appliedValue = value;
            
            int len = intLen(value);
            float pos = 0;
            // Right and Center anchor the units digit at 0 and move left. For 57 with prefix[7]=-3
            // and width 32: digit 7 sits at 0, pos becomes 3-32=-29, then 5 (prefix -4) sits at
            // -25 and pos ends at -53.
            if (labelAlign != LabelAlign.Left) {
                for (int i = 0; i < len; i++) {
                    int v = get(i);
                    if (v < 0) { return; }
                    if (i != 0) {
                        pos += -fontDefWidthPrefix[v];
                    }
                    m_childsT[i].localPosition = new Vector3(pos, 0, 0);
                    pos += -fontDefWidthPrefix[v] - fontDefWidth;
                    m_childsM[i].mainTextureOffset = offsets[v];
                }
            }
            else {
                // Left places the most significant digit at 0 and moves right, applying the prefix
                // with the opposite sign.
                for (int i = len - 1; i >= 0; --i) {
                    int v = get(i);
                    if (v < 0) { return; }
                    if (i != len - 1) {
                        pos += fontDefWidthPrefix[v];
                    }
                    m_childsT[i].localPosition = new Vector3(pos, 0, 0);
                    pos += fontDefWidthPrefix[v] + fontDefWidth;
                    
                    m_childsM[i].mainTextureOffset = offsets[v];
                }
            }

            // For Center, the whole label is shifted by half the laid-out width. After the
            // right-anchored pass pos is negative, so the shift is to the right.
            if (labelAlign == LabelAlign.Center) {
                TransformObject.localPosition = new Vector3(-(pos / 2), 0, 0);
            }

            for (int i = 0; i < m_childsT.Length; i++) {
                // Hides unused digit quads by scaling them to zero rather than disabling them.
                m_childsT[i].localScale = i >= len ? Vector3.zero : new Vector3(fontSize.x, fontSize.y, fontSize.y);
            }
         }
        // Applies the same alpha with white colour to every digit's material.
        if (alpha != m_appliedAlpha) {
            m_appliedAlpha = alpha;
            for (int i = 0; i < m_childsM.Length; i++) {
                m_childsM[i].SetColor("_Color", new Color(1, 1, 1, m_appliedAlpha));
            }
        }
     }

    public void SetAlpha(float a) {
        alpha = a;
    }

    public void SetValue(int v) {
        if (value != v) {
            value = v;
        }
    }

    void Update() {
        ReDraw();
    }

    /// <summary>
    /// Destroys the per-renderer material copies made in init.
    /// </summary>
    void OnDestroy() {
        if (m_childsM != null) {
            for (int i = 0; i < m_childsM.Length; i++) {
                Destroy(m_childsM[i]);
            }
        }
    }







}
