/*
 * Caches the game's local PlayerPrefs settings in static fields: language, sound, login flags,
 * cookie, ad and CRM show times, equipped item ids and an unzip flag. GetPlayerPrefsData loads
 * them once and sets isGetData. Before that, each getter reads PlayerPrefs directly; afterwards it
 * returns the cached field. Setters write both the field and PlayerPrefs, so the two stay in step.
 */
using UnityEngine;
using System;
using System.Globalization;

public class PlayerPrefsManager
{
	static bool isGetData = false;
    static int langType;
    static int musicOn;
    static int sfxOn;
    static int alreadyLogin;
    static int isHighbrowLogin;
	static int isFaceBookLogin;
	static int	equipSummonId;
	/// <summary>
	/// One id for each slot 0 to 2, or -1 when nothing is stored.
	/// </summary>
	static int[]	equipItemId = new int[3];
	static DateTime showTimeForCRM;

	static string cookie = string.Empty;
	static DateTime showTimeForAD;

	static bool isUnzipUnitAsset = false;

	public static bool IsUnzipUnitAsset {
		get {
			// Before loading, each read goes back to PlayerPrefs.
			if (!isGetData) {
				isUnzipUnitAsset = PlayerPrefs.GetInt("isUnzipUnitAsset", 0) == 1;
			}
			return isUnzipUnitAsset;
		}
		set {
            PlayerPrefs.SetInt("isUnzipUnitAsset", value ? 1 : 0);
			isUnzipUnitAsset = value;
        }
	}


