/*
 * Spawns a stage's regular units and its bosses from the owning base camp over time. SetStageData
 * turns the StageData into one AppearPattern per pattern entry, each a shuffled list of units with
 * spawn times spread over the pattern's length. Once the stage is in the Play state and the base
 * camp is active and alive, Update sets up the run once and then advances two clocks each frame.
 * One is a per-pattern timer that releases the current pattern's units in order and moves on to
 * the next pattern. The other is a whole-run timer that releases semi bosses and bosses at their
 * own times, and when the base camp stops being active or alive the run is marked to restart from
 * the first pattern.
 */
using UnityEngine;

/// <summary>
/// Stage 유닛 자동 생성
/// </summary>
public class AutoRespawnControler : MonoBehaviour
{
  private StageData m_stageData;

  // 패턴정보
  private AppearPattern[] m_patternInfo;

  /// <summary>
  /// Must run before play starts: Update does nothing until m_stageData is set, and it reads
  /// m_patternInfo, which is built here from the same data. Calling it again rebuilds every pattern
  /// with a new random order and new times.
  /// </summary>
  public void SetStageData(StageData stageData)
  {
		m_stageData = stageData;

    _CreatePatternInfo();
  }

	/// <summary>
	/// One timed wave: appearUnitInfos ends up ordered by position with capped spawn times, and
	/// appearUnitInfoIndex is the next unit to spawn, reset to 0 each time the pattern is entered.
	/// </summary>
	public class AppearPattern
	{
		public bool isWarning;
    public AppearUnitInfo[] appearUnitInfos;
		public float patternTotalTime;
    public int appearUnitInfoIndex;
	}

	public class AppearUnitInfo
	{
      /// <summary>
      /// Each value is read and written only through the CSecureVar Get and Set calls behind the
      /// properties below.
      /// </summary>
      private SGuard.CSecureVar<int> se_unitId = new SGuard.CSecureVar<int>();
      private SGuard.CSecureVar<int> se_unitLv = new SGuard.CSecureVar<int>();
      private SGuard.CSecureVar<float> se_appearTime = new SGuard.CSecureVar<float>();


      public AppearUnitInfo(int unitid, int unitLv, float appearTime)
      {
          se_unitId.Set(unitid);
          se_unitLv.Set(unitLv);
          se_appearTime.Set(appearTime);
      }

		public int unitId
		{
        get { return se_unitId.Get(); }
        set { se_unitId.Set(value); }
		}

		public int unitLv
		{
      get { return se_unitLv.Get(); }
      set { se_unitLv.Set(value); }
		}

		public float appearTime
		{
      get { return se_appearTime.Get(); }
      set { se_appearTime.Set(value); }
		}
	}

	/// <summary>
	/// Working row used only while building a pattern: unitCount starts as this unit type's share
	/// of the pattern's units and is counted down as entries are filled.
	/// </summary>
	public struct AppearUnitPoolInfo
	{
		public int appearUnitRatio;
		public int unitCount;

		public int unitId;
		public int unitLv;
	}

  private void _CreatePatternInfo()
  {
    // One pattern per entry of se_appearUnitTime; the pattern count comes from that array alone.
    m_patternInfo = new AppearPattern[m_stageData.se_appearUnitTime.Length];
    
    for(int i = 0;i < m_patternInfo.Length;i++)
    {
      m_patternInfo[i] = _CreateAppearPattern(i);
    }
  }

