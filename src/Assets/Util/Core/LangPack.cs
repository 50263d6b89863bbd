/*
 * Loads localized strings from a tab-separated "Language" text resource into one dictionary for
 * the current language, plus a font per language. The first row is a header naming the columns.
 * Each later row is matched to the header to pull its Key, KOR/RUS and ENG cells, and only the
 * cell for the active language is stored. Get and dictionary load the table on first use, and
 * ChangeLangType saves the new language, reloads, and broadcasts OnChangeLang to the UI.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public static class LangPack
{
	private static TextReader _reader = null;
	private static string[] _Header = null;
	private static Dictionary<string, string> _fontNames = new Dictionary<string, string>
	{
		{"KOR", "BM-JUA"},
		{"ENG", "Curse Casual"},
	};
	private static Dictionary<string, Font>	mFonts = new Dictionary<string, Font>();

	public static bool isLoadTable = false;

	public enum LangType
	{
		KOR,
		ENG,
	}
	
	public static LangType langType
	{
		// The stored integer is cast straight to the enum, so 0 is KOR and 1 is ENG.
		get { return (LangType)PlayerPrefsManager.GetLang(); }
	}

	public static void LoadFile(string path)
	{
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset != null)
		{
			_reader = new StringReader(asset.text);
		}
		
		if (_reader == null)
		{
			Debug.LogError("File not found or not readable");
			return;
		}
		
		int lineCount = 0;
		string line;
		while ((line = _reader.ReadLine()) != null)
		{
			string[] value = line.Split('\t');
			if (value.Length == 0)
			{
				continue;
			}
			// lineCount starts at 0 for the first line, which ParseData keeps as the header
			// instead of an entry.
			ParseData(value, lineCount);
			lineCount++;
		}
		
		_reader.Dispose();
		_reader = null;
	}

	public static void ChangeLangType(LangType langType)
	{
		PlayerPrefsManager.SetLangType((int)langType);
		LoadTable();

		UIRoot.Broadcast("OnChangeLang");
	}
	
	public static void ChangeLangType()
	{
		PlayerPrefsManager.ToggleLang();
		LoadTable();
		
		UIRoot.Broadcast("OnChangeLang");
		
		var count = UIRoot.list.Count;
		for (int i = 0; i < count; i++)
		{
			LangPackUI[] langs = UIRoot.list[i].transform.GetComponentsInChildren<LangPackUI>(true);
			for (int n = 0; n < langs.Length; ++n)
			{
				// Only inactive LangPackUI objects are refreshed directly here.
				if (langs[n].gameObject.activeSelf) continue;
				
				langs[n].OnChangeLang();
			}
		}
	}

	public static bool ParseData(string[] inputData, int lineCount)
	{
		if (lineCount == 0)
		{
			_Header = inputData;
			return true;
		}
		
		if (!VerifyKey(inputData[0]))
		{
			return false;
		}
		
		Parse(inputData);
		
		return true;
	}

	public static void LoadTable()
	{
		mLanguage = ((LangType)PlayerPrefsManager.GetLang()).ToString();
		LoadTable(mLanguage);
	}

	public static void LoadFont()
	{
		mFonts.Clear();

		foreach (var lang in _fontNames)
		{
			Font font = (Font)Resources.Load(lang.Value, typeof(Font));
			if (font != null)
			{
				mFonts.Add(lang.Key, font);
			}
		}
	}
	
	public static void LoadTable(string language)
	{
		mLanguage = language;
		// Fonts are loaded only on the first table load. Later reloads reuse them.
		if (isLoadTable == false)
		{
			LoadFont();
		}

		mDictionary.Clear();

		LoadFile("Language");

		// The header is cleared after loading, so the next load must read a fresh header row.
		_Header = null;

		isLoadTable = true;
	}

	public static void Parse(string[] inputData)
	{
		// Rows with fewer cells than the header are skipped entirely.
		if (inputData.Length < _Header.Length) return;
		
		string key = string.Empty;
		string value = string.Empty;
		string valueEng = string.Empty;
		
		for (int i = 0; i < _Header.Length; i++)
		{
			switch (_Header[i])
			{
			case "Key":
				key = inputData[i];
				break;
			case "KOR":
				value = inputData[i];
				value = value.Replace("\\n", "\n");
				break;
			// RUS fills the same slot as KOR, so when both columns exist the later one in the
			// header wins. Literal \n in cells becomes a real newline.
			case "RUS":
				value = inputData[i];
				value = value.Replace("\\n", "\n");
				break;
			case "ENG":
				valueEng = inputData[i];
				valueEng = valueEng.Replace("\\n", "\n");
				break;
			}
		}
		
		// The first row for a key wins, and later duplicates are ignored.
		if (!mDictionary.ContainsKey(key))
		{
			if (mLanguage == "KOR")
			{
				mDictionary.Add(key, value);
			}
			else
			{
				mDictionary.Add(key, valueEng);
			}
		}
	}

	public static bool VerifyKey(string keyValue)
	{
		if (keyValue == null) return false;
		if (keyValue == string.Empty) return false;
		
		return true;
	}

	private static Dictionary<string, string>	mDictionary
		= new Dictionary<string, string>();

	public static Dictionary<string, string> dictionary
	{
		get
		{
			if (!isLoadTable)
			{
				LoadTable();
			}

			return mDictionary;
		}
		set
		{
			// Assigning a dictionary marks the table as loaded, so Get will not overwrite it with
			// a reload.
			isLoadTable = (value != null);
			mDictionary = value;
		}
	}

	static string mLanguage = string.Empty;

	public static Dictionary<string, Font> fonts
	{
		get { return mFonts; }
	}

	public static string Get(string key)
	{
		if (!isLoadTable)
		{
			LoadTable();
		}

		string val;
		if (mDictionary.TryGetValue(key, out val))
		{
			return Util.GetUTF16Encoding(val);
		}

		// A missing key returns the key itself, so the text still shows something.
		return key;
	}

	public static bool ContainsKey(string key)
	{
		// Unlike Get, this does not load the table first, so it returns false before any load.
		return mDictionary.ContainsKey(key);
	}

	public static Font GetFont()
	{
		Font	font = null;
		// Returns null when no font was loaded for the current language.
		if (mFonts.TryGetValue(mLanguage, out font))
		{
			return font;
		}

		return font;
	}
}
