/*
 * Keeps a stage's id, map positions, tower count and command center value, plus its lists of
 * appearing units, semi-bosses and bosses, each indexed by pattern. The unit, unit-time, semi-boss
 * and boss lists are wrapped in CSecureVar and read back through Get. Levels, ratios, HP, appear
 * counts and appear times stay plain arrays. Every getter indexes its array directly, so an index
 * past a list's end throws.
 */
using SGuard;

/// <summary>
/// One stage as StageTable reads it. Appear counts are kept as text: a trailing W marks the
/// pattern as a warning wave, as in "8/12W/10".
/// </summary>
public class StageData
{
	public enum VConditionType
	{
		Nomal
	}

	public CSecureVar<int>[] se_appearUnit;
	public CSecureVar<int>[] se_appearUnitTime;
	public CSecureVar<int>[] se_semiBoss;
	public CSecureVar<int>[] se_boss;

	int[] m_appearUnitLv;
	int[] m_appearUnitRatio;
	string[] m_appearUnitCount;
	int[] m_semiBossLv;
	int[] m_semiBossHp;
	int[] m_semiBossAppearTime;
	int[] m_bossLv;
	int[] m_bossHp;
	int[] m_bossAppearTime;

	public int stageID { get; private set; }
	public float startPos { get; private set; }
	public float endPos { get; private set; }
	public int towerCount { get; private set; }
	public int commandCenter { get; private set; }

	public StageData(int stageID, int mapType, int nearMapType, int farMapType, string name, string name_eng, string descript, string descript_eng,
		SoundManager.bgmSoundName bgm, VConditionType vConditionType, int vConditionValue, float startPos, float endPos, int towerCount,
		int rewardMoney, int rewardExp, int[] rewardUnit, int appearNpcUnit, int appearNpcUnitRatio, int appearNpcUnitLv, int appearNpcUnitHP,
		int appearNpcUnitTime, int commandCenter, int[] appearUnit, int[] appearUnitLv, int[] appearUnitRatio, string[] appearUnitCount,
		int[] appearUnitTime, int[] semiBoss, int[] semiBossLv, int[] semiBossHp, int[] semiBossAppearTime, int[] boss, int[] bossLv,
		int[] bossHp, int[] bossAppearTime, int clearLimitSecond)
	{
		this.stageID = stageID;
		this.startPos = startPos;
		this.endPos = endPos;
		this.towerCount = towerCount;
		this.commandCenter = commandCenter;
		// _Secure passes null through, so a stage built without one of these lists still
		// constructs; only its getters throw when called.
		se_appearUnit = _Secure(appearUnit);
		se_appearUnitTime = _Secure(appearUnitTime);
		se_semiBoss = _Secure(semiBoss);
		se_boss = _Secure(boss);
		m_appearUnitLv = appearUnitLv;
		m_appearUnitRatio = appearUnitRatio;
		m_appearUnitCount = appearUnitCount;
		m_semiBossLv = semiBossLv;
		m_semiBossHp = semiBossHp;
		m_semiBossAppearTime = semiBossAppearTime;
		m_bossLv = bossLv;
		m_bossHp = bossHp;
		m_bossAppearTime = bossAppearTime;
	}

	/// <summary>
	/// Each int is set into its own CSecureVar, so the result keeps the input's length and order;
	/// an empty array gives an empty array.
	/// </summary>
	static CSecureVar<int>[] _Secure(int[] values)
	{
		if (values == null)
			return null;
		CSecureVar<int>[] secure = new CSecureVar<int>[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			secure[i] = new CSecureVar<int>();
			secure[i].Set(values[i]);
		}
		return secure;
	}

	public int GetAppearUnit(int index) { return se_appearUnit[index].Get(); }
	public int GetAppearUnitLv(int index) { return m_appearUnitLv[index]; }
	public int GetAppearUnitRatio(int index) { return m_appearUnitRatio[index]; }
	public int GetAppearUnitTime(int index) { return se_appearUnitTime[index].Get(); }
	/// <summary>
	/// TrimEnd strips every trailing uppercase W before parsing. With counts {"8", "12W", "10"},
	/// index 1 gives 12 and GetWarning(1) is true, while index 0 gives 8 and false. Text that is
	/// not a number once W is removed, a lowercase w included, makes int.Parse throw.
	/// </summary>
	public int GetAppearUnitCount(int index) { return int.Parse(m_appearUnitCount[index].TrimEnd('W')); }
	public bool GetWarning(int index) { return m_appearUnitCount[index].EndsWith("W"); }

	public int GetSemiBoss(int index) { return se_semiBoss[index].Get(); }
	public int GetSemiBossLv(int index) { return m_semiBossLv[index]; }
	public int GetSemiBossHp(int index) { return m_semiBossHp[index]; }
	public int GetSemiBossAppearTime(int index) { return m_semiBossAppearTime[index]; }

	public int GetBoss(int index) { return se_boss[index].Get(); }
	public int GetBossLv(int index) { return m_bossLv[index]; }
	public int GetBossHp(int index) { return m_bossHp[index]; }
	public int GetBossAppearTime(int index) { return m_bossAppearTime[index]; }
}