  /// <summary>
  /// Builds a pattern in three steps: split the pattern's unit count across the stage's unit types
  /// by ratio, fill and shuffle the list, then assign spawn times by position.
  /// </summary>
  private AppearPattern _CreateAppearPattern(int patternIndex)
  {
    AppearPattern appearPattern = new AppearPattern();
		appearPattern.isWarning = m_stageData.GetWarning(patternIndex);
    appearPattern.patternTotalTime = m_stageData.GetAppearUnitTime(patternIndex);
    appearPattern.appearUnitInfoIndex = 0;

		AppearUnitPoolInfo[] appearPoolInfos = new AppearUnitPoolInfo[m_stageData.se_appearUnit.Length];

		// 패턴에 있는 총 유닛 수
		int appearUnitInfoCount = m_stageData.GetAppearUnitCount(patternIndex);

		// Counts down as each unit type takes its share, so the last type receives whatever is
		// left and the shares add up to appearUnitInfoCount.
		int unpoolCount = appearUnitInfoCount;

		// 패턴 시간
		float patternTotalTime = appearPattern.patternTotalTime;

		// 패턴 시간 / 유닛 수 
		float appearTimeRatio = patternTotalTime / unpoolCount;

		float totalAppearUnitRatio = 0.0f;

		// 생성 유닛 확률 비율 
		for (int i = 0; i < appearPoolInfos.Length; i++)
			{
				appearPoolInfos[i].unitId = m_stageData.GetAppearUnit(i);
				appearPoolInfos[i].unitLv = m_stageData.GetAppearUnitLv(i);
				appearPoolInfos[i].appearUnitRatio = m_stageData.GetAppearUnitRatio(i);

				totalAppearUnitRatio += appearPoolInfos[i].appearUnitRatio;
			}

		// 각 유닛별 나와 야하 하는 수
		for (int i = 0; i < appearPoolInfos.Length; i++)
			{
				int count = 0;

				// Example with 10 units and ratios 3, 2, 5: the first type gets RoundToInt(10 ×
				// 3/10) = 3 and the second gets 2. The last type takes the remaining 5 rather than
				// its own rounded share, so it absorbs any rounding difference.
				if (i == appearPoolInfos.Length - 1)
					{
						count = unpoolCount;
					}
				else
					{
						// appearUnitRatio is an int, but dividing by the float total keeps the
						// fraction.
						count = Mathf.RoundToInt(appearUnitInfoCount * (appearPoolInfos[i].appearUnitRatio / totalAppearUnitRatio));
					}

				appearPoolInfos[i].unitCount = count;

				unpoolCount -= count;
			}

    appearPattern.appearUnitInfos = new AppearUnitInfo[appearUnitInfoCount];

		// Walks the unit types in order; when the current type's count is used up it moves to the
		// next type with units left, so entries come out grouped by type before the shuffle.
		int appearUnitIndex = 0;
		for (int i = 0; i < appearPattern.appearUnitInfos.Length; i++)
			{
				if (appearUnitIndex >= appearPoolInfos.Length)
					{
						break;
					}

				if (appearPoolInfos[appearUnitIndex].unitCount > 0)
					{
						appearPattern.appearUnitInfos[i] = new AppearUnitInfo(-1, 0, 0.0f);
						appearPattern.appearUnitInfos[i].unitId = appearPoolInfos[appearUnitIndex].unitId;
						appearPattern.appearUnitInfos[i].unitLv = appearPoolInfos[appearUnitIndex].unitLv;
						// Placeholder only: every entry's appearTime is overwritten by the timing
						// loop below.
						appearPattern.appearUnitInfos[i].appearTime = appearUnitIndex / appearPoolInfos.Length;
						appearPoolInfos[appearUnitIndex].unitCount -= 1;
					}
				else
					{
						while (appearPoolInfos[appearUnitIndex].unitCount <= 0) appearUnitIndex++;
						appearPattern.appearUnitInfos[i] = new AppearUnitInfo(-1, 0, 0.0f);
						appearPattern.appearUnitInfos[i].unitId = appearPoolInfos[appearUnitIndex].unitId;
						appearPattern.appearUnitInfos[i].unitLv = appearPoolInfos[appearUnitIndex].unitLv;
						appearPattern.appearUnitInfos[i].appearTime = appearUnitIndex / appearPoolInfos.Length;
						appearPoolInfos[appearUnitIndex].unitCount -= 1;
					}
			}

		// Shuffling before timing means spawn times depend only on position, while the unit type
		// in each slot is random.
		appearPattern.appearUnitInfos = Util.Shuffle<AppearUnitInfo>(appearPattern.appearUnitInfos);

		float prevTime = 0.0f;

		// Every appearDecrement-th slot is pinned to its grid time i × appearTimeRatio; 10 units
		// give RoundToInt(2.0) = 2. With fewer than eight units the value rounds to 0 or 1, so
		// every slot is pinned.
		int appearDecrement = Mathf.RoundToInt(appearPattern.appearUnitInfos.Length / 5.0f);

		for (int i = 0; i < appearPattern.appearUnitInfos.Length; i++)
			{
				if (appearDecrement == 0)
					{
						appearPattern.appearUnitInfos[i].appearTime = i * appearTimeRatio;
					}
				else if (i % appearDecrement == 0)
					{
						appearPattern.appearUnitInfos[i].appearTime = i * appearTimeRatio;
					}
				else
					{
						// Slots between pinned ones follow the previous time by a step scaled with
						// Util.RandFloat(0.4f, 1.4f), capped at their own grid time. For a 30 s
						// pattern with 10 units the step is 3 s: slot 0 is at 0, slot 1 at min(0 +
						// 3 × r, 3), slot 2 at 6.
						appearPattern.appearUnitInfos[i].appearTime = Mathf.Min(prevTime + appearTimeRatio * Util.RandFloat(0.4f, 1.4f), i * appearTimeRatio);
					}

				prevTime = appearPattern.appearUnitInfos[i].appearTime;
			}

    return appearPattern;
  }

