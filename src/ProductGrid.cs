/*
 * Shows product entries in the list grid. UpdateList hands the caller's list straight to setData
 * with no copy, or on refresh reselects and reloads images through Refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProductGrid : ListGridBase {

	public void UpdateList(List<ListDataBase> productDatas, int index, bool refresh) {
		if(!refresh)
		{
			if(index == -1)
			{
				// A fresh load with index -1 starts at row 0.
				index = 0;
			}
			
			setData(productDatas, index);
		}
		else
		{
			// now 몇개?
			int viewObjectCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
			// As in the other grids, an index that falls within the first screen of rows resets to
			// 0; that screen is the clip height over the row height, rounded up, plus one.
			if(index <= viewObjectCount)
				index = 0;

			Refresh(index);
		}
	}

	public void Refresh(int index = -1)
	{
		if(index != -1)
		{
			SetSelectedIndex(index);
		}

		setAllItemImgLoad();
	}
}
