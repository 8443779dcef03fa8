/*
 * Loads item names keyed by numeric id from a CSV resource into a static dictionary that LoadTable
 * clears and refills. Rows shorter than the header are skipped, and a repeated id keeps its first
 * name.
 */
using System.Collections.Generic;

public class ItemData
{
	public string name { get; private set; }

	public ItemData(string name)
	{
		this.name = name;
	}
}

/// <summary>
/// Item names by id, from Table/ItemTable.
/// </summary>
public class ItemTable : CSVParser
{
	static Dictionary<int, ItemData> s_itemDataList = new Dictionary<int, ItemData>();
	public static Dictionary<int, ItemData> itemDataList { get { return s_itemDataList; } }

	public static void LoadTable()
	{
		s_itemDataList.Clear();
		new ItemTable().LoadFile("Table/ItemTable");
	}

	public override void Parse(string[] inputData)
	{
		if (inputData.Length < _Header.Length)
			return;
		// The first cell must be an integer, or int.Parse throws and stops the load.
		int id = int.Parse(inputData[0]);
		if (!s_itemDataList.ContainsKey(id))
			s_itemDataList.Add(id, new ItemData(inputData[1]));
	}

	public override bool VarifyKey(string keyValue)
	{
		return keyValue != null && keyValue != string.Empty;
	}
}
