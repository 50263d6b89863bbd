/*
 * Holds one cell of a SpriteTable row: its type and margins set in the Inspector, plus the sprite,
 * optional animation, active flag, digit and width that the table reads and writes. Init resolves
 * the UISprite and AutoNguiSpriteAnim from targetTransform once, but hides the item on every call.
 */
using UnityEngine;
using System;

/// <summary>
/// 애니메이션에 넣을 경우, sprite image가 바뀐 후, 실제로 change되는 거 까지 시간차가 있어서
/// 다른 값들 setting해줄 때 시간이 약간 모자람.
/// </summary>
public class SpriteTableItem : MonoBehaviour
{

    public enum ItemType  { Number, Comma, Icon, None};
    public ItemType Type;
    /// <summary>
    /// With FixedMargin, SpriteTable spaces this item by RightMargin before its centre and
    /// LeftMargin after it, instead of by half its width on each side.
    /// </summary>
    public bool FixedMargin = false;
    public float LeftMargin = 0.0f;
    public float RightMargin = 0.0f;
    

    private bool m_isAnimation = false;
    public bool IsAnimation
    {
        get { return m_isAnimation; }
    }

    UISprite spriteImage;
    public UISprite SpriteImage
    {
        get
        {
            return spriteImage;
        }
        set
        {
            spriteImage = value;
        }
    }

    AutoNguiSpriteAnim spriteAnim;
    public AutoNguiSpriteAnim SpriteAnim
    {
        get
        {
            return spriteAnim;
        }
        set
        {
            spriteAnim = value;
        }
    }

    bool m_isActive = false;
    public bool IsActive
    {
        get
        {
            return m_isActive;
        }
        set
        {
            m_isActive = value;
        }
    }


    int m_singleDigit = 0;
    public int SingleDigit
    {
        get
        {
            return m_singleDigit;
        }
        set
        {
            m_singleDigit = value;
        }
    }

    private float m_width = 0;
    public float Width
    {
        get
        {
            return m_width;
        }
        set
        {
            m_width = value;
        }
    }     


    public Transform targetTransform = null;

    private bool m_isInit = false;


    public void Init()
    {
        // Components are looked up only on the first Init. targetTransform falls back to this
        // transform, and IsAnimation becomes true only if an AutoNguiSpriteAnim is found there.
        if (!m_isInit)
        {
            if (!targetTransform)
                targetTransform = this.transform;

            spriteImage = targetTransform.GetComponent<UISprite>();

            spriteAnim = targetTransform.GetComponent<AutoNguiSpriteAnim>();
            if (spriteAnim)
                m_isAnimation = true;


            m_isInit = true;
        }


        m_isActive = false;
        gameObject.SetActive(false);
    }
}
