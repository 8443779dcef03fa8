/*
 * Feeds Mission entries into the list grid inherited from ListGridBase. UpdateList either rebuilds
 * its own list from the given missions and hands it to setData with a start index, or, when
 * refresh is set, keeps the current data and only reselects and reloads row images through
 * Refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionGrid : ListGridBase {
	private List<ListDataBase> missions;

	public void UpdateList(List<Mission> missionDatas, int index, bool refresh) {
		if (missions == null) {
			missions = new List<ListDataBase>();
		}
		
		if(!refresh)
		{
			if(missionDatas != null) {
				missions.Clear();
				for(int i = 0; i < missionDatas.Count; i++) {
					missions.Add(missionDatas[i]);
				}
			} else {
				missions.Clear();
			}
			
			if(index == -1)
			{
				// With index -1 and a non-negative visible-row count, -1 is at or below the count,
				// so the start index becomes 0.
				int viewObjectCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
				if(index <= viewObjectCount)
					index = 0;
			}
			
			setData(missions, index);
		}
		else
		{
			// now 몇개?
			int viewObjectCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
			// viewObjectCount is the clip height over the row height, rounded up, plus one; any
			// index within that first screen resets to 0. E.g. height 500 and rows of 120 give 5 +
			// 1 = 6, so index 4 becomes 0 and index 10 stays.
			if(index <= viewObjectCount)
				index = 0;
			
			Refresh(index);
		}
	}

	/// <summary>
	/// -1 leaves the selection as it is; any other index is selected before all row images are
	/// reloaded.
	/// </summary>
	public void Refresh(int index = -1)
	{
		if(index != -1)
		{
			SetSelectedIndex(index);
		}

		setAllItemImgLoad();
	}
}
