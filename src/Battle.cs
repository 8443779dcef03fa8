/*
 * Holds the battle's runtime pieces: two command camps with hit points and an activity timer,
 * field units whose stats grow with level, and the managers that connect them. StageManager.Start
 * reads the current stage's row, gives both camps its commandCenter hit points and hands the row
 * to the enemy camp's respawner, so ObjectManager must have run Awake and have both camp fields
 * set by then. ObjectManager spawns units at a camp's position, and UnitObject.Init scales their
 * stats from the growth table. Each manager publishes itself through a static Instance set in
 * Awake.
 */
using UnityEngine;

public class BaseCampObjectData
{
	public int hitPoint;
	public int currentHitPoint;
	public int attack;
	public float attackRange;
}

/// <summary>
/// A side's command center; activeTimer counts the seconds since it became active.
/// </summary>
public class BaseCampObject : baseObject
{
	public BaseCampObjectData baseCampObjectData = new BaseCampObjectData();
	public baseObject targetObject;
	public float activeTimer { get; private set; }
	/// <summary>
	/// Alive while current hit points stay above zero.
	/// </summary>
	public bool isLive { get { return baseCampObjectData.currentHitPoint > 0; } }

	public void Activate(int hitPoint)
	{
		baseCampObjectData.hitPoint = hitPoint;
		baseCampObjectData.currentHitPoint = hitPoint;
		// Calling Activate again refills hit points and restarts the timer from zero.
		activeTimer = 0f;
		m_isActive = true;
	}

	void Update()
	{
		// The timer counts only while active and not paused, scaled by the inherited timeScale:
		// with timeScale 2, one real second adds 2.
		if (m_isActive && !m_isPause)
			activeTimer += Time.deltaTime * timeScale;
	}
}

public class UnitObjectData
{
	public int lv;
	public int currentHitPoint;
	public int currentMaxHitPoint;
	public int hitPoint;
	public int attack;
	public float attackSpeed;
	public float attackRange;
	public float attackAreaRange;
	public float moveSpeed;
}

/// <summary>
/// A unit on the field. A stat at level L is the UnitData value times 1 + rate x (L - 1), with the
/// rates of its growth type.
/// </summary>
public class UnitObject : baseObject
{
	public UnitData unitData { get; private set; }
	public UnitObjectData unitObjData = new UnitObjectData();
	public baseObject targetObject;
	public bool isBoss;
	public bool isLive { get { return unitObjData.currentHitPoint > 0; } }

	public void Init(UnitData unitData, int lv, int maxHitPoint)
	{
		this.unitData = unitData;
		UnitGrowthData growth;
		// A growth type missing from the table gets all rates at zero, so every stat stays at its
		// base value.
		if (!UnitGrowthTable.growthDataList.TryGetValue(unitData.growthType, out growth))
			growth = new UnitGrowthData((int)unitData.growthType, 0f, 0f, 0f, 0f);
		unitObjData.lv = lv;
		// Example: base hp 100, hpRate 0.1 and level 5 give 100 x 1.4 = 140. At level 1 the factor
		// is exactly 1, so the base value is kept.
		unitObjData.hitPoint = Mathf.RoundToInt(unitData.hitPoint * (1f + growth.hpRate * (lv - 1)));
		unitObjData.attack = Mathf.RoundToInt(unitData.attack * (1f + growth.attackRate * (lv - 1)));
		unitObjData.moveSpeed = unitData.moveSpeed * (1f + growth.speedRate * (lv - 1));
		unitObjData.attackSpeed = unitData.attackSpeed;
		unitObjData.attackRange = unitData.attackRange;
		unitObjData.attackAreaRange = unitData.attackAreaRange;
		// A positive maxHitPoint replaces the maximum and the unit starts at full health. hitPoint
		// keeps the level-scaled value either way.
		unitObjData.currentMaxHitPoint = maxHitPoint > 0 ? maxHitPoint : unitObjData.hitPoint;
		unitObjData.currentHitPoint = unitObjData.currentMaxHitPoint;
		m_isActive = true;
	}

	public void OnDamage(int damage, bool isSpecialAttack)
	{
		// Clamped at zero, so isLive turns false once the damage reaches the remaining hit points.
		unitObjData.currentHitPoint = Mathf.Max(0, unitObjData.currentHitPoint - damage);
	}
}

public class ObjectManager : MonoBehaviour
{
	public static ObjectManager Instance { get; private set; }

	public BaseCampObject playerBaseCamp;
	public BaseCampObject enemyBaseCamp;

