/*
 * Holds a script-free copy of a cargo prefab on a transport unit. On hibernate it clears the unit
 * from its tile and spawns the cargo prefab from the pool where the transport stood, with its
 * rotation and rank.
 */
using UnityEngine;

public class TransporterGunController: UnitGunController
{
	GameObject cargo;
	GameObject cargoSpawnObject;

	public void SetCargo(GameObject cargoPrefab)
	{
		// Passing the same prefab again changes nothing.
		if (cargoSpawnObject != cargoPrefab)
		{
			if (cargo != null)
			{
				Destroy(cargo);
			}

			cargoSpawnObject = cargoPrefab;

			cargo = Instantiate(cargoPrefab, transform.position, transform.rotation) as GameObject;
			cargo.transform.parent = transform;

			// Scripts are stripped from the copy so it only shows the model.
			Component[] components = cargo.GetComponentsInChildren<MonoBehaviour>();
			foreach (Component component in components)
			{
				if (component is MonoBehaviour)
				{
					Destroy(component);
				}
			}
		}
	}

	public string GetCargoName()
	{
		return ContainerComponent.GetSourceName(cargo.name);
	}

	public override void Hibernate_DontCallMeManually()
	{
		// (Logic) Delete everything!
		Map.Tiles[myTransform].Unit = null;

		// (Logic) Spawn destructed unit!
		Container destroyed = ObjectPool.Get(cargoSpawnObject);
		// The spawn height comes from the tile, not from the transport's y.
		destroyed.WakeUp(new Vector3(myTransform.position.x, Map.Tiles[myTransform].Height, myTransform.position.z));
		destroyed.myTransform.rotation = myTransform.rotation;
		destroyed.Unit.setRank(parentContainer.Unit.getRank());
	}
}
