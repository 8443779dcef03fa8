/*
 * Looks up localised text by key and loads the CSV resource on the first Get. The column is chosen
 * from the language stored in player prefs.
 */
using System.Collections.Generic;

/// <summary>
/// Localised text from Table/LangPack: one column per language, loaded on first use.
/// </summary>
public class LangPack : CSVParser
{
	public enum LangType
	{
		English = 0,
		POR = 1
	}

	static Dictionary<string, string[]> s_texts;

	public static LangType langType
	{
		get { return (LangType)PlayerPrefsManager.GetLang(); }
	}

	public static string Get(string key)
	{
		if (s_texts == null)
		{
			// The dictionary is made before loading because Parse adds straight into it.
			s_texts = new Dictionary<string, string[]>();
			new LangPack().LoadFile("Table/LangPack");
		}
		string[] texts;
		if (!s_texts.TryGetValue(key, out texts))
			return key;
		return texts[(int)langType];
	}

	public override void Parse(string[] inputData)
	{
		if (inputData.Length >= _Header.Length && !s_texts.ContainsKey(inputData[0]))
			s_texts.Add(inputData[0], new string[] { inputData[1], inputData[2] });
	}

	public override bool VarifyKey(string keyValue)
	{
		return keyValue != null && keyValue != string.Empty;
	}
}
