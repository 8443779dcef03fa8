/*
 * Holds one unit's definition: its identity, type, grade, text, stats, sounds, effects, attack and
 * special-attack settings, and model names, all filled once by the constructor. Numeric stats such
 * as hit points, attack, ranges, speeds, delay and cost sit in CSecureVar wrappers behind
 * properties, so every read goes through Get and every write through Set. Most other values are
 * auto-properties with private setters, while the text and sound members are public fields anyone
 * can overwrite. The name and descript getters pick between two text variants according to
 * LangPack's current language type.
 */
using UnityEngine;
using SGuard;

public class UnitData
{
    /// <summary>
    /// The first member is 0 and the rest count up by one, so Attack is 0 and SupportM is 8.
    /// unitType stores this int value.
    /// </summary>
    public enum UnitType : int
    {
		Attack = 0,
		Defense,
		Speed,
		Balance,
		Range,
		Special,
        Summon,
		SupportL,
		SupportM,
    }

	/// <summary>
	/// Numbered 0 to 9 in declaration order, from Defense (0) to Flag (9).
	/// </summary>
	public enum GrowthType : int{
		Defense = 0,
		Attack_S,
		Attack_L,
		Balance_S,
		Balance_L,
		Speed_S,
		Speed_L,
		Range_S,
		Range_L,
		Flag,		
	}
	
	/// <summary>
	/// Used for both attackType and specialAttackType. It runs from Nomal (0) to Heal (4).
	/// </summary>
	public enum AttackType : int
	{
		Nomal = 0,
		Defense,
		Fire,
		Slow,
		Heal,
	}	


	/// <summary>
	/// Only the constructor writes unitID, because the setter is private. The value lives only
	/// inside the wrapper.
	/// </summary>
	private CSecureVar<int> se_unitID = new CSecureVar<int>();
	public int unitID
    {
		get{
			return se_unitID.Get();
		}
        private set{
			se_unitID.Set(value);
		}
    }

	/// <summary>
	/// The setter is protected, so derived classes can change this after construction; every other
	/// value set by the constructor has a private setter or a wrapper.
	/// </summary>
	public bool isDrawUnit{ get; protected set;}

	private CSecureVar<int> se_unitType = new CSecureVar<int>();
    public UnitType unitType
    {
		get{
			// The stored int is cast back to the enum, so any int comes back as a UnitType value,
			// even one outside the declared members.
			return (UnitType)se_unitType.Get();
		}
        private set{
			se_unitType.Set((int)value);
		}
    }

    public int grade{ get; private set;}

	public string m_name;
	/// <summary>
	/// Returns m_name_eng only when the language type is POR; every other language gets m_name.
	/// Both are upper-cased by the constructor, but they are public fields, so later writes skip
	/// that step.
	/// </summary>
	public string name
	{
		get
		{
			if (LangPack.langType == LangPack.LangType.POR)
			{
				return m_name_eng;
			}
			return m_name;
		}
	}

	public string m_name_eng;

	public string m_desc;
	public string m_desc_eng; 
	/// <summary>
	/// Uses the same POR check as name. Descriptions are stored exactly as given, without
	/// upper-casing.
	/// </summary>
	public string descript
	{
		get
		{
			if (LangPack.langType == LangPack.LangType.POR)
			{
				return m_desc_eng;
			}
			return m_desc;
		}
	}

    public int depth{ get; private set;}
	public float size{ get; private set;}
	private CSecureVar<int> se_hitPoint = new CSecureVar<int>();
	public int hitPoint
	{
		get{
			return se_hitPoint.Get();
		}
		private set{
			se_hitPoint.Set(value);
		}
	}

    public GrowthType growthType{ get; private set;}