	void Awake()
	{
		Instance = this;
	}

	public UnitObject RespawnUnit(BaseCampObject owner, int unitId, int lv)
	{
		// Passes 0 with useHp false, so the unit's maximum is its level-scaled hit points.
		return RespawnUnit(owner, unitId, lv, 0, false);
	}

	// With useHp, hp replaces the unit's max hp.
	public UnitObject RespawnUnit(BaseCampObject owner, int unitId, int lv, int hp, bool useHp)
	{
		GameObject unit = new GameObject(unitId.ToString());
		// The unit spawns at the owner camp's position, and its object is named by its unit id.
		unit.transform.position = owner.transform.position;
		UnitObject unitObject = unit.AddComponent<UnitObject>();
		unitObject.Init(UnitTable.GetUnitData(unitId), lv, useHp ? hp : 0);
		return unitObject;
	}
}

/// <summary>
/// The battle: its Start loads the current stage, activates both camps and starts the enemy's
/// waves.
/// </summary>
public class StageManager : MonoBehaviour
{
	public enum StageState
	{
		Ready,
		Play
	}

	public enum StageSubState
	{
		None,
		PlayerBlizzard,
		EnemyBlizzard
	}

	public static StageManager Instance { get; private set; }

	public StageState currentState = StageState.Ready;
	public StageSubState currentSubState = StageSubState.None;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// The current stage id must be a key of StageTable, or this lookup throws before either
		// camp is activated.
		StageData stageData = StageTable.stageDataList[User.myInfo.stage.currentStageId];
		ObjectManager.Instance.playerBaseCamp.Activate(stageData.commandCenter);
		ObjectManager.Instance.enemyBaseCamp.Activate(stageData.commandCenter);
		// The enemy camp must carry an AutoRespawnControler, which receives the stage row for its
		// waves.
		ObjectManager.Instance.enemyBaseCamp.GetComponent<AutoRespawnControler>().SetStageData(stageData);
		currentState = StageState.Play;
	}
}

public class IngameUIManager : MonoBehaviour
{
	public static IngameUIManager Instance { get; private set; }

	public IngameScreenEffect inGameScreenEffect;

	void Awake()
	{
		Instance = this;
	}
}

/// <summary>
/// Full-screen effects over the battle: a screen tint and a Spine animation.
/// </summary>
public class IngameScreenEffect : MonoBehaviour
{
	public enum ScreenEffectType
	{
		Warning,
		Snow
	}

	public enum SpineDataAssetType
	{
		warning
	}

	public UISprite screen;
	public SkeletonAnimation spine;

	public void PlayScreenEffect(ScreenEffectType type)
	{
		spine.gameObject.SetActive(false);
		// The Spine animation is hidden first, and the sprite is named after the effect, e.g.
		// Snow.
		screen.spriteName = type.ToString();
		screen.gameObject.SetActive(true);
	}

	public void ShowSpineEffect(SpineDataAssetType asset, string skin)
	{
		spine.initialSkinName = skin;
		// The animation is named after the asset, here warning. Any screen tint is left as it is.
		spine.AnimationName = asset.ToString();
		spine.gameObject.SetActive(true);
	}

	public void StopScreenEffect()
	{
		screen.gameObject.SetActive(false);
		spine.gameObject.SetActive(false);
	}
}

public class TimerUI : MonoBehaviour
{
	public UILabel timerLabel;

	// mm:ss
	public void setTimerUI(float seconds)
	{
		int total = Mathf.FloorToInt(seconds);
		// Example: 125.7 seconds floors to 125 and shows 02:05.
		timerLabel.text = string.Format("{0:d2}:{1:d2}", total / 60, total % 60);
	}
}

public class Item : Entity
{
	public int itemId { get; private set; }

	public Item(int id, int itemId, int count) : base(null)
	{
		this.id = id;
		this.itemId = itemId;
	}

	public override void Init(JSONObject data)
	{
	}

	public override void Update(JSONObject data)
	{
	}
}

public class Unit : Entity
{
	public int unitId { get; private set; }
	public int lv { get; private set; }

	/// <summary>
	/// A bare unit with id -1 and level 1.
	/// </summary>
	public Unit(int unitId) : this(-1, unitId, 1, 0, 0)
	{
	}

	public Unit(int id, int unitId, int lv, int reinforce, int exp) : base(null)
	{
		this.id = id;
		this.unitId = unitId;
		this.lv = lv;
	}

	public override void Init(JSONObject data)
	{
	}

	public override void Update(JSONObject data)
	{
	}
}