  // 현재 늘어난 패턴 시간
  private float m_patternTotalTimer;

  // 패턴 번호
  private int m_currentPatternIndex;

  // 현재 패턴 타이머
  private float m_currentPatternTimer;

  // 출현 보스 체크
  private bool[] m_isShowSemiBoss;
  /// <summary>
  /// Next semi boss entry to check; entries are handled strictly in order, at most one per frame.
  /// </summary>
  private int m_semiBossIndex;

  /// <summary>
  /// Per-boss shown flags; set to null once every boss entry has been handled, which stops the boss
  /// checks.
  /// </summary>
  private bool[] m_isShowBoss;
  private int m_bossIndex;

  // BaseCampObject
  private BaseCampObject m_ownerBaseCampObject;

  /// <summary>
  /// False until the first Play frame sets up the run. Cleared when the base camp is inactive or
  /// dead, so the next Play frame restarts from the first pattern and the first bosses.
  /// </summary>
  bool m_isStart = false;

	// Use this for initialization
	void Start ()
	{
		// Needs a BaseCampObject on the same GameObject; Update reads its state every frame, and
		// it is passed as the owner of every spawned unit.
		m_ownerBaseCampObject = GetComponent<BaseCampObject>();
	}

  /// <summary>
  /// Multiplies Time.deltaTime for both the pattern timer and the whole-run timer.
  /// </summary>
  float m_fixedSpeed = 1.0f;

  /// <summary>
  /// True while a warning started by a warning pattern is showing.
  /// </summary>
  bool m_isWarning;
  /// <summary>
  /// Records that a stage sub state was already active when the warning started, which decides
  /// whether leaving the warning plays the snow effect again.
  /// </summary>
  bool m_isOtherScreeneffect;

