/*
 * Runs a pooled digger that holds a map cell while it plays its appear animation, then replaces
 * itself with a turret. While animationInProgress is true, Update spawns a debris chunk every 0.15
 * seconds. Once setAnimationFinished clears the flag, the next Update wakes the prefab stored by
 * setTurretToSpawn, frees the cell and returns the digger to the pool, so the turret prefab must
 * be set before that.
 */
using UnityEngine;

public class DiggerController : ContainerComponent {
	public GameObject chunkPrefab;
	public GameObject dustPrefab;
	private bool animationInProgress = true;

	private Cell myCell;
	private GameObject turretToSpawn;
	private float chunkTimer;

    private Transform DustTransform;

	public override void Init_DontCallMeManually () {
		DustTransform = myTransform.Find("Dust");
	}

	public override void WakeUp_DontCallMeManually () {
		chunkTimer = 0f;
		myCell = new Cell(myTransform.position);
		Map.Tiles[myCell].Reserved = parentContainer;
		if (animation != null) {
			animationInProgress = true;
		} else {
			animationInProgress = false;
		}

		// Walks the 3x3 block around the cell: the doodad in the center cell is collapsed, and
		// those in the eight neighbours are only disturbed.
		for (int x = -1; x < 2; x++) {
			for (int z = -1; z < 2; z++) {
				int xIndex = myCell.x + x;
				int zIndex = myCell.z + z;
				if (x == 0 && z == 0) {
					Map.Tiles[xIndex, zIndex].collapseDoodad();
				} else {
					Map.Tiles[xIndex, zIndex].disturbDoodad();
				}
			}
		}

		Container dustCont = ObjectPool.Get(dustPrefab);
		if(dustCont != null)
		{
			dustCont.WakeUp(DustTransform);
		}

		// Without an Animation component the turret is spawned on the first update.
		if (animation != null) {
			animation.Stop();
			animation.Rewind ();
			animation.Play ("DiggerAppear");
		}
	}

	void Update () {
		if (animationInProgress) {
			chunkTimer -= Time.deltaTime;
			if (chunkTimer < 0f) {
				Container chunk = ObjectPool.Get(chunkPrefab);
				// If the pool hands back nothing, the timer stays negative, so a chunk is tried
				// again on the next frame.
				if (chunk != null) {
					chunk.WakeUp(Map.Tiles[myCell].Center);
					chunkTimer = 0.15f;
				}
			}
		} else {
			SpawnTurret(turretToSpawn);
		}
	}

	private void SpawnTurret(GameObject turretPrefab) {
		Map.Tiles[myCell].Reserved = null;
		Container turretCont = ObjectPool.Get(turretPrefab);
		turretCont.WakeUp(Map.Tiles[myCell].Center);
		ReturnToPool();
	}

	public override void Hibernate_DontCallMeManually () {
	}

	public void setTurretToSpawn(GameObject turretPrefab) {
		turretToSpawn = turretPrefab;
	}

	public void setAnimationFinished() {
		animationInProgress = false;
	}
}
