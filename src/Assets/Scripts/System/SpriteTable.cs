/*
 * Lays out a row of child sprite items leftward from the root's origin, showing either a number's
 * digits (with commas and icons) or a count of icons. It then shifts the root so the row is
 * aligned left, right or centred on the position the root had at initialisation. SetNumber and
 * ShowIcon both walk the items with a running offset, set each item's x and TotalWidth, and place
 * the root. SetNumber only flags items active; Update then applies the flags and, when
 * IsPlayAnimation is on, stops each animated digit in turn once it shows its value, re-laying the
 * row every frame meanwhile.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpriteTable : MonoBehaviour {

    /// <summary>
    /// Lower indices sit further right, and the first Number item gets the ones digit.
    /// </summary>
    public List<SpriteTableItem> spriteItemArray = new List<SpriteTableItem>();
    /// <summary>
    /// Icon-type items of spriteItemArray, in the same order, collected once by _init.
    /// </summary>
    private List<SpriteTableItem> spriteIconItemArray = new List<SpriteTableItem>();
    public string strSpriteNumNamePrefix = "score_num_";
    public string strSpriteNumNamePostfix = string.Empty;
    public enum Align { Left, Right, Center }
    public Align align = Align.Center;
    
    /// <summary>
    /// WidthRate turns an atlas sprite's pixel width into layout width; xScale multiplies the
    /// root's alignment offset.
    /// </summary>
    public float WidthRate = 1.0f;
    public float xScale = 1.0f;


    private int m_num = 0;
    public int Num
    {
        get
        {
            return m_num;
        }
    }

    private float m_totalWidth = 0;
    public float TotalWidth
    {
        get
        {
            return m_totalWidth;
        }
    }

    /// <summary>
    /// m_isUpdate follows enable state; m_isNumberSet marks flags from SetNumber that Update has
    /// not yet applied.
    /// </summary>
    private bool m_isUpdate = false;
    private bool m_isNumberSet = false;

    private bool m_isScoring = false;
    public bool IsScoring
    {
        get
        {
            return m_isScoring;
        }
    }

    public bool IsPlayAnimation = false;

    /// <summary>
    /// m_scoringIndex walks spriteItemArray during scoring; m_scoringTimer is compared with the 0.4
    /// second minimum for each animated item.
    /// </summary>
    private float m_scoringTimer = 0.0f;
    private float m_scoringTime = 0.4f;
    private int m_scoringIndex = 0;


    // 처음 구성시에 한번만 설정
    private Vector3 defaultLocalPosition = Vector3.zero;


    public void Awake() {
        if (!m_isInited)
            _init();
    }

    private bool m_isInited = false;

    /// <summary>
    /// Each item's Init hides it. The captured local position is the base that every later
    /// alignment is added to, so repeated calls do not drift.
    /// </summary>
    void _init()
    {
        for (int i = 0; i < spriteItemArray.Count; i++) {
            spriteItemArray[i].Init();
            if (spriteItemArray[i].Type == SpriteTableItem.ItemType.Icon)
                spriteIconItemArray.Add(spriteItemArray[i]);
        }

        defaultLocalPosition = this.transform.localPosition;

        m_isInited = true;
    }


    /// <summary>
    /// Shows icons 0..n-1 and hides the rest, switching GameObjects at once rather than through
    /// Update. An n outside 0..icon count returns before anything changes.
    /// </summary>
    public void ShowIcon(int n)
    {
        if (!m_isInited)
            _init();

        if (n < 0 || n > spriteIconItemArray.Count)
            return;

        for (int i = 0; i < spriteIconItemArray.Count; i++)
        {
            spriteIconItemArray[i].IsActive = false;
            spriteIconItemArray[i].gameObject.SetActive(false);
        }

        //작은 단위 부터 큰 단위 순서로 써나감.
        m_totalWidth = 0;
        float currentCenter = 0;
        SpriteTableItem lastItem = null;
        float originRightWidth = 0;

        // Icon n-1 is placed first, as the rightmost. With n = 0 nothing is placed, and every
        // alignment leaves the root at the base x.
        for (int i = n - 1; i >= 0; i--)
        {
            spriteIconItemArray[i].Width = spriteIconItemArray[i].SpriteImage.GetAtlasSprite().width * WidthRate;
            spriteIconItemArray[i].IsActive = true;
            spriteIconItemArray[i].gameObject.SetActive(true);

            //좌우 마진값을 계산하여 위치 조정.
            //겹치지 않게..

            if (!spriteIconItemArray[i].FixedMargin)
                currentCenter += spriteIconItemArray[i].Width / 2;
            else
                currentCenter += spriteIconItemArray[i].RightMargin;

            // A free item is centred half its width past the offset and advances it by its full
            // width; a FixedMargin item is centred RightMargin past it and advances LeftMargin
            // further. Three free 20-wide items land at -10, -30 and -50, and the offset ends at
            // 60.
            spriteIconItemArray[i].transform.localPosition = new Vector3(-currentCenter, spriteIconItemArray[i].transform.localPosition.y, spriteIconItemArray[i].transform.localPosition.z);

            if (!spriteIconItemArray[i].FixedMargin)
                currentCenter += spriteIconItemArray[i].Width / 2;
            else
                currentCenter += spriteIconItemArray[i].LeftMargin;

            lastItem = spriteIconItemArray[i];

            // Width of the first placed item with nonzero width, used by Right alignment.
            if( originRightWidth == 0)
                originRightWidth = spriteIconItemArray[i].Width;
        }

        // A fixed-margin leftmost item ends the total at its left edge rather than after its
        // LeftMargin.
        if (lastItem != null && lastItem.FixedMargin)
            m_totalWidth = currentCenter - lastItem.LeftMargin + lastItem.Width / 2;
        else
            m_totalWidth = currentCenter;

        float movePosX = 0;
        // For the 60-wide row, Center adds 30, so the row spans -30..30 about the base. Right adds
        // 10, centring the rightmost item on the base, and Left adds 60 - 10 = 50, centring the
        // leftmost. Each offset is multiplied by xScale.
        switch (align)
        {
            case Align.Right:
                movePosX = originRightWidth / 2;
                this.transform.localPosition = new Vector3(movePosX * xScale + defaultLocalPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);
                break;
            case Align.Center:
                this.transform.localPosition = new Vector3(m_totalWidth / 2 * xScale + defaultLocalPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);
                break;
            case Align.Left:
                if (lastItem != null)
                    movePosX = lastItem.Width / 2;
                this.transform.localPosition = new Vector3((m_totalWidth - movePosX) * xScale + defaultLocalPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);
                break;
        }
    }

    /// <summary>
    /// Negative n is stored in Num and otherwise ignored. For other values only IsActive flags are
    /// set here, and GameObjects follow in a later Update while enabled.
    /// </summary>
    public void SetNumber(int n)
    {
        if (!m_isInited)
            _init();

        m_num = n;

        if (m_num < 0)
            return;

        m_isNumberSet = true;

        for (int i = 0; i < spriteItemArray.Count; i++)
        {
            spriteItemArray[i].IsActive = false;
        }

        //작은 단위 부터 큰 단위 순서로 써나감.
        m_totalWidth = 0;
        float currentCenter = 0;
        SpriteTableItem lastItem = null;
        float originRightWidth = 0;


        bool skipNext = false;
        for (int i = 0; i < spriteItemArray.Count; i++)
        {

            // After the digits run out, later non-Icon items are skipped and stay hidden, while
            // Icons are still placed. With items N,N,N,Comma,N, 1234 fills 4, 3, 2, the comma and
            // 1; 123 leaves the comma hidden; 0 still shows one 0, because the first Number item
            // is always filled.
            if (skipNext == true && ( spriteItemArray[i].Type != SpriteTableItem.ItemType.Icon) )
                continue;

            if (spriteItemArray[i].Type == SpriteTableItem.ItemType.Number)
            {
                spriteItemArray[i].SingleDigit = n % 10;
                n = Mathf.FloorToInt(n / 10);
                if (n <= 0)
                    skipNext = true;

                spriteItemArray[i].SpriteImage.spriteName = strSpriteNumNamePrefix + spriteItemArray[i].SingleDigit + strSpriteNumNamePostfix;
                spriteItemArray[i].SpriteImage.MakePixelPerfect();
            }


            spriteItemArray[i].Width = spriteItemArray[i].SpriteImage.GetAtlasSprite().width * WidthRate;
            spriteItemArray[i].IsActive = true;


            //좌우 마진값을 계산하여 위치 조정.
            //겹치지 않게..

            if (!spriteItemArray[i].FixedMargin)
                currentCenter += spriteItemArray[i].Width / 2;
            else
                currentCenter += spriteItemArray[i].RightMargin;

            spriteItemArray[i].transform.localPosition = new Vector3(-currentCenter, spriteItemArray[i].transform.localPosition.y, spriteItemArray[i].transform.localPosition.z);

            if (!spriteItemArray[i].FixedMargin)
                currentCenter += spriteItemArray[i].Width / 2;
            else
                currentCenter += spriteItemArray[i].LeftMargin;


            lastItem = spriteItemArray[i];


            if (originRightWidth == 0)
                originRightWidth = spriteItemArray[i].Width;
        }

        if (lastItem != null && lastItem.FixedMargin)
            m_totalWidth = currentCenter - lastItem.LeftMargin + lastItem.Width / 2;
        else
            m_totalWidth = currentCenter;


        float movePosX = 0;
        switch (align)
        {
            case Align.Right:
                movePosX = originRightWidth / 2;
                this.transform.localPosition = new Vector3(movePosX * xScale + defaultLocalPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);
                break;
            case Align.Center:
                this.transform.localPosition = new Vector3(m_totalWidth / 2 * xScale + defaultLocalPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);
                break;
            case Align.Left:
                movePosX = lastItem.Width / 2;
                this.transform.localPosition = new Vector3((m_totalWidth - movePosX) * xScale + defaultLocalPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);
                break;
        }
    }

    /// <summary>
    /// A SetNumber made while disabled keeps m_isNumberSet and is applied after re-enabling.
    /// </summary>
    public void OnEnable()
    {
        m_isUpdate = true;
    }

    public void OnDisable()
    {
        m_isUpdate = false;
    }


    public void Update()
    {
        if (!m_isInited)
            return;

        _UpdateNumberListActive();
        _UpdateScoring();
        _UpdateNumPosition();
    }

    /// <summary>
    /// Runs once per SetNumber. With IsPlayAnimation it points each animated item's animation at
    /// its digit and restarts scoring at index 0.
    /// </summary>
    void _UpdateNumberListActive() {

        if (m_isUpdate && m_isNumberSet)
        {
            for (int i = 0; i < spriteItemArray.Count; i++)
            {
                if (spriteItemArray[i].IsActive)
                    spriteItemArray[i].gameObject.SetActive(true);
                else
                    spriteItemArray[i].gameObject.SetActive(false);


                if ( IsPlayAnimation && spriteItemArray[i].IsAnimation)
                    spriteItemArray[i].SpriteAnim.currentIndex = spriteItemArray[i].SingleDigit;
            }

            m_isNumberSet = false;

            if (IsPlayAnimation)
            {
                m_isScoring = true;
                m_scoringIndex = 0;
            }
        }
    }

    /// <summary>
    /// Inactive or non-animated items are passed at one per frame. An animated item is stopped once
    /// its timer exceeds m_scoringTime and its animation index equals its digit, then the timer
    /// resets. Past the last item, scoring ends.
    /// </summary>
    void _UpdateScoring() {

        if (m_isScoring && IsPlayAnimation)
        {
            if (m_scoringIndex < spriteItemArray.Count)
            {
                if (spriteItemArray[m_scoringIndex].IsActive && spriteItemArray[m_scoringIndex].IsAnimation)
                {
                    m_scoringTimer += Time.deltaTime;

                    if (m_scoringTimer > m_scoringTime && spriteItemArray[m_scoringIndex].SpriteAnim.currentIndex == spriteItemArray[m_scoringIndex].SingleDigit)
                    {
                        spriteItemArray[m_scoringIndex].SpriteAnim.Stop();
                        m_scoringIndex++;

                        m_scoringTimer = 0;
                    }
                }
                else
                {
                    m_scoringIndex++;
                }
            }
            else
            {
                m_isScoring = false;
            }
        }
    }

    /// <summary>
    /// While scoring, each active item's atlas width is re-read and the row re-laid from the origin
    /// every frame, so widths follow whatever sprite is currently shown. The root position and
    /// TotalWidth stay as SetNumber left them.
    /// </summary>
    void _UpdateNumPosition()
    {
        if (m_isScoring)
        {
            float currentCenter = 0;
            for (int i = 0; i < spriteItemArray.Count; i++)
            {

                if (spriteItemArray[i].IsActive)
                {
                    spriteItemArray[i].Width = spriteItemArray[i].SpriteImage.GetAtlasSprite().width * WidthRate;

                    if (!spriteItemArray[i].FixedMargin)
                        currentCenter += spriteItemArray[i].Width / 2;
                    else
                        currentCenter += spriteItemArray[i].RightMargin;

                    spriteItemArray[i].transform.localPosition = new Vector3(-currentCenter, spriteItemArray[i].transform.localPosition.y, spriteItemArray[i].transform.localPosition.z);

                    if (!spriteItemArray[i].FixedMargin)
                        currentCenter += spriteItemArray[i].Width / 2;
                    else
                        currentCenter += spriteItemArray[i].LeftMargin;
                }
            }
        }
    }
}
