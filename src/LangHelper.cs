/*
 * Serves display strings from a built-in table of English defaults keyed by identifier, built
 * lazily on first use. Every public entry point first calls InitLocalizedLanguage, so callers need
 * no set-up order. The shorter overloads forward to the longest form, passing null for the omitted
 * optional values.
 */
using UnityEngine;
using System.Collections.Generic;

public class LangHelper
{
	private static Dictionary<string, string> defaultLanguageDictionary;
	private static Dictionary<string, string> languageDictionary;
	private static Font _japaneseFont;

	/// <summary>
	/// Loaded once and cached; if Resources.Load finds nothing, the field stays null and the next
	/// access tries again.
	/// </summary>
	private static Font japaneseFont
	{
		get
		{
			if (_japaneseFont == null)
			{
				_japaneseFont = (Font)Resources.Load("Hiragino-Kaku-Gothic-Std");
			}
			return _japaneseFont;
		}
	}
	
	public static void InitLocalizedLanguage()
	{
		// Both tables must exist to skip the work; if either is null, both are rebuilt.
		if (languageDictionary != null && defaultLanguageDictionary != null)
		{
			return;
		}
		InitAndLoadDefaultLanguageCollection();
		// This table starts empty, and GetLocalText reads only the default table.
		languageDictionary = new Dictionary<string, string>();
	}

	public static string GetLocalText(string localizedKey)
	{
		InitLocalizedLanguage();
		// Unknown keys give string.Empty; for example, "SolvedIn" returns "Solved in {0} moves"
		// with the placeholder left for the caller to fill. A null key makes ContainsKey throw.
		if (defaultLanguageDictionary.ContainsKey(localizedKey))
		{
			return defaultLanguageDictionary[localizedKey];
		}
		return string.Empty;
	}
	
	
	public static void SetLocalText(GameObject textObj, string localizedKey, int fontSize)
	{
		SetLocalText(textObj, localizedKey, fontSize, null, null);
	}

	public static void SetLocalText(GameObject textObj, string localizedKey, int fontSize, float? yPosDown)
	{
		SetLocalText(textObj, localizedKey, fontSize, yPosDown, null);
	}

	public static void SetLocalText(GameObject textObj, string localizedKey, int fontSize, float? yPosDown, float? scaleX)
	{
		InitLocalizedLanguage();
	}
	
	public static void SetLocalFont(GameObject textObj, int fontSize)
	{
		SetLocalFont(textObj, fontSize, null);
	}

	public static void SetLocalFont(GameObject textObj, int fontSize, float? yPosDown)
	{
		InitLocalizedLanguage();
	}
	
	
	public static void SetLocalTexture(GameObject obj, string localizedKey)
	{
		SetLocalTexture(obj, localizedKey, null);
	}

	public static void SetLocalTexture(GameObject obj, string localizedKey, float? scaleX)
	{
		InitLocalizedLanguage();
	}

	public static void SetLocalTextureMat(Material mat, string localizedKey)
	{
		InitLocalizedLanguage();
	}

	public static Material SetLocalTextureDuplicateMat(Material mat, string localizedKey)
	{
		InitLocalizedLanguage();
		// Returns the very material it was given.
		return mat;
	}
	
	private static void InitAndLoadDefaultLanguageCollection()
	{
		// Dictionary.Add throws on a repeated key, so each key below must be unique.
		Dictionary<string, string> dict = new Dictionary<string, string>();
		
		dict.Add("Beginner", "Beginner");
		dict.Add("Medium", "Medium");
		dict.Add("Hard", "Hard");
		dict.Add("Extreme", "Extreme");
		dict.Add("Multiball4x4", "Multi-ball 4x4");

		dict.Add("Congrats", "Congratulations!");
		dict.Add("ConnectionTimedOut", "Connection Timed Out");
		dict.Add("ConnectionTimedOutMsg", "Server connection timed out.\nPlease try again later.");

		dict.Add("PerfectStarsMsg", "Perfect stars achieved for all levels. '{0}' unlocked for free!");
		dict.Add("LevelComplete", "Level Complete!");
		dict.Add("NewRecord", "New Record!");
		dict.Add("SolvedIn", "Solved in {0} moves");
		dict.Add("PrevRecord", "Prev record: {0}");

		dict.Add("LevelPackCompleted", "Level pack completed!");
		dict.Add("UnlockedNewPack", "You've unlocked a new Level Pack!");
		dict.Add("UnlocksAfterPreviousPackCompleted", "This unlocks after all levels from previous pack are completed");
		
		// The shared field is assigned only after the whole table has been built.
		defaultLanguageDictionary = dict;
	}	
}
