using UnityEngine;

/// <summary>
/// Scenery on a tile that can block it, collapse when dug, or sway when ground nearby is dug.
/// </summary>
public class Doodad : ContainerComponent {
	public bool RandomPosition = false;
	public bool Water = false;
	public bool BlockTile = false;
    public bool Disturbed = false;
    private Transform Shadow;

	public override void Init_DontCallMeManually () {
        Shadow = myTransform.Find("Shadow");
	}

	public override void WakeUp_DontCallMeManually () {
		if (Water) {
			// Water doodads register as water, then the tile goes back to Plato if it was land
			// before.
			bool isLand = Map.Tiles[myTransform].TerrType == TerrainType.Plato;
			Map.Tiles[myTransform].TerrType = TerrainType.Water;
			Map.Tiles[myTransform].AddDoodad(parentContainer, Map.TransformWater, RandomPosition);
			if (isLand) {
				Map.Tiles[myTransform].TerrType = TerrainType.Plato;
			}
		} else {
			Map.Tiles[myTransform].AddDoodad(parentContainer, RandomPosition);
		}
		if (BlockTile) {
			Map.Tiles[myTransform].Buildable = false;
			Map.Tiles[myTransform].Movable = false;
		}

        if (Shadow != null)
        {
            // Yaw is fixed at 180 degrees so shadows point the same way whatever the doodad's
            // rotation.
            Shadow.eulerAngles = new Vector3(Shadow.eulerAngles.x, 180.0f, Shadow.eulerAngles.z);
        }
	}

	public override void Hibernate_DontCallMeManually () {
	}

	public void OnAnimationFinish() {
		Map.Tiles[myTransform].RemoveDoodad();
	}

	/// <summary>
	/// Returns true only when the tile is free at once; with an animation, OnAnimationFinish clears
	/// it later.
	/// </summary>
	public bool Collapse() {
		if (Water)
			return false;

		// if we have collapse animation - use it and don't return doodad to pool
		Animation doodadAnimation = parentContainer.myGameObject.animation;
		if (doodadAnimation != null) {
			if (!doodadAnimation.isPlaying) {
				if (Debug.isDebugBuild) Debug.Log("Starting " + parentContainer.Prefab.name + "  collapse animation");
				doodadAnimation.Play();
			}
			// return false when doodad blocks cell
			return false;
		// else doodad has been collapsed instantly, so retuen it to pool
		} else {
			parentContainer.ReturnToPool();
			// return true when doodad doesn't block cell anymore
			return true;
		}
	}


	public void Disturb (bool instant) {
		if (Water)
			return;

		Transform disturbChild = parentContainer.myTransform.Find("Disturb");
		if (disturbChild == null)
			return;

		Animation disturbAnimation = disturbChild.gameObject.animation;
		if (disturbAnimation == null)
			return;

		// do not starts motion if doodad has been already disturbed
		if (disturbAnimation.isPlaying)
			return;

		Disturbed = true;

		if (instant) {
			// Starting every state at 5 seconds skips ahead in the sway, so a doodad disturbed on
			// load does not begin from rest.
			foreach (AnimationState animState in disturbAnimation) {
				animState.time = 5f;
			}
		}

		disturbAnimation.Play();
	}
}
