/*
 * Builds a PVP match setup from values entered on this component. GetPVPInfo turns 15 unit entries
 * and 6 item entries per side into two matching slot arrays. GetStageData returns a fixed stage
 * description. Both methods read the same startXPos, endXPos, towerCount and commandCenterHP
 * fields, so the slot layout and the stage agree on those values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugPVPSetter : MonoBehaviour
{
	[Serializable]
	public class DebugUnitInfos
	{
		public int unitId;

		public int unitLv;

		public int reinforce;
	}

	[Serializable]
	public class DebugItemInfos
	{
		public int itemId;
	}

	public float startXPos;

	/// <summary>
	/// GetPVPInfo reads indices 0 to 14, so this array needs at least 15 non-null elements; the
	/// same holds for enemyUnitInfos.
	/// </summary>
	public DebugUnitInfos[] playerUnitInfos = new DebugUnitInfos[15];

	/// <summary>
	/// Indices 0 to 2 are inserted before unit 5 and indices 3 to 5 before unit 10, so at least 6
	/// non-null elements are needed; the same holds for enemyItemInfos.
	/// </summary>
	public DebugItemInfos[] playerItemInfos = new DebugItemInfos[6];

	public DebugUnitInfos[] enemyUnitInfos = new DebugUnitInfos[15];

	public DebugItemInfos[] enemyItemInfos = new DebugItemInfos[6];

	public float endXPos = 30f;

	public int commandCenterHP = 15000;

	public int towerCount = 1;

	public PVPInfo GetPVPInfo()
	{
		List<PVPInfo.PVPSlotInfos> playerSlots = new List<PVPInfo.PVPSlotInfos>();
		List<PVPInfo.PVPSlotInfos> enemySlots = new List<PVPInfo.PVPSlotInfos>();
		// The resulting order per side is units 0 to 4, items 0 to 2, units 5 to 9, items 3 to 5,
		// then units 10 to 14, which gives 21 slots.
		for (int i = 0; i < 15; i++)
		{
			PVPInfo.PVPSlotInfos playerSlot;
			PVPInfo.PVPSlotInfos enemySlot;
			if (i == 5)
			{
				for (int j = 0; j < 3; j++)
				{
					playerSlot = new PVPInfo.PVPSlotInfos();
					enemySlot = new PVPInfo.PVPSlotInfos();
					if (playerItemInfos[j].itemId > 0)
					{
						// Ids above 4000 become a Unit. Other positive ids become an Item with the
						// id taken mod 2000, so 2003 gives 3 and 1500 stays 1500. Ids of 0 or
						// below leave the slot empty.
						if (playerItemInfos[j].itemId > 4000)
						{
							playerSlot.equipEntity = new Unit(playerItemInfos[j].itemId);
						}
						else
						{
							playerSlot.equipEntity = new Item(-1, playerItemInfos[j].itemId % 2000, 1);
						}
					}
					else
					{
						playerSlot.equipEntity = null;
					}
					if (enemyItemInfos[j].itemId > 0)
					{
						if (enemyItemInfos[j].itemId > 4000)
						{
							enemySlot.equipEntity = new Unit(enemyItemInfos[j].itemId);
						}
						else
						{
							enemySlot.equipEntity = new Item(-1, enemyItemInfos[j].itemId % 2000, 1);
						}
					}
					else
					{
						enemySlot.equipEntity = null;
					}
					playerSlot.slotType = 1;
					enemySlot.slotType = 1;
					playerSlots.Add(playerSlot);
					enemySlots.Add(enemySlot);
				}
			}
			else if (i == 10)
			{
				for (int k = 3; k < 6; k++)
				{
					playerSlot = new PVPInfo.PVPSlotInfos();
					enemySlot = new PVPInfo.PVPSlotInfos();
					if (playerItemInfos[k].itemId > 0)
					{
						if (playerItemInfos[k].itemId > 4000)
						{
							playerSlot.equipEntity = new Unit(playerItemInfos[k].itemId);
						}
						else
						{
							playerSlot.equipEntity = new Item(-1, playerItemInfos[k].itemId % 2000, 1);
						}
					}
					else
					{
						playerSlot.equipEntity = null;
					}
					if (enemyItemInfos[k].itemId > 0)
					{
						if (enemyItemInfos[k].itemId > 4000)
						{
							enemySlot.equipEntity = new Unit(enemyItemInfos[k].itemId);
						}
						else
						{
							enemySlot.equipEntity = new Item(-1, enemyItemInfos[k].itemId % 2000, 1);
						}
					}
					else
					{
						enemySlot.equipEntity = null;
					}
					playerSlot.slotType = 1;
					enemySlot.slotType = 1;
					playerSlots.Add(playerSlot);
					enemySlots.Add(enemySlot);
				}
			}
			playerSlot = new PVPInfo.PVPSlotInfos();
			enemySlot = new PVPInfo.PVPSlotInfos();
			// A unit is built only when UnitTable knows the id. The level is raised to at least 1,
			// so 0 becomes 1. An unknown id still adds an empty slot, so the count stays at 21.
			if (UnitTable.GetUnitData(playerUnitInfos[i].unitId) != null)
			{
				playerSlot.equipEntity = new Unit(-1, playerUnitInfos[i].unitId, Mathf.Max(playerUnitInfos[i].unitLv, 1), playerUnitInfos[i].reinforce, 0);
			}
			else
			{
				playerSlot.equipEntity = null;
			}
			playerSlot.slotType = 0;
			if (UnitTable.GetUnitData(enemyUnitInfos[i].unitId) != null)
			{
				enemySlot.equipEntity = new Unit(-1, enemyUnitInfos[i].unitId, Mathf.Max(enemyUnitInfos[i].unitLv, 1), enemyUnitInfos[i].reinforce, 0);
			}
			else
			{
				enemySlot.equipEntity = null;
			}
			enemySlot.slotType = 0;
			playerSlots.Add(playerSlot);
			enemySlots.Add(enemySlot);
		}
		return new PVPInfo(playerSlots.ToArray(), enemySlots.ToArray(), startXPos, endXPos, towerCount, commandCenterHP);
	}

	public StageData GetStageData()
	{
		// Apart from the random value from Util.Rand(0, 12), every argument is a literal except
		// the four fields shared with GetPVPInfo.
		return new StageData(5000, Util.Rand(0, 12), 0, 0, "PVP", "PVP", "PVP", "PVP", SoundManager.bgmSoundName.ingame_boss, StageData.VConditionType.Nomal, 0, startXPos, endXPos, towerCount, 2000, 20000, null, -1, 0, 1, 1, 0, commandCenterHP, null, null, null, null, null, null, null, null, null, null, null, null, null, 500);
	}
}