	/// <summary>
	/// The sound fields are public and writable after construction, unlike the stat properties.
	/// </summary>
	public SoundManager.characterSoundName appearVoice;
	public SoundManager.characterSoundName attackSound;
	public SoundManager.characterSoundName attackVoice;
	public SoundManager.characterSoundName attackHitSound;
	public SoundManager.characterSoundName specialAttackSound;
	public SoundManager.characterSoundName specialAttackVoice;
	public SoundManager.characterSoundName specialAttackHitSound;
	public SoundManager.characterSoundName damageVoice;

    public SoundManager.characterSoundName throwSound;
    public SoundManager.characterSoundName specialThrowSound;

    public AttackType attackType{ get; private set;}
    public WeaponObject.WeaponType bulletType{ get; private set;}
    public int bulletGuideLine{ get; private set;}
    public int bulletSpeed{ get; private set;}
    public EffectType attackEffect{ get; private set;}
    public EffectType attackHitEffect{ get; private set;}
	private CSecureVar<int> se_attack = new CSecureVar<int>();
    public int attack
    {
		get{
			return se_attack.Get();
		}
		private set{
			se_attack.Set(value);
		}
    }
	private CSecureVar<float> se_attackSpeed = new CSecureVar<float>();
	public float attackSpeed
	{
		get{
			return se_attackSpeed.Get();
		}
		private set{
			se_attackSpeed.Set(value);
		}
	}
	private CSecureVar<float> se_attackRange = new CSecureVar<float>();
	public float attackRange
    {
		get{
			return se_attackRange.Get();
		}
		private set{
			se_attackRange.Set(value);
		}
    }
	private CSecureVar<float> se_attackAreaRange = new CSecureVar<float>();
	public float attackAreaRange
	{
		get{
			return se_attackAreaRange.Get();
		}
		private set{
			se_attackAreaRange.Set(value);
		}
	}

    public AttackType specialAttackType{ get; private set;}
    public WeaponObject.WeaponType specialBulletType{ get; private set;}
    public int specialBulletGuideLine{ get; private set;}
    public int specialBulletSpeed{ get; private set;}
    public EffectType specialAttackEffect{ get; private set;}
    public EffectType specialAttackHitEffect{ get; private set;}
	private CSecureVar<int> se_specialAttackRate = new CSecureVar<int>();
	public int specialAttackRate
	{
		get{
			return se_specialAttackRate.Get();
		}
		private set{
			se_specialAttackRate.Set(value);
		}
	}
	private CSecureVar<int> se_specialAttack = new CSecureVar<int>();
	public int specialAttack
	{
		get{
			return se_specialAttack.Get();
		}
		private set{
			se_specialAttack.Set(value);
		}
	}
	private CSecureVar<float> se_specialAttackRange = new CSecureVar<float>();
	public float specialAttackRange
	{
		get{
			return se_specialAttackRange.Get();
		}
		private set{
			se_specialAttackRange.Set(value);
		}
	}
	private CSecureVar<float> se_specialAttackAreaRange = new CSecureVar<float>();
	public float specialAttackAreaRange
	{
		get{
			return se_specialAttackAreaRange.Get();
		}
		private set{
			se_specialAttackAreaRange.Set(value);
		}
	}

	private CSecureVar<float> se_moveSpeed = new CSecureVar<float>();
	public float moveSpeed
    {
		get{
			return se_moveSpeed.Get();
		}
		private set{
			se_moveSpeed.Set(value);
		}
    }
	private CSecureVar<float> se_delayTime = new CSecureVar<float>();
	public float delayTime
    {
		get{
			return se_delayTime.Get();
		}
		private set{
			se_delayTime.Set(value);
		}
    }

	private CSecureVar<int> se_spendResource = new CSecureVar<int>();
	public int spendResource
	{
		get{
			return se_spendResource.Get();
		}
		private set{
			se_spendResource.Set(value);
		}
	}

    public string model{ get; private set;}
    public string skin{ get; private set;}	

