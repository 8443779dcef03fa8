using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of a list; setLoad draws it from data.
/// </summary>
public class ListObjectBase : MonoBehaviour
{
	public ListDataBase data;
	public int index;

	public virtual void setLoad()
	{
	}
}

/// <summary>
/// A scrolled list: the ListObjectBase children placed under it show the items from the first
/// shown one on, and rows left over are hidden.
/// </summary>
public class ListGridBase : MonoBehaviour
{
	public UIPanel mPanel;
	public float cellHeight = 100f;

	List<ListDataBase> m_items = new List<ListDataBase>();

	public void setData(List<ListDataBase> items, int first)
	{
		m_items = items;
		SetSelectedIndex(first);
		setAllItemImgLoad();
	}

	// Scrolls so the item at index comes first.
	public void SetSelectedIndex(int index)
	{
		ListObjectBase[] rows = GetComponentsInChildren<ListObjectBase>(true);
		for (int i = 0; i < rows.Length; i++)
		{
			bool shown = index + i < m_items.Count;
			rows[i].gameObject.SetActive(shown);
			if (shown)
			{
				rows[i].data = m_items[index + i];
				rows[i].index = index + i;
			}
		}
	}

	public void setAllItemImgLoad()
	{
		foreach (ListObjectBase row in GetComponentsInChildren<ListObjectBase>())
			row.setLoad();
	}
}
