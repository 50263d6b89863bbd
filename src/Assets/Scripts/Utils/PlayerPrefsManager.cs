/*
 * Wraps the game's PlayerPrefs settings: language, music, sound effects, play count, ad-display
 * time and a device ID. Until GetPlayerPrefsData loads the static cache, each getter reads
 * PlayerPrefs directly with the same defaults. After loading, getters return the cached fields.
 * Setters write both the field and PlayerPrefs, so either read path returns the new value.
 */
using System;
using UnityEngine;
using System.Globalization;

public class PlayerPrefsManager
{
    /// <summary>
    /// Chooses between the cached fields and direct PlayerPrefs reads in every getter.
    /// </summary>
    private static bool isGetData = false;

    private static int langType;
    private static int musicOn;
    private static int sfxOn;
    private static int mPlayCount = -1;
    private static DateTime showTimeForAD;


    public static int playCount
    {
        get
        {
            if (isGetData)
            {
                return mPlayCount;
            }
            else
            {
                return PlayerPrefs.GetInt("PlayCount", 0);
            }
        }
        set
        {
            // Writes the cache even before loading, but reads keep going to PlayerPrefs until
            // isGetData is set, and that value is kept in step here.
            mPlayCount = value;
            PlayerPrefs.SetInt("PlayCount", mPlayCount);
        }
    }

    public static void GetPlayerPrefsData()
    {
        if (!isGetData)
        {
            // The default is 0 when the system language is Korean and 1 otherwise. IsLangDefault
            // treats 0 as the default.
            langType = PlayerPrefs.GetInt("LangType", Application.systemLanguage == SystemLanguage.Korean ? 0 : 1);
            musicOn = PlayerPrefs.GetInt("MusicOn", 1);
            sfxOn = PlayerPrefs.GetInt("SFXOn", 1);
            mPlayCount = PlayerPrefs.GetInt("PlayCount", 0);
            // Stored as a compact string in the form yyyyMMddHHmmss and parsed with the invariant
            // culture, so the locale cannot change its meaning.
            showTimeForAD = DateTime.ParseExact(PlayerPrefs.GetString("showTimeForAD", "19700101120000"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);

            isGetData = true;
        }
    }

	public static DateTime GetShowTimeForAD(){
		if (isGetData) {
			return showTimeForAD;
		} 
		else {
			return DateTime.ParseExact(PlayerPrefs.GetString("showTimeForAD","19700101120000"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		}
	}

	public static void SetShowTimeForAD(DateTime showTime){
		showTimeForAD = showTime;
		PlayerPrefs.SetString("showTimeForAD", showTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
	}

    public static int GetLang()
    {
        if (isGetData)
        {
            return langType;
        }
        else
        {
            return PlayerPrefs.GetInt("LangType", Application.systemLanguage == SystemLanguage.Korean ? 0 : 1);
        }
    }

    public static bool IsLangDefault()
    {
        if (isGetData)
        {
            return langType == 0;
        }
        else
        {
            return GetLang() == 0;
        }
    }

    public static void ToggleLang()
    {
        // Flips between 0 and 1 using whichever read path applies, then saves.
        langType = IsLangDefault() ? 1 : 0;
        PlayerPrefs.SetInt("LangType", langType);
    }

    public static void SetLangType(int langType)
    {
        PlayerPrefs.SetInt("LangType", langType);
        PlayerPrefsManager.langType = langType;
    }

    public static bool IsOnMusic()
    {
        if (isGetData)
        {
            return musicOn == 1;
        }
        else
        {
            return PlayerPrefs.GetInt("MusicOn", 1) == 1;
        }
    }

    public static void ToggleMusic()
    {
        SetMusicOn(!IsOnMusic());
        // The new setting is saved before the sound manager is asked to reapply volumes.
        SoundManager.instance.ChangeVolum();
    }

    public static void SetMusicOn(bool isON)
    {
        musicOn = isON ? 1 : 0;
        PlayerPrefs.SetInt("MusicOn", musicOn);
    }

    public static bool IsOnSFX()
    {
        if (isGetData)
        {
            return sfxOn == 1;
        }
        else
        {
            return PlayerPrefs.GetInt("SFXOn", 1) == 1;
        }
    }

    public static void ToggleSound()
    {
        SetSFXOn(!IsOnSFX());
        SoundManager.instance.ChangeVolum();
    }

    public static void SetSFXOn(bool isON)
    {
        sfxOn = isON ? 1 : 0;
        PlayerPrefs.SetInt("SFXOn", sfxOn);
    }

    public static string GetUniqueID() {
        string UNIQUE_ID_KEY = "UniqueID";
        string uniqueID = string.Empty;
        if(PlayerPrefs.HasKey(UNIQUE_ID_KEY)) {
            uniqueID = PlayerPrefs.GetString(UNIQUE_ID_KEY);
        } else {
            // Generates a GUID once, on first request, and saves it at once so later calls return
            // the same ID.
            uniqueID = System.Guid.NewGuid().ToString();
            PlayerPrefs.SetString(UNIQUE_ID_KEY, uniqueID);
            PlayerPrefs.Save();
        }
        
        return uniqueID;
    }

    /// <summary>
    /// Clears only the four settings keys. PlayCount and UniqueID survive.
    /// </summary>
    public static void RemoveData()
    {
        PlayerPrefs.DeleteKey("LangType");       
        PlayerPrefs.DeleteKey("MusicOn");
        PlayerPrefs.DeleteKey("SFXOn");
        PlayerPrefs.DeleteKey("showTimeForAD");
        
		// Reloads the cache, so the cleared settings take their defaults again.
		isGetData = false;
		GetPlayerPrefsData ();
    }
}
