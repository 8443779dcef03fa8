/*
 * Runs the battle and event scripts through the stubbed frame loop at 60 frames a second and
 * checks enemy spawning, the warning and blizzard screen effects, boss appearances, unit stats,
 * the event timer and button, the PVP debug setter and the skeleton colour. Battle builds each
 * scene inside an inactive object and activates it only after the managers are added, so their
 * Awake calls all run at that point. Units are counted by searching the active scene, so destroyed
 * units drop out of the count. EngineLoop.Clear in the middle of a test starts a fresh scene for
 * its second half.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : TestHost
{
	static User UserAt(int clearStageId, int currentStageId)
	{
		return new User(new JSONObject(string.Format("{{\"stage\":{{\"clearStageId\":{0},\"currentStageId\":{1}}}}}", clearStageId, currentStageId)));
	}

	// The battle scene: stage and object managers, both camps, the enemy's waves, the screen effects.
	static void Battle(int stageId)
	{
		// The user has cleared the stage just below the one played; for example, Battle(9) gives
		// clearStageId 8 and currentStageId 9.
		User.myInfo = UserAt(stageId - 1, stageId);
		// Each EngineLoop.Step adds this to Time.time, so 60 steps make one second of game time.
		Time.deltaTime = 1f / 60f;
		new GameObject("SoundManager").AddComponent<SoundManager>();
		GameObject battle = new GameObject("Battle");
		battle.SetActive(false);
		battle.AddComponent<StageManager>();
		battle.AddComponent<IngameUIManager>();
		// The respawn controller goes on the enemy camp while the scene is still inactive, so it
		// wakes with the managers at SetActive(true).
		battle.AddComponent<ObjectManager>().enemyBaseCamp.gameObject.AddComponent<AutoRespawnControler>();
		battle.SetActive(true);
	}

	static UnitObject[] Units()
	{
		return Find<UnitObject>();
	}

	static IngameScreenEffect Screen()
	{
		return IngameUIManager.Instance.inGameScreenEffect;
	}

	[Fact]
	public void TheFirstPatternSpawnsByRatioWithinItsTimeOneAFrame()
	{
		Battle(1);
		// This holds the most units added in any single frame; the assertion that it is 1 shows
		// the spawns are spread one per frame.
		int most = 0;
		for (int frame = 0; frame < 1190; frame++)
		{
			int before = Units().Length;
			EngineLoop.Step(1);
			most = Mathf.Max(most, Units().Length - before);
		}
		Assert.Equal(StageManager.StageState.Play, StageManager.Instance.currentState);
		// After 1190 frames the battle is still running and the enemy camp is untouched; the ten
		// units counted by id are all at level 2 and still stand at the enemy camp.
		Assert.Equal(5000, ObjectManager.Instance.enemyBaseCamp.baseCampObjectData.currentHitPoint);
		Assert.Equal(1, most);
		Assert.Equal(new[] { 4, 2, 2, 2 }, new[] { 1057, 1058, 1059, 1060 }.Select(id => Units().Count(u => u.unitData.unitID == id)));
		Assert.All(Units(), u => Assert.Equal(2, u.unitObjData.lv));
		Assert.All(Units(), u => Assert.Equal(ObjectManager.Instance.enemyBaseCamp.transform.position, u.transform.position));
		// Another 1190 frames raise the total to 22 units.
		EngineLoop.Step(1190);
		Assert.Equal(22, Units().Length);

		// Two units at 5/3/3/2 make counts 1/0/0/1, so the empty entries are passed over.
		EngineLoop.Clear();
		StageTable.LoadTable(Resources.Load<TextAsset>("Table/StageTable").text.Replace("10/12W/8,20/20/30", "2,20"));
		Battle(1);
		EngineLoop.Step(1190);
		Assert.Equal(new[] { 1057, 1060 }, Units().Select(u => u.unitData.unitID).OrderBy(id => id));
	}

	[Fact]
	public void AWarningPatternShowsTheWarningUntilAPlainOneAndTheLastPatternRepeats()
	{
		Battle(1);
		// After 1205 frames the warning is on screen, and the spine shows the spa skin for the
		// default language.
		EngineLoop.Step(1205);
		Assert.True(Screen().screen.gameObject.activeSelf);
		Assert.Equal("Warning", Screen().screen.spriteName);
		Assert.Equal(new[] { "warning", "spa" }, new[] { Screen().spine.AnimationName, Screen().spine.initialSkinName });
		EngineLoop.Step(1200);
		Assert.False(Screen().screen.gameObject.activeSelf);
		EngineLoop.Step(3500);
		// The sum counts each pattern's units once, plus a second round of the last pattern's
		// eight, because the last pattern repeats.
		Assert.Equal(10 + 12 + 8 + 8, Units().Length);
	}

	[Fact]
	public void AWarningDuringABlizzardBringsTheSnowBackInPortuguese()
	{
		// Language type 1 makes the warning spine use the por skin.
		PlayerPrefsManager.SetLangType(1);
		Battle(1);
		// With a blizzard under way when the warning comes, the screen returns to Snow after the
		// warning ends instead of turning off, and the spine is hidden.
		StageManager.Instance.currentSubState = StageManager.StageSubState.EnemyBlizzard;
		EngineLoop.Step(1205);
		Assert.Equal("por", Screen().spine.initialSkinName);
		EngineLoop.Step(1200);
		Assert.True(Screen().screen.gameObject.activeSelf);
		Assert.Equal("Snow", Screen().screen.spriteName);
		Assert.False(Screen().spine.gameObject.activeSelf);
	}

	[Fact]
	public void BossesSpawnOnceAtTheirTimesWithTheirHpAndAnEmptySlotIsSkipped()
	{
		// Stage 9 has no regular units, since its count is 0. The semi-boss 1059 has level 4 and
		// 800 HP and appears at time 1. In the boss lists the 0 entry is an empty slot that is
		// skipped, which leaves boss 1100 at level 5 with 3000 HP at time 2.
		StageTable.InitTable(new List<JSONObject>() { new JSONObject(("{'id':9,'commandCenter':700,'appearUnits':'1057','appearUnitLvs':'1','appearUnitRatios':'1','appearUnitCounts':'0','appearUnitTimes':'100',"
			+ "'semiBoss':'1059','semiBossLv':'4','semiBossHp':'800','semiBossAppearTime':'1','boss':'0/1100','bossLv':'1/5','bossHp':'1/3000','bossAppearTime':'1/2'}").Replace('\'', '"')) });
		Battle(9);
		EngineLoop.Step(50);
		Assert.Empty(Units());
		// Seventy frames pass time 1, which is 60 frames, so the semi-boss alone has appeared.
		EngineLoop.Step(20);
		UnitObject semiBoss = Units().Single();
		Assert.Equal(new[] { 1059, 4, 800 }, new[] { semiBoss.unitData.unitID, semiBoss.unitObjData.lv, semiBoss.unitObjData.currentMaxHitPoint });
		Assert.True(semiBoss.isBoss);
		// By frame 670 the boss has appeared at time 2 and the semi-boss has not spawned again;
		// each appearance played boss_1 once.
		EngineLoop.Step(600);
		UnitObject boss = Units().Single(u => u.unitData.unitID == 1100);
		Assert.Equal(3000, boss.unitObjData.currentHitPoint);
		Assert.Equal(2, Units().Length);
		Assert.Equal(new[] { "boss_1", "boss_1" }, SoundManager.instance.effectSource.played);

		// Empty boss lists spawn nothing.
		EngineLoop.Clear();
		// The loaded table is given empty boss arrays, so nothing spawns in 700 frames.
		StageTable.stageDataList[9].se_semiBoss = new SGuard.CSecureVar<int>[0];
		StageTable.stageDataList[9].se_boss = new SGuard.CSecureVar<int>[0];
		Battle(9);
		EngineLoop.Step(700);
		Assert.Empty(Units());
	}

	[Fact]
	public void UnitStatsFollowLevelAndGrowthAndTheDebugSetterMirrorsAndKills()
	{
		Battle(1);
		EngineLoop.Step(1);
		// This spawns unit 1057 at level 3 on the player camp; the setter's values are read after
		// a frame has passed.
		UnitObject unit = ObjectManager.Instance.RespawnUnit(ObjectManager.Instance.playerBaseCamp, 1057, 3);
		DebugUnitStateSetter setter = unit.gameObject.AddComponent<DebugUnitStateSetter>();
		EngineLoop.Step(1);
		Assert.Equal(new[] { 3, 96, 96, 12 }, new[] { setter.lv, setter.HP, setter.currentMaxHP, setter.Attack });
		Assert.Equal(1.02f, setter.MoveSpeed, 4);
		Assert.Equal(1f, setter.AttackRange);
		// Setting isDie kills the unit by the next frame.
		setter.isDie = true;
		EngineLoop.Step(1);
		Assert.False(unit.isLive);

		// Passing 5000 and true gives a boss whose maximum HP is the 5000 passed, while its table
		// HP stays at 2000.
		UnitObject boss = ObjectManager.Instance.RespawnUnit(ObjectManager.Instance.playerBaseCamp, 1100, 1, 5000, true);
		Assert.Equal(new[] { 2000, 5000 }, new[] { boss.unitObjData.hitPoint, boss.unitObjData.currentMaxHitPoint });

		// On a base camp the setter reports the camp's HP of 5000.
		DebugUnitStateSetter campSetter = ObjectManager.Instance.playerBaseCamp.gameObject.AddComponent<DebugUnitStateSetter>();
		EngineLoop.Step(1);
		Assert.Equal(5000, campSetter.HP);
	}

	[Fact]
	public void EventTimeShowsTheRoundAndThePlayerCampsScaledTime()
	{
		Battle(1);
		EFCTime time = new GameObject("EFCTime").AddComponent<EFCTime>();
		time.Init(3);
		Assert.Equal("ROUND : 3", time.roundLabel.text);
		// Sixty-one frames at 1/60 s pass one second, shown as 00:01.
		EngineLoop.Step(61);
		Assert.Equal("00:01", time.timerUI.timerLabel.text);
		// With the player camp's time scale at 60, the next 60 frames add a minute, giving 01:01.
		ObjectManager.Instance.playerBaseCamp.SetTimeScale(60f);
		EngineLoop.Step(60);
		Assert.Equal("01:01", time.timerUI.timerLabel.text);
	}

	[Fact]
	public void TheEventButtonUnlocksAtStage25WithOnePopupAndStartsEventMode()
	{
		LobbyUIManager lobby = Program.BuildLobby();
		EFCButton button = new GameObject("EFCButton").AddComponent<EFCButton>();
		// Stage 25 is not cleared yet, so the button is locked and a click only shows the unlock
		// hint.
		User.myInfo = UserAt(24, 25);
		button.ShowUI();
		Assert.Equal(new[] { true, false }, new[] { button.lockIcon.activeSelf, button.nomalIcon.activeSelf });
		button.OnClickBtn();
		Assert.Equal(new[] { "btn_main" }, SoundManager.instance.effectSource.played);
		Assert.Equal("Clear stage 25 to open the endless mode.", Find<InfoPopup>().Single().descLabel.text);

		User.myInfo = UserAt(25, 26);
		// Refreshing twice and then showing still yields a single "open" popup.
		button.RefreshUI();
		button.RefreshUI();
		button.ShowUI();
		Assert.Equal(new[] { false, true }, new[] { button.lockIcon.activeSelf, button.nomalIcon.activeSelf });
		Assert.Equal(new[] { "The endless mode is open!" }, Find<InfoPopup>().Select(p => p.descLabel.text));
		// The flag is reset so the assertion shows that the click sets it again while loading the
		// EFC level.
		EFC.ResetInited();
		button.OnClickBtn();
		Assert.Equal("EFC", Application.loadedLevelName);
		Assert.True(EFC.isInited);
	}

	[Fact]
	public void ThePvpSetterFillsTwentyOneSlotsASideInOrderAndItsStage()
	{
		DebugPVPSetter setter = new GameObject("PVP").AddComponent<DebugPVPSetter>();
		for (int i = 0; i < 15; i++)
		{
			// Every player slot gets unit 1 at level 0, except slot 3, which gets unit 77. The
			// asserts show level 0 read as level 1 in slot 0 and slot 3 left empty.
			setter.playerUnitInfos[i] = new DebugPVPSetter.DebugUnitInfos() { unitId = i == 3 ? 77 : 1, unitLv = 0 };
			setter.enemyUnitInfos[i] = new DebugPVPSetter.DebugUnitInfos() { unitId = 1057, unitLv = 4 };
		}
		// Items 4001 and 4002 land as units in slots 5 and 15, 2005 becomes item 5 in slot 6, and
		// 0 leaves slot 7 empty.
		int[] items = { 4001, 2005, 0, 1, 2, 4002 };
		for (int i = 0; i < 6; i++)
		{
			setter.playerItemInfos[i] = new DebugPVPSetter.DebugItemInfos() { itemId = items[i] };
			setter.enemyItemInfos[i] = new DebugPVPSetter.DebugItemInfos();
		}
		setter.towerCount = 3;
		PVPInfo info = setter.GetPVPInfo();
		Assert.Equal(21, info.playerSlotInfos.Length);
		Assert.Equal(21, info.enemySlotInfos.Length);
		// Slots 5 to 7 and 13 to 15 have type 1 and the rest type 0, on both sides.
		Assert.Equal("000001110000011100000", string.Concat(info.playerSlotInfos.Select(s => s.slotType)));
		Assert.Equal("000001110000011100000", string.Concat(info.enemySlotInfos.Select(s => s.slotType)));
		Assert.Equal(4001, ((Unit)info.playerSlotInfos[5].equipEntity).unitId);
		Assert.Equal(5, ((Item)info.playerSlotInfos[6].equipEntity).itemId);
		Assert.Null(info.playerSlotInfos[7].equipEntity);
		Assert.Equal(4002, ((Unit)info.playerSlotInfos[15].equipEntity).unitId);
		Assert.Null(info.playerSlotInfos[3].equipEntity);
		Assert.Equal(1, ((Unit)info.playerSlotInfos[0].equipEntity).lv);
		Assert.Equal(4, ((Unit)info.enemySlotInfos[20].equipEntity).lv);
		Assert.Null(info.enemySlotInfos[5].equipEntity);

		setter.startXPos = 2f;
		StageData stage = setter.GetStageData();
		Assert.Equal(new[] { 5000f, 2f, 30f, 3f, 15000f }, new[] { stage.stageID, stage.startPos, stage.endPos, stage.towerCount, stage.commandCenter });
	}

	[Fact]
	public void TheDebugColourReachesTheSkeleton()
	{
		GameObject spine = new GameObject("Spine");
		SkeletonAnimation skeleton = spine.AddComponent<SkeletonAnimation>();
		DebugSpineSkeletonColor colour = spine.AddComponent<DebugSpineSkeletonColor>();
		// Only green and alpha change, so after a frame the skeleton keeps red and blue at 1.
		colour.g = 0.5f;
		colour.a = 0.25f;
		EngineLoop.Step(1);
		Assert.Equal(new[] { 1f, 0.5f, 1f, 0.25f }, new[] { skeleton.skeleton.R, skeleton.skeleton.G, skeleton.skeleton.B, skeleton.skeleton.A });
	}
}
