/*
 * Copies the live stats of a UnitObject and/or BaseCampObject on the same GameObject into public
 * fields every frame so they can be watched in the inspector. Fields that Update writes are
 * overwritten each frame, so editing them has no effect. isDie is the one field read back: it
 * kills a living unit.
 */
using UnityEngine;

public class DebugUnitStateSetter : MonoBehaviour
{
	private UnitObject m_unitObject;

	private BaseCampObject m_baseObject;

	public int lv;

	public int currentHP;

	public int currentMaxHP;

	public int HP;

	public int Attack;

	public float AttackSpeed;

	public float AttackRange;

	public float AttackAreaRange;

	public int SpecialAttackRate;

	public int SpecialAttack;

	public float SpecialAttackRange;

	public float SpecialAttackAreaRange;

	public float MoveSpeed;

	public bool ApplyStatus;

	public GameObject targetObject;

	public bool isDie;

	private void Start()
	{
		this.m_unitObject = base.GetComponent<UnitObject>();
		this.m_baseObject = base.GetComponent<BaseCampObject>();
	}

	private void Update()
	{
		if (this.m_unitObject)
		{
			this.lv = this.m_unitObject.unitObjData.lv;
			this.currentHP = this.m_unitObject.unitObjData.currentHitPoint;
			this.currentMaxHP = this.m_unitObject.unitObjData.currentMaxHitPoint;
			this.HP = this.m_unitObject.unitObjData.hitPoint;
			this.Attack = this.m_unitObject.unitObjData.attack;
			this.AttackSpeed = this.m_unitObject.unitObjData.attackSpeed;
			this.AttackRange = this.m_unitObject.unitObjData.attackRange;
			this.AttackAreaRange = this.m_unitObject.unitObjData.attackAreaRange;
			this.MoveSpeed = this.m_unitObject.unitObjData.moveSpeed;
			if (this.m_unitObject.targetObject)
			{
				this.targetObject = this.m_unitObject.targetObject.gameObject;
			}
			else
			{
				this.targetObject = null;
			}
			// The damage equals currentMaxHP, copied a few lines above in this frame. It is dealt
			// again on every frame in which the unit is still live and isDie stays set.
			if (this.m_unitObject.isLive && this.isDie)
			{
				this.m_unitObject.OnDamage(this.currentMaxHP, false);
			}
		}
		// When both components are present, the base camp's values replace the unit's in the
		// shared fields, because this block runs second.
		if (this.m_baseObject)
		{
			this.currentHP = this.m_baseObject.baseCampObjectData.currentHitPoint;
			this.HP = this.m_baseObject.baseCampObjectData.hitPoint;
			this.Attack = this.m_baseObject.baseCampObjectData.attack;
			this.AttackRange = this.m_baseObject.baseCampObjectData.attackRange;
			if (this.m_baseObject.targetObject)
			{
				this.targetObject = this.m_baseObject.targetObject.gameObject;
			}
			else
			{
				this.targetObject = null;
			}
		}
	}
}
