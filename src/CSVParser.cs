using UnityEngine;

/// <summary>
/// Base of the CSV tables: the first line is the header, each later line goes to Parse when its
/// first cell passes VarifyKey.
/// </summary>
public abstract class CSVParser
{
	protected string[] _Header;

	public abstract void Parse(string[] inputData);

	public abstract bool VarifyKey(string keyValue);

	public void LoadFile(string path)
	{
		LoadText(Resources.Load<TextAsset>(path).text);
	}

	public void LoadText(string text)
	{
		string[] lines = text.Replace("\r", string.Empty).Split('\n');
		_Header = lines[0].Split(',');
		for (int i = 1; i < lines.Length; i++)
		{
			string[] row = lines[i].Split(',');
			if (VarifyKey(row[0]))
				Parse(row);
		}
	}
}
