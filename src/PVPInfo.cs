/*
 * Holds the setup for one PVP match: the equipped entity and slot type of each player and enemy
 * slot, the start and end x positions, the tower count and the command-center HP. All of these are
 * set once by the constructor, which keeps the caller's array references.
 */
using UnityEngine;

public class PVPInfo
{
	public class PVPSlotInfos
	{
		public Entity equipEntity;
		public int slotType;
	}

	public float startXPos;
	public float endXPos = 30f;

	private PVPSlotInfos[] m_playerSlotInfos = new PVPSlotInfos[21];
	public PVPSlotInfos[] playerSlotInfos { 
		get { return m_playerSlotInfos; }
	}

	private PVPSlotInfos[] m_enemySlotInfos = new PVPSlotInfos[21];
	public PVPSlotInfos[] enemySlotInfos {
		get { return m_enemySlotInfos; }
	}

	public int towerCount = 1;
	public int commandCenterHP = 15000;

	public PVPInfo(PVPSlotInfos[] playerSlotInfos, PVPSlotInfos[] enemySlotInfos, float startXPos, float endXPos, int towerCount, int commandCenterHP)
	{
		m_playerSlotInfos = playerSlotInfos;
		m_enemySlotInfos = enemySlotInfos;
		this.startXPos = startXPos;
		this.endXPos = endXPos;
		this.towerCount = towerCount;
		this.commandCenterHP = commandCenterHP;
	}
}
