/*
 * Feeds friend ranking entries into the list grid. On a fresh load, UpdateList wraps each
 * FriendInfo in a new RankingData, shows or hides scrollItem by entry count and hands the list to
 * setData; on refresh it only reselects and reloads images. SetIndex selects a row without the
 * image reload.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingGrid : ListGridBase {
	private List<ListDataBase> rankingItems;
	/// <summary>
	/// Number of entries that must be exceeded before scrollItem is shown.
	/// </summary>
	public int lineCount = 5;
	public GameObject scrollItem = null;

	public void UpdateList(List<User.FriendInfo> rankingList, int index, bool refresh) {
		if (rankingItems == null) {
			rankingItems= new List<ListDataBase>();
		}
		
		if(!refresh)
		{
			if(rankingList != null) {
				rankingItems.Clear();
				for(int i = 0; i < rankingList.Count; i++) {
					// New wrappers are built on every full load, so earlier RankingData objects
					// are not reused.
					rankingItems.Add(new RankingData(rankingList[i]));
				}
			} else {
				rankingItems.Clear();
			}

			if(index == -1)
			{
				int viewObjectCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
				if(index <= viewObjectCount)
					index = 0;
			}
			
			if (scrollItem) {
				// Scale zero hides the item; e.g. with lineCount 5, six entries show it and five
				// hide it.
				scrollItem.transform.localScale = rankingItems.Count > lineCount ? Vector3.one : Vector3.zero;
			}
			
			setData(rankingItems, index);
		}
		else
		{
			// now 몇개?
			int viewObjectCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
			// Within the first screen of rows the index resets to 0, as in the other grids.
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

	public void SetIndex(int index = -1)
	{
		if(index != -1)
		{
			SetSelectedIndex(index);
		}
	}
}
