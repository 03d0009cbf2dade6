/*
 * Spawns wave units on its own map cell and recolors the spawner model while the map is in
 * selection mode. WakeUp keeps only the mesh for the chosen orientation, marks the tile as a spawn
 * tile and records the cell. Update counts down and, once the timer is below zero and the tile is
 * free, takes the next unit from UnitsWave. Orient has to be set before WakeUp, because WakeUp
 * picks the mesh child to destroy from it.
 */
using UnityEngine;

public class UnitSpawner : ContainerComponent
{
  public Material nonBuildableMaterial;

  private float spawnTimer;
  private Orientation activeModel = Orientation.vertical;
  private Cell currCell;
  private Material currentMaterial;
  private Material defaultMaterial;

  public override void Init_DontCallMeManually() { myTransform.eulerAngles = new Vector3(0, 180, 0); }

  public Orientation Orient
  {
    set
    {
      activeModel = value;
      if (activeModel == Orientation.horizontal)
        myTransform.eulerAngles = new Vector3(0f, 270f, 0f);
    }
  }

  public sealed override void WakeUp_DontCallMeManually()
  {
    if (activeModel == Orientation.vertical)
      Destroy(myTransform.Find("horizontal_mesh").gameObject);
    else
      Destroy(myTransform.Find("vertical_mesh").gameObject);

    var renderers = parentContainer.myGameObject.GetComponentsInChildren<Renderer>();
    // Each pass overwrites the field, so the last renderer's material becomes the default restored
    // outside selection mode.
    foreach (Renderer rend in renderers)
        defaultMaterial = rend.material;

    currentMaterial = defaultMaterial;

    Map.Tiles[myTransform.position].TerrType = TerrainType.Spawn;
    currCell = new Cell(myTransform.position);

    myTransform.position = new Vector3(myTransform.position.x, 0f, myTransform.position.z);
    spawnTimer = 0f;
  }

  private void Update()
  {
    spawnTimer -= Time.deltaTime;

    if (spawnTimer < 0f)
      if (Map.Tiles[currCell].MovableNow)
      {
        Container unit = UnitsWave.GetNextUnit();
        if (unit != null)
        {
          unit.WakeUp(Map.Tiles[currCell].Center);
          unit.myTransform.eulerAngles = new Vector3(0, myTransform.eulerAngles.y, 0);

          unit.Unit.setRank(UnitsWave.getUnitLevel());
          // The delay scales with the unit's CurrentSpeed, e.g. 0.4 gives 1 second. If no unit is
          // returned, the timer stays negative and the check repeats every frame.
          spawnTimer = unit.Move.CurrentSpeed * 2.5f;
        }
      }

    if (Map.SelectionMode)
    {
      // Materials are swapped only when the mode changes, so renderers are not searched every
      // frame.
      if (currentMaterial != nonBuildableMaterial)
      {
        var renderers = parentContainer.myGameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in renderers)
          rend.material = nonBuildableMaterial;

        currentMaterial = nonBuildableMaterial;
      }
    }
    else
    {
      if (currentMaterial != defaultMaterial)
      {
        var renderers = parentContainer.myGameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in renderers)
          rend.material = defaultMaterial;

        currentMaterial = defaultMaterial;
      }
    }
  }

  public override void Hibernate_DontCallMeManually() { }
}
