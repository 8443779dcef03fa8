/*
 * Tests the unit, growth and stage tables loaded from the bundled data, from CSV strings and from
 * JSON rows. Each load shown here replaces the earlier contents. TestHost's constructor reloads
 * the bundled tables before every test, so changes made here do not carry over. Stage 4999 stays
 * in stageDataList, while ids from 5000 up go, sorted by id, into a private round list that Rounds
 * reads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

public class TablesTests : TestHost
{
	static List<StageData> Rounds()
	{
		// Reads StageTable's private static round list by reflection.
		return (List<StageData>)typeof(StageTable).GetField("s_infinityStageDatas", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	static List<JSONObject> Rows(params string[] rows)
	{
		// Lets rows be written with single quotes, which are turned into double quotes before
		// parsing.
		return rows.Select(r => new JSONObject(r.Replace('\'', '"'))).ToList();
	}

	[Fact]
	public void UnitTableLoadsTheBundledCsvIntoItsRanges()
	{
		UnitData ranger = UnitTable.GetUnitData(1);
		Assert.Equal("RANGER", ranger.m_name);
		// Ranges are stored as the table value divided by ten; the CSV test below turns 20 into 2.
		Assert.Equal(3.5f, ranger.attackRange);
		Assert.Equal(0.5f, ranger.attackAreaRange);
		Assert.Equal(4f, ranger.specialAttackRange);
		Assert.Equal(UnitData.GrowthType.Range_S, ranger.growthType);
		Assert.True(ranger.isDrawUnit);
		// Ids 1057 to 1060 and 1100 go to the enemy list and 4001 to the summon list, and all of
		// them can still be looked up by id.
		Assert.Equal(new[] { 1057, 1058, 1059, 1060, 1100 }, UnitTable.enemyUnitDataList.Keys.OrderBy(k => k));
		Assert.Equal(new[] { 4001 }, UnitTable.summonUnitDataList.Keys);
		Assert.Equal(SoundManager.characterSoundName.boss_1, UnitTable.GetUnitData(1100).appearVoice);
		Assert.Null(UnitTable.GetUnitData(3));
	}

	[Fact]
	public void GrowthTableLoadsEveryTypeWithItsRates()
	{
		Assert.Equal(7, UnitGrowthTable.growthDataList.Count);
		UnitGrowthData speed = UnitGrowthTable.growthDataList[UnitData.GrowthType.Speed_S];
		Assert.Equal(new[] { 0.05f, 0.06f, 0.05f, 0.03f }, new[] { speed.hpRate, speed.attackRate, speed.speedRate, speed.enegryRate });
	}

	[Fact]
	public void StageTableSplitsStagesFromSortedRoundsAndReadsAppearUnits()
	{
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, StageTable.stageDataList.Keys.OrderBy(k => k));
		// The rounds are the stages kept out of stageDataList, here 5000 and 5001.
		Assert.Equal(new[] { 5000, 5001 }, Rounds().Select(s => s.stageID));
		StageData stage = StageTable.stageDataList[1];
		Assert.Equal(new[] { 1057, 1058, 1059, 1060 }, Enumerable.Range(0, 4).Select(stage.GetAppearUnit));
		// Ratios pair with the appear units by index.
		Assert.Equal(new[] { 5, 3, 3, 2 }, Enumerable.Range(0, 4).Select(stage.GetAppearUnitRatio));
		Assert.Equal(5000, stage.commandCenter);
		StageData canyon = StageTable.stageDataList[3];
		Assert.Equal(new[] { 2, 2 }, new[] { canyon.se_appearUnit.Length, canyon.GetAppearUnitLv(1) });
	}

	[Fact]
	public void CsvTextSkipsShortRowsKeepsTheFirstOfAnIdAndSplitsAtTheRangeEdges()
	{
		string header = "UnitID,Name,Name_ENG,HitPoint,GrowthType,AttackType,UnitType,AttackRange\n";
		// Two rows share id 1000, then come 1001, 4000 and 4002, and a two-field row for 2000 that
		// is shorter than the header.
		UnitTable.LoadTable(header + "1000,A,A,10,Defense,Nomal,Attack,20\n1000,B,B,10,Defense,Nomal,Attack,20\n1001,C,C,1,Defense,Nomal,Attack,0\n4000,D,D,1,Defense,Nomal,Attack,0\n4002,E,E,1,Defense,Nomal,Attack,0\n2000,short\n");
		// For a duplicate id the first row wins, so "A" stays and "B" is dropped.
		Assert.Equal("A", UnitTable.GetUnitData(1000).m_name);
		Assert.Equal(2f, UnitTable.GetUnitData(1000).attackRange);
		// 4000 goes to the enemy list and 4002 to the summon list, so the split falls between 4000
		// and 4001.
		Assert.Equal(new[] { 1001, 4000 }, UnitTable.enemyUnitDataList.Keys.OrderBy(k => k));
		Assert.Null(UnitTable.GetUnitData(2000));
		Assert.Equal(new[] { 4002 }, UnitTable.summonUnitDataList.Keys);

		// The first 4999 row wins. 5002 is given before 5000 but still ends up after it.
		StageTable.LoadTable("StageID,AppearUnitCount\n4999,1\n4999,2\n5002,3\n5000,4\n");
		Assert.Equal(1, StageTable.stageDataList[4999].GetAppearUnitCount(0));
		Assert.Equal(new[] { 5000, 5002 }, Rounds().Select(s => s.stageID));
	}

	[Fact]
	public void UnitJsonRowsKeepDefaultsSkipUnnamedRowsAndDecideDrawUnits()
	{
		UnitTable.InitTable(Rows(
			"{'id':499,'name':'Fire[.] Ice','nameEng':'x','attackRange':35}",
			"{'id':500,'name':'Rock','nameEng':'y'}",
			"{'id':12,'name':'Kept','nameEng':'z','isDrawUnit':false}",
			"{'id':13,'name':'null'}",
			"{'id':14,'name':''}"));
		UnitData fire = UnitTable.GetUnitData(499);
		// "[.]" in a name becomes a comma, and the name is upper-cased.
		Assert.Equal("FIRE, ICE", fire.m_name);
		Assert.True(fire.isDrawUnit);
		// 35 is scaled down by ten to 3.5.
		Assert.Equal(3.5f, fire.attackRange);
		// Fields missing from the row keep UnitData's defaults.
		Assert.Equal("DisasterGuy", fire.model);
		Assert.Equal(1, fire.bulletSpeed);
		// Without isDrawUnit, id 499 is drawable and id 500 is not; the explicit false on id 12 is
		// kept.
		Assert.False(UnitTable.GetUnitData(500).isDrawUnit);
		Assert.False(UnitTable.GetUnitData(12).isDrawUnit);
		// Rows whose name is the text "null" or empty are skipped.
		Assert.Null(UnitTable.GetUnitData(13));
		Assert.Null(UnitTable.GetUnitData(14));

		UnitGrowthTable.InitTable(Rows("{'type':'Attack_S','energyRate':0.5}", "{'type':'Attack_S','hpRate':9}"));
		// For a repeated type the first row wins, so hpRate stays 0 and ignores the second row's
		// 9; the JSON energyRate fills enegryRate.
		Assert.Equal(0.5f, UnitGrowthTable.growthDataList[UnitData.GrowthType.Attack_S].enegryRate);
		Assert.Equal(0f, UnitGrowthTable.growthDataList[UnitData.GrowthType.Attack_S].hpRate);
	}

	[Fact]
	public void StageJsonRowsSplitListsAndSendRoundsToTheList()
	{
		// List fields are split on '/' and matched by index. A trailing W, as in "12W", sets the
		// warning for that entry and leaves the count at 12.
		StageTable.InitTable(Rows(
			"{'id':7,'appearUnits':'3/5/7','appearUnitLvs':'1/2/3','appearUnitRatios':'4/4/2','appearUnitCounts':'8/12W/10','appearUnitTimes':'20/25/30','semiBoss':'1059','semiBossLv':'4','semiBossHp':'800','semiBossAppearTime':'15','boss':'0/1100','bossLv':'1/8','bossHp':'1/6000','bossAppearTime':'1/50'}",
			"{'id':5007,'commandCenter':1}"));
		StageData stage = StageTable.stageDataList[7];
		Assert.Equal(new[] { 3, 5, 7 }, Enumerable.Range(0, 3).Select(stage.GetAppearUnit));
		Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 3).Select(stage.GetAppearUnitLv));
		Assert.Equal(new[] { 8, 12, 10 }, Enumerable.Range(0, 3).Select(stage.GetAppearUnitCount));
		Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(stage.GetWarning));
		Assert.Equal(25, stage.GetAppearUnitTime(1));
		Assert.Equal(new[] { 1059, 4, 800, 15 }, new[] { stage.GetSemiBoss(0), stage.GetSemiBossLv(0), stage.GetSemiBossHp(0), stage.GetSemiBossAppearTime(0) });
		// Boss lists hold one entry per slot, so slot 1 reads 1100 with level 8, hp 6000 and time
		// 50.
		Assert.Equal(new[] { 1100, 8, 6000, 50 }, new[] { stage.GetBoss(1), stage.GetBossLv(1), stage.GetBossHp(1), stage.GetBossAppearTime(1) });
		// Stage 7 gives no commandCenter and reads 10000; row 5007 goes to the rounds instead of
		// stageDataList.
		Assert.Equal(10000, stage.commandCenter);
		Assert.Equal(new[] { 5007 }, Rounds().Select(s => s.stageID));
	}
}