	public static void GetPlayerPrefsData()
	{
		if (isGetData) return;

		// The default language is 1 when the system language is Portuguese, otherwise 0.
		langType = PlayerPrefs.GetInt("LangType", Application.systemLanguage == SystemLanguage.Portuguese ? 1 : 0);
		musicOn = PlayerPrefs.GetInt("MusicOn", 1);
		sfxOn = PlayerPrefs.GetInt("SFXOn", 1);
		// The isHighbrowLogin field is stored under the IsFourGameLogin key.
		isHighbrowLogin = PlayerPrefs.GetInt("IsFourGameLogin", 0);
		alreadyLogin = PlayerPrefs.GetInt("AlreadyLogin", 0);
		isFaceBookLogin = PlayerPrefs.GetInt("IsFaceBookLogin", 0);
		cookie = PlayerPrefs.GetString("Cookie", string.Empty);
		
		// A missing time falls back to a fixed early value.
		showTimeForCRM = DateTime.ParseExact(PlayerPrefs.GetString("showTimeForCRM", "19700101120000"), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
		showTimeForAD = DateTime.ParseExact(PlayerPrefs.GetString("showTimeForAD", "19700101120000"), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);

		isUnzipUnitAsset = PlayerPrefs.GetInt("isUnzipUnitAsset", 0) == 1;

		for (int i=0; i<3; ++i)
		{
			equipItemId[i] = PlayerPrefs.GetInt(string.Format("equipItemId{0}", i), -1);
		}

        isGetData = true;
    }

	public static DateTime GetShowTimeForCRM()
	{
		if (isGetData)
			return showTimeForCRM;
		else
			return DateTime.ParseExact(PlayerPrefs.GetString("showTimeForCRM", "19700101120000"), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
	}

	public static void SetShowTimeForCRM(DateTime showTime)
	{
		showTimeForCRM = showTime;
		PlayerPrefs.SetString("showTimeForCRM", showTime.ToString("yyyyMMddHHmmss"));
	}

	public static DateTime GetShowTimeForAD()
	{
		if (isGetData)
			return showTimeForAD;
		else
			return DateTime.ParseExact(PlayerPrefs.GetString("showTimeForAD", "19700101120000"), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
	}

	public static void SetShowTimeForAD(DateTime showTime)
	{
		showTimeForAD = showTime;
		PlayerPrefs.SetString("showTimeForAD", showTime.ToString("yyyyMMddHHmmss"));
	}

	public static int GetEquipItemId(int slotNumber)
	{
		// Once data is loaded, slotNumber must be 0, 1 or 2, because the array has three entries.
		if (isGetData)
			return equipItemId[slotNumber];
		else
			return PlayerPrefs.GetInt(string.Format("equipItemId{0}", slotNumber), -1);
	}

	public static void SetEquipItemId(int slotNumber, int itemId)
	{
		equipItemId[slotNumber] = itemId;
		PlayerPrefs.SetInt(string.Format("equipItemId{0}", slotNumber), itemId);
	}
	
	public static void SetCookieInfo(string s)
	{
		cookie = s;
		PlayerPrefs.SetString("Cookie", cookie);
	}

	public static string GetCookieInfo()
	{
		if (isGetData)
			return cookie;
		else
			return PlayerPrefs.GetString("Cookie", string.Empty);
	}
	
	public static bool isValidCookieInfo()
	{
		// An empty stored cookie counts as invalid.
		return string.Empty != GetCookieInfo();
	}


    // 언어
    public static int GetLang()
    {
        if (isGetData)
            return langType;
        else
            return PlayerPrefs.GetInt("LangType", Application.systemLanguage == SystemLanguage.Portuguese ? 1 : 0);
    }
    
    public static bool IsLangDefault()
    {
        if (isGetData)
            return langType == 0;
        else
            return PlayerPrefs.GetInt("LangType", Application.systemLanguage == SystemLanguage.Portuguese ? 1 : 0) == 0;
    }
    
    public static void ToggleLang()
    {
        // 0 becomes 1, and any other value becomes 0.
        langType = IsLangDefault() ? 1 : 0;
        
        PlayerPrefs.SetInt("LangType", langType);
    }


    public static void SetLangType( int langType )
    {
        PlayerPrefs.SetInt("LangType", langType);
        PlayerPrefsManager.langType = langType;
    }




    // 사운드
    public static bool IsOnMusic()
    {
        if (isGetData)
            return musicOn == 1;
        else
            return PlayerPrefs.GetInt("MusicOn", 1) == 1;
    }

    public static void SetMusicOn(bool isON)
    {
        musicOn = isON ? 1 : 0;

        PlayerPrefs.SetInt("MusicOn", musicOn);
    }

    public static bool IsOnSFX()
    {
        if (isGetData)
            return sfxOn == 1;
        else
            return PlayerPrefs.GetInt("SFXOn", 1) == 1;
    }

    public static void SetSFXOn(bool isON)
    {
        sfxOn = isON ? 1 : 0;

        PlayerPrefs.SetInt("SFXOn", sfxOn);
    }

	public static bool IsAlreadyLogin()
	{
		if (isGetData)
			return alreadyLogin == 1;
		else
			return PlayerPrefs.GetInt("AlreadyLogin", 0) == 1;
	}

	public static bool IsFaceBookLogin()
	{
		if (isGetData)
			return isFaceBookLogin == 1;
		else
			return PlayerPrefs.GetInt("IsFaceBookLogin", 0) == 1;
	}

	public static bool IsHighbrowLogin()
	{
		if (isGetData)
			return isHighbrowLogin == 1;
		else
			return PlayerPrefs.GetInt("IsFourGameLogin", 0) == 1;
	}

	public static void SetFaceBookLogin(bool isLogin)
	{
		PlayerPrefs.SetInt("IsFaceBookLogin", isLogin ? 1 : 0);
		isFaceBookLogin = isLogin ? 1 : 0;
	}

	public static void SetAlreadyLogin()
    {
        PlayerPrefs.SetInt("AlreadyLogin", 1);
        alreadyLogin = 1;
    }

    public static void ResetAlreadyLogin()
    {
        PlayerPrefs.SetInt("AlreadyLogin", 0);
        alreadyLogin = 0;
    }

    /// <summary>
    /// Also marks AlreadyLogin; the login flag defaults to true.
    /// </summary>
    public static void LoginSuccess(bool fourGameLogin = true)
    {
        isHighbrowLogin = (fourGameLogin ? 1 : 0);
        PlayerPrefs.SetInt("IsFourGameLogin", isHighbrowLogin);

        SetAlreadyLogin();
    }

    public static string GetUniqueID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }



	public static void RemovePlayerPrefs()
	{
		// DeleteAll clears every key. The unzip flag is then written back from its cached value so
		// it survives the wipe, and the cache reloads defaults from the emptied prefs.
		PlayerPrefs.DeleteAll();
		IsUnzipUnitAsset = isUnzipUnitAsset;

		isGetData = false;
		GetPlayerPrefsData();
	}
}
