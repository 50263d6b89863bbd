// Stand-in for NGUI (UI library and renderer, plain stand-in): UILabel keeps its text and font; printedSize is
// computed from the text without NGUI's markup (longest line's chars * fontSize * 0.5 wide, lines * fontSize high).
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    static readonly Regex Markup = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[biusc]|/?sub|/?sup|url=[^\]]*|/url)\]");

    string mText = "";
    int mFontSize = 20;
    Font mFont;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
    public Font trueTypeFont { get { return mFont; } set { mFont = value; } }

    /// <summary>
    /// NGUI measures the font's glyphs; this only estimates from character counts.
    /// </summary>
    public Vector2 printedSize
    {
        get
        {
            if (mText.Length == 0) return new Vector2(0f, 0f);
            string[] lines = Markup.Replace(mText, "").Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.TrimEnd('\r').Length);
            return new Vector2(longest * mFontSize * 0.5f, lines.Length * mFontSize);
        }
    }
}
