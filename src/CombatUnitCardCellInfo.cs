using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using UnityEngine;

/// <summary>
/// The card of a combat entity: hull, relation, and whether it is the own attack or follow target
/// (with the attack cooldown).
/// </summary>
public class CombatUnitCardCellInfo : UnitCardCellInfoBase
{
	public CombatUnitCardCellInfo(Transform prefab, CombatEntity entity) : base(prefab, entity)
	{
	}

	protected override void SetCardVisuals(UnitCardCellBase cell)
	{
		var card = (CombatUnitCardCell)cell;
		var entity = (CombatEntity)mCellData;
		var state = TibProxy.gameState;

		card.hull = entity.Hull;
		card.maxHull = entity.MaxHull;
		card.relationType = entity.Relation;
		card.isAttackTarget = state != null && state.MyAttackTarget == entity;
		card.isFollowTarget = state != null && state.MyFollowTarget == entity;
		card.cooldownRemaining = card.isAttackTarget ? state.AttackCooldown.RemainingSeconds : 0f;
	}
}
