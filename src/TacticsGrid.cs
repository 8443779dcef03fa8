/*
 * Feeds TacticsObjectData entries into the list grid. On a full load it copies them into its own
 * list and hands that to setData; on refresh it only reselects and reloads row images.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticsGrid : ListGridBase {
	
	private List<ListDataBase> tacticItems;
	
	public void UpdateList(List<TacticsObjectData> tacticDatas, int index, bool refresh) {
		if (tacticItems == null) {
			tacticItems = new List<ListDataBase>();
		}
		
		if(!refresh)
		{
			if(tacticDatas != null) {
				tacticItems.Clear();
				for(int i = 0; i < tacticDatas.Count; i++) {
					tacticItems.Add(tacticDatas[i]);
				}
			} else {
				tacticItems.Clear();
			}
			
			if(index == -1)
			{
				int viewObjectCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
				// An index of -1 becomes 0 when the visible-row count is non-negative.
				if(index <= viewObjectCount)
					index = 0;
			}
			
			setData(tacticItems, index);
		}
		else
		{
			// now 몇개?
			int viewObjectCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
			// Any index inside the first screen of rows (clip height over row height, rounded up,
			// plus one) resets to 0 before Refresh.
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
