/*
 * Localizes the UILabel or UISprite on the same object. OnChangeLang looks up key in LangPack and
 * passes the result through the value setter, which writes the label text and font, an input's
 * default text, or a sprite name or atlas. Start runs this once; OnEnable reruns it only after
 * Start, so an object that is enabled again picks up the current language. With isOnlyFontChange
 * set, only the label font is swapped.
 */
using UnityEngine;

public class LangPackUI : MonoBehaviour {

	public string key = "";
	public bool isChangeAtlas = false;
	public UISprite labelBackGround;
    public bool isOnlyFontChange = false;

    public Font[] fonts;

	bool mStarted = false;

    public Font GetFont()
    {
        // The per-language override is indexed by LangPack.langType; a missing or null entry falls
        // back to LangPack's font.
        if (fonts != null && fonts.Length > (int)LangPack.langType && fonts[(int)LangPack.langType] != null)
        {
            return fonts[(int)LangPack.langType];
        }
        else
        {
            return LangPack.GetFont();
        }
    }

	public string value
	{
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				UIWidget w = GetComponent<UIWidget>();

				UILabel lbl = w as UILabel;
				UISprite sp = w as UISprite;
				
				if (lbl != null)
				{
					UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
		         	Font tFont = GetFont();
		
		         	// Update the input's default label
		         	if (input != null && input.label == lbl)
		         	{
		            	// When the label belongs to a UIInput, only its defaultText is set and the
		            	// font is left unchanged.
		            	input.defaultText = value;
		         	}
		         	else
		         	{
		            	lbl.text = value;
		
		            	if (tFont != null)
		            		lbl.trueTypeFont = tFont;
		         	}
				}
				else if (sp != null)
				{
					if (isChangeAtlas)
						sp.atlas = ResourcesManager.LoadAtlas(key, value);
					else
						sp.spriteName = value;
					
					sp.MakePixelPerfect();
				}
			}
		}
	}

	void OnEnable ()  { if (mStarted) OnChangeLang(); }
	
	// Use this for initialization
	void Start () {
		
		mStarted = true;
		
		OnChangeLang();
	}
	
	public void OnChangeLang() {
        if (!isOnlyFontChange)
        {
            if (string.IsNullOrEmpty(key))
            {
                UILabel txt = GetComponent<UILabel>();
                if (txt != null) key = txt.text;
            }

            if (!string.IsNullOrEmpty(key))
            {
                value = LangPack.Get(key);
            }
        }
        else
        {
            UILabel lbl = GetComponent<UILabel>();
            if (lbl != null)
            {
                Font tFont = GetFont();
                if (tFont != null)
                    lbl.trueTypeFont = tFont;
            }
        }
    }
}