	// Update is called once per frame
	void Update ()
	{
    if(m_ownerBaseCampObject.isActive && m_ownerBaseCampObject.isLive)
    {
        if (StageManager.Instance.currentState == StageManager.StageState.Play && m_stageData != null)
        {

          // Runs once per run: resets both timers, the pattern index and the boss flags before the
          // first checks.
          if (m_isStart == false)
          {
                  m_patternTotalTimer = 0.0f;
                  m_currentPatternTimer = 0.0f;
                  m_currentPatternIndex = 0;
                  
                  if (m_stageData.se_semiBoss != null)
                  {
                    m_isShowSemiBoss = new bool[m_stageData.se_semiBoss.Length];
                    for (int i = 0; i < m_isShowSemiBoss.Length; i++)
                    {
                      m_isShowSemiBoss[i] = false;
                    }
                  }
                  m_semiBossIndex = 0;

                  if (m_stageData.se_boss != null)
                  {
                    m_isShowBoss = new bool[m_stageData.se_boss.Length];
                    for (int i = 0; i < m_isShowBoss.Length; i++)
                    {
                      m_isShowBoss[i] = false;
                    }
                  }
                  m_bossIndex = 0;
                  

                  m_isOtherScreeneffect = false;

                  // 패턴 인덱스 초기화
                  if (m_patternInfo.Length > m_currentPatternIndex)
                  {
                      // Only the first pattern's entry index is reset here; later patterns reset
                      // theirs when entered.
                      m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex = 0;
                  }
            m_isWarning = false;
            m_isStart = true;
          }
          _UpdateCheckPattern();
          _UpdateCheckBossPattern();
        }

    }
    else
    {
        if (m_isStart == true)
      {
        m_isStart = false;
      }
    }
    
		return;
	}