	/// <summary>
	/// Arguments are matched by position, and many neighbours share a type, such as the run of
	/// characterSoundName values and the int/float stats, so a swapped argument compiles. The
	/// spacial-named parameters fill specialAttackSound, specialAttackVoice and
	/// specialAttackHitSound.
	/// </summary>
	public UnitData(
	int unitID,
	bool isDrawUnit,
	int grade,
	string name,
	string name_eng,
	string decript,
	string decript_eng,
	UnitType unitType,
	int hitPoint,
	GrowthType growthType,
	SoundManager.characterSoundName appearVoice,
	SoundManager.characterSoundName attackSound,
	SoundManager.characterSoundName attackVoice,
	SoundManager.characterSoundName attackHitSound,
	SoundManager.characterSoundName spacialAttackSound,
	SoundManager.characterSoundName spacialAttackVoice,
	SoundManager.characterSoundName spacialAttackHitSound,
	SoundManager.characterSoundName damageVoice,
	SoundManager.characterSoundName throwSound,
	SoundManager.characterSoundName specialThrowSound,
	AttackType attackType,
	WeaponObject.WeaponType bulletType,
	int bulletGuideLine,
	int bulletSpeed,
	EffectType attackEffect,
	EffectType attackHitEffect,
	int attack,
	float attackSpeed,
	float attackRange,
	float attackAreaRange,
	AttackType specialAttackType,
	WeaponObject.WeaponType specialBulletType,
	int specialBulletGuideLine,
	int specialBulletSpeed,
	EffectType specialAttackEffect,
	EffectType specialAttackHitEffect,
	int specialAttackRate,
	int specialAttack,
	float specialAttackRange,
	float specialAttackAreaRange,
	float moveSpeed,
	float delayTime,
	int spendResource,
	int depth,
	float size,
	string model,
	string skin
	) 
	{
		this.unitID = unitID;
		this.isDrawUnit = isDrawUnit;
		this.grade = grade;
		// ToUpper uses the current culture. A null name or name_eng throws NullReferenceException
		// here, before the remaining members are set.
		m_name = name.ToUpper();
		m_name_eng = name_eng.ToUpper();
		m_desc = decript;
		m_desc_eng = decript_eng;
		this.unitType = unitType;
		this.hitPoint = hitPoint;
		this.growthType = growthType;
		this.appearVoice = appearVoice;
		this.attackSound = attackSound;
		this.attackVoice = attackVoice;
		this.attackHitSound = attackHitSound;
		this.specialAttackSound = spacialAttackSound;
		this.specialAttackVoice = spacialAttackVoice;
		this.specialAttackHitSound = spacialAttackHitSound;
		this.damageVoice = damageVoice;

		this.throwSound = throwSound;
		this.specialThrowSound = specialThrowSound;


		this.attackType = attackType;
		this.bulletType = bulletType;
		this.bulletGuideLine = bulletGuideLine;
		this.bulletSpeed = bulletSpeed;
		this.attackEffect = attackEffect;
		this.attackHitEffect = attackHitEffect;
		// These assignments pass through the private setters into the CSecureVar wrappers rather
		// than plain backing fields.
		this.attack = attack;
		this.attackSpeed = attackSpeed;
		this.attackRange = attackRange;
		this.attackAreaRange = attackAreaRange;
		
		this.specialAttackType = specialAttackType;
		this.specialBulletType = specialBulletType;
		this.specialBulletGuideLine = specialBulletGuideLine;
		this.specialBulletSpeed = specialBulletSpeed;
		this.specialAttackEffect = specialAttackEffect;
		this.specialAttackHitEffect = specialAttackHitEffect;
		
		this.specialAttackRate = specialAttackRate;
		this.specialAttack = specialAttack;
		this.specialAttackRange = specialAttackRange;
		this.specialAttackAreaRange = specialAttackAreaRange;
		
		this.moveSpeed = moveSpeed;
		this.delayTime = delayTime;
		this.spendResource = spendResource;
		
		this.depth = depth;
		this.size = size;
		
		this.model = model;
		this.skin = skin;
	}
}
