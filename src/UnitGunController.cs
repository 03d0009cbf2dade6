/*
 * Targeting and gun stats for enemy units. searchTarget scans offsets around the unit's current
 * cell and keeps the result while the unit stays in that cell and the target lives. SetGunKit
 * loads radius, cooldown and effects from the unit type's settings.
 */
using UnityEngine;

public class UnitGunController : Shooter
{
	protected Container lastTarget = null;
	protected int rank = 0;
	protected Cell LastCellSearchedIn = Cell.zero;

	protected override Container searchTarget ()
	{
		if(searchCells == null) return null;
		// Reuses the cached target until the unit changes cell or the target dies, so the cells
		// are not rescanned on each call.
		if (LastCellSearchedIn == CurrentCell && lastTarget != null && lastTarget.alive) {
			return lastTarget;
		}
		lastTarget = null;
		LastCellSearchedIn = CurrentCell;
		Cell curCell = CurrentCell;
		Cell offset;
		float distToTarget = float.MaxValue;
		Container nearest = lastTarget;
		for (int i = 0; i < searchCells.Length; ++i) {
			offset = searchCells[i];
			Container candidate = Map.Tiles [curCell + offset].Unit;
			if (candidate != null && candidate.HP != null && candidate.FriendlyStatus != parentContainer.FriendlyStatus && candidate.alive) {
				// A hostile gate is returned at once, ahead of any closer unit.
				if(candidate.HP is Gate){
					lastTarget = candidate;
					return candidate;
				}
				float dist = Vector3.Distance(transform.position, candidate.myTransform.position);
				if(distToTarget > dist) {
					distToTarget = dist;
					nearest = candidate;
				}
			}
		}
		lastTarget = nearest;
		return nearest;
	}

	public override void SetGunKit (int kit)
	{
		rank = kit;
		// Stats come from the unit type only; the kit is stored as rank but does not select
		// values.
		coverageRadius = (int)GameSettings.settings.parsed_unit_list [parentContainer.Shoot.UnitType].radius;
		attackInterval = GameSettings.settings.parsed_unit_list [parentContainer.Shoot.UnitType].cooldown;
		effects = CastableEffect.deserialize (GameSettings.settings.parsed_unit_list [parentContainer.Shoot.UnitType].effect_list);
		if (parentContainer.Shoot.UnitType == XmlTagsUnitType.transport) {
			// Transports use a fixed radius of 3 with the trike's cooldown and effects.
			coverageRadius = 3;
			attackInterval = GameSettings.settings.parsed_unit_list [XmlTagsUnitType.trike].cooldown;
			effects = CastableEffect.deserialize (GameSettings.settings.parsed_unit_list [XmlTagsUnitType.trike].effect_list);
		}
		damage = CastableEffect.getDamageAmount (effects);
		setupSearchCells ();
	}
	
	public override float Experience {
		get {
			return 0;
		}
		set {
		}
	}
	
	public override int Rank {
		get {
			return rank;
		}
		set {
		}
	}

	/// <summary>
	/// Units have no turret ranking; Experience reads 0 and the Rank setter does nothing.
	/// </summary>
	public override TurretRanking Ranking {
		get {
			return null;
		}
	}
}