  /// <summary>
  /// Spawns at most one unit per frame: the current entry spawns once its appearTime is below the
  /// pattern timer. After the last entry, the pattern's length is subtracted from the timer instead
  /// of zeroing it, so time carries over. If the last unit spawns at 27.5 s of a 30 s pattern, the
  /// next pattern starts about 2.5 s later.
  /// </summary>
  void _UpdateCheckPattern()
  {
     if(m_patternInfo.Length > m_currentPatternIndex) 
     {
        m_currentPatternTimer += Time.deltaTime * m_fixedSpeed;

        if(m_patternInfo[m_currentPatternIndex].appearUnitInfos.Length > m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex)
        {
            if(m_patternInfo[m_currentPatternIndex].appearUnitInfos[m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex].appearTime < m_currentPatternTimer
                && m_patternInfo[m_currentPatternIndex].appearUnitInfos[m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex].unitId != -1)
            {

                ObjectManager.Instance.RespawnUnit(m_ownerBaseCampObject, m_patternInfo[m_currentPatternIndex].appearUnitInfos[m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex].unitId, m_patternInfo[m_currentPatternIndex].appearUnitInfos[m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex].unitLv);

                m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex++;

            }
        }
        else        
        {
            // 다음 패턴 넘어감
            m_currentPatternTimer -= m_patternInfo[m_currentPatternIndex].patternTotalTime;
            m_currentPatternIndex++;

            // Clamping keeps the index on the last pattern, which is then replayed again and
            // again, with its entry index reset each time.
            m_currentPatternIndex = Mathf.Min(m_currentPatternIndex, m_patternInfo.Length - 1);

            // 그동안 만든 패턴 인덱스 초기화
            m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex = 0;

            // 경고 패턴이 오면 경고 출력
            if (m_isWarning == false && m_patternInfo[m_currentPatternIndex].isWarning == true)
            {
            	// Only the change into a warning pattern plays the warning, so consecutive warning
            	// patterns show it once.
            	IngameUIManager.Instance.inGameScreenEffect.PlayScreenEffect(IngameScreenEffect.ScreenEffectType.Warning);
            	// The text argument is picked by LangPack.langType: one string for English, the
            	// other for every other language.
            	IngameUIManager.Instance.inGameScreenEffect.ShowSpineEffect(IngameScreenEffect.SpineDataAssetType.warning, LangPack.langType == LangPack.LangType.English ? "spa" : "por");
                
				if (StageManager.Instance.currentSubState != StageManager.StageSubState.None)
				{
					m_isOtherScreeneffect = true;
				}

                m_isWarning = true;
            }
            // 경고 제거
            else if (m_patternInfo[m_currentPatternIndex].isWarning == false && m_isWarning == true)
            {
				// When no sub state is active, the screen effect is stopped. When a blizzard sub
				// state was already active as the warning began, snow is played again, and other
				// sub states leave the effect as it is.
				if (StageManager.Instance.currentSubState != StageManager.StageSubState.None)
				{
					if(m_isOtherScreeneffect)
					{
						switch(StageManager.Instance.currentSubState)
						{
							case StageManager.StageSubState.PlayerBlizzard:
							case StageManager.StageSubState.EnemyBlizzard:
							IngameUIManager.Instance.inGameScreenEffect.PlayScreenEffect(IngameScreenEffect.ScreenEffectType.Snow);
							break;

							default:
							break;
						}
					}


				}
				else
					{
						  IngameUIManager.Instance.inGameScreenEffect.StopScreenEffect();
					}

        // Both flags are cleared in every case of leaving a warning.
        m_isOtherScreeneffect = false;
          m_isWarning = false;
            }
        }
     }
  }
    /// <summary>
    /// Uses its own timer that runs across all patterns, so boss times count from the start of the
    /// run. Semi bosses and bosses follow the same rule: entries are taken in order, and an entry
    /// with a unit id of 0 or less is marked shown and skipped. The current entry spawns with its
    /// level and hp once its appear time has passed, so a later entry cannot come before an earlier
    /// one.
    /// </summary>
    void _UpdateCheckBossPattern()
    {
       m_patternTotalTimer += Time.deltaTime * m_fixedSpeed;

      if(m_isShowSemiBoss != null && m_isShowSemiBoss.Length > 0)
      {
    if (m_isShowSemiBoss[m_semiBossIndex] == false)
    {
      if (m_stageData.GetSemiBoss(m_semiBossIndex) > 0)
      {
        if (m_stageData.GetSemiBossAppearTime(m_semiBossIndex) < m_patternTotalTimer)
        {
          UnitObject unitObject = ObjectManager.Instance.RespawnUnit(m_ownerBaseCampObject, m_stageData.GetSemiBoss(m_semiBossIndex), m_stageData.GetSemiBossLv(m_semiBossIndex), m_stageData.GetSemiBossHp(m_semiBossIndex), true);
          SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.boss_1.ToString(), false);
          unitObject.isBoss = true;

          m_isShowSemiBoss[m_semiBossIndex] = true;

          m_semiBossIndex++;

          if (m_semiBossIndex >= m_isShowSemiBoss.Length)
          {
            m_isShowSemiBoss = null;
          }
        }
      }
      else
      {
        m_isShowSemiBoss[m_semiBossIndex] = true;

        m_semiBossIndex++;

        if (m_semiBossIndex >= m_isShowSemiBoss.Length)
        {
          m_isShowSemiBoss = null;
        }
      }
    }
      }


      if(m_isShowBoss != null && m_isShowBoss.Length > 0)
      {
    if (m_isShowBoss[m_bossIndex] == false)
    {
      if (m_stageData.GetBoss(m_bossIndex) > 0)
      {
        if (m_stageData.GetBossAppearTime(m_bossIndex) < m_patternTotalTimer)
        {
          UnitObject unitObject = ObjectManager.Instance.RespawnUnit(m_ownerBaseCampObject, m_stageData.GetBoss(m_bossIndex), m_stageData.GetBossLv(m_bossIndex), m_stageData.GetBossHp(m_bossIndex), true);
          SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.boss_1.ToString(), false);
          unitObject.isBoss = true;

          m_isShowBoss[m_bossIndex] = true;

          m_bossIndex++;

          if (m_bossIndex >= m_isShowBoss.Length)
          {
            m_isShowBoss = null;
          }
        }
      }
      else
      {
        m_isShowBoss[m_bossIndex] = true;

        m_bossIndex++;

        if (m_bossIndex >= m_isShowBoss.Length)
        {
          m_isShowBoss = null;
        }
      }
    }
      }
    }
    
}
