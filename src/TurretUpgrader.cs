/*
 * Replaces a finished turret with one of two upgrade prefabs. StartUpgradeTo deactivates the
 * tower, picks the branch, and either plays the disappear animation or spawns the replacement at
 * once. SpawnUpgradedTurret raises the tower tier, resets the tile terrain, wakes the pooled
 * replacement at the tile center and returns this container to the pool.
 */
using UnityEngine;

public class TurretUpgrader : ContainerComponent
{
	public GameObject firstUpgradePrefab = null;
	public GameObject secondUpgradePrefab = null;
	
	private GameObject upgradePrefab = null;
	
	public override void Init_DontCallMeManually ()
	{
	}
	
	public override void WakeUp_DontCallMeManually ()
	{
	}
	
	public override void Hibernate_DontCallMeManually ()
	{
	}
	
	public bool UpgradeInProcess {
		get {
			return (animation != null && animation.isPlaying);
		}
	}
	
	public void StartUpgradeTo (int upgradeBranch)
	{
		if (!canUpgrade ()) {
			return;
		}
		parentContainer.Tower.IsTowerActive = false;
		// Branch 2 selects the second prefab; any other value selects the first.
		upgradePrefab = (upgradeBranch == 2) ? secondUpgradePrefab : firstUpgradePrefab;
		if (animation != null) {
			animation.Play (parentContainer.Prefab.name + "Disappear");
		} else {
			SpawnUpgradedTurret ();
		}
	}
	
	public void SpawnUpgradedTurret ()
	{
		if (upgradePrefab != null) {
			if (parentContainer.Tower != null && upgradePrefab != null) {
				parentContainer.Tower.UpgradeTier ();
			}
			Map.Tiles [myTransform].TerrType = TerrainType.Plato;

			if (upgradePrefab != null) {
				Container instantiatedPrefab = ObjectPool.Get (upgradePrefab);
				instantiatedPrefab.WakeUp (Map.Tiles [myTransform].Center);
			}
			ReturnToPool ();
		}
	}

	public bool canUpgrade ()
	{
		return firstUpgradePrefab != null && secondUpgradePrefab != null;
	}

}
