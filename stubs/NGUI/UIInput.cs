// Stand-in for NGUI (UI library and renderer, plain stand-in): UIInput's label shows the default text while the
// input is empty (nothing is typed into this stand-in).
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;

    string mDefaultText = "";

    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value;
            if (label != null) label.text = value;
        }
    }
}
