using System;
using System.Collections.Generic;
using System.Text;

public static class Util
{
	static Random s_random = new Random();

	public static T Parse<T>(string name)
	{
		return (T)Enum.Parse(typeof(T), name);
	}

	public static Dictionary<string, object> CreateEntityReq(string className, int id, object[] fields)
	{
		return new Dictionary<string, object>() { { "class", className }, { "id", id }, { "fields", fields } };
	}

	public static T[] Shuffle<T>(T[] array)
	{
		for (int i = array.Length - 1; i > 0; i--)
		{
			int j = s_random.Next(i + 1);
			T temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
		return array;
	}

	// max is exclusive.
	public static int Rand(int min, int max)
	{
		return s_random.Next(min, max);
	}

	public static float RandFloat(float min, float max)
	{
		return min + (float)s_random.NextDouble() * (max - min);
	}

	public static string GetUTF8Encoding(string text)
	{
		return Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(text));
	}

	/// <summary>
	/// Cuts the text to what fits the label's width at half the font size per character, ending it
	/// with the suffix.
	/// </summary>
	public static void ClampContentForNGUILabel(UILabel label, string text, string suffix)
	{
		int maxLength = label.width / Math.Max(1, label.fontSize / 2);
		if (text.Length > maxLength)
			text = text.Substring(0, Math.Max(0, maxLength - suffix.Length)) + suffix;
		label.text = text;
	}
}
