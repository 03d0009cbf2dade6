/*
 * Fires a pooled rocket along a short weaving path to a jittered point near the target and deals
 * splash damage there. Init derives the blast radius, falloff curve and cell offsets from the
 * explosive-radius skill and allocates the seven-point path. shoot picks and jitters the aim
 * point, faces the root toward it, attaches smoke and tweens the Dummy child in the root's local
 * space. Two static weave patterns are shared by all instances and alternate between consecutive
 * shots. When the tween ends the root snaps to the aim point, and Explode scores hostile units
 * around it, casts scaled effect copies and returns the rocket to the pool.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class RocketMediumAmmo : iAmmo {



    /// <summary>
    /// The path tween uses half of this, and the lightweight single-point tween a quarter.
    /// </summary>
    public float rocketSpeed = 20;

    public GameObject explosionPrefab, smokePrefab;



    /// <summary>
    /// Aim point chosen in shoot; the root snaps here on arrival and the explosion effect spawns
    /// here.
    /// </summary>
    private Vector3 targetPoint;

    private Cell targetCell = new Cell(0, 0);



    Transform rocketBodyTransform;

    Container Smoke;

    Transform dummyTransform;



    Vector3 positionOnPrevUpdate;



    int explosionRadius = 1;

    float distanceThreshold;

    float acoeff;

	Cell[] explosionCells = null;



    Vector3[] path;



    /// <summary>
    /// Weave patterns built once and shared by every RocketMediumAmmo instance.
    /// </summary>
    static Vector3[] path1 = null;

    static Vector3[] path2;

    /// <summary>
    /// Shared across instances, so consecutive shots from any medium rockets alternate between
    /// path1 and path2.
    /// </summary>
    static int curPath;



    public override void Init_DontCallMeManually() {

        rocketBodyTransform = myTransform.Find("RocketBody");

        dummyTransform = myTransform.Find("Dummy");



        // GeneratePath reuses this array, so Init must run before the first shot.
        path = new Vector3[7];



        // calculate explosion radius and cells

        int skillLevel = (int)GamePlay.SkillManager.GetSkillLevel(SkillTitle.RadiusExplosionExplosive);

        explosionRadius = skillLevel + 1;

        distanceThreshold = explosionRadius / 2f;

        acoeff = GetACoefficient(skillLevel);

        setupExplosionCells();

    }



    public override void WakeUp_DontCallMeManually() {

        base.WakeUp_DontCallMeManually();

    }



    public override void shoot(Container targetContainer, CastableEffect[] theEffects, Transform spawnPoint) {

        base.shoot(targetContainer, theEffects, spawnPoint);



        // A moving target is aimed at by the center of the cell it is heading into; an idle or
        // immobile one by its damage receiver.
        if(targetContainer.Move != null && targetContainer.Move.Behaviour != UnitBehave.Idle) {

            targetPoint = Map.Tiles[targetContainer.Move.NextCell].Center;

        } else {

            targetPoint = targetContainer.HP.DamageReceiver.position;

        }

        // Up to 0.4 units of random spread on each horizontal axis, so rockets do not all land on
        // one point.
        targetPoint.x += UnityEngine.Random.Range(-0.4f, 0.4f);

        targetPoint.z += UnityEngine.Random.Range(-0.4f, 0.4f);

        Vector3 targetPos;

        Vector3[] path;



        // dummy mode

        Vector3 sub = targetPoint;

        // Moves the pool's shared dummy transform to the aim point.
        ObjectPool.GetDummy().position = sub;

        targetPos = sub;

       

        // Facing the aim point makes the root's local z axis the flight direction used by the
        // local path.
        myTransform.LookAt(targetPos);



        Smoke = ObjectPool.Get(smokePrefab);

        if(Smoke != null){

            Smoke.WakeUp(rocketBodyTransform);

        }



        // Resetting the dummy, body and previous position to the root's origin starts the tween
        // and Update from a common point.
        positionOnPrevUpdate = Vector3.zero;

        dummyTransform.localPosition = Vector3.zero;

        rocketBodyTransform.localPosition = Vector3.zero;



        // if lightweight - shortcut

        if(Main.IsLightweightVersion) {

            // Lightweight mode skips the weave and tweens straight to the last path point, which
            // lies on the local z axis at the full distance.
            path = GeneratePath(myTransform.position, targetPoint);            

            System.Collections.Hashtable val = new System.Collections.Hashtable();

            val.Add("position",path[path.Length - 1]);

            val.Add("speed",rocketSpeed / 4);

            val.Add("easetype",iTween.EaseType.easeInQuad);

            val.Add("islocal",true);

            val.Add("oncomplete","iTweenManeuverFinished");

            val.Add("oncompletetarget",(gameObject));

            iTween.MoveTo(dummyTransform.gameObject,val);



        } else {

            path = GeneratePath(myTransform.position, targetPoint);

            // The double division is cast back to float for iTween's speed; on completion
            // iTweenManeuverFinished is called by name.
            iTween.MoveTo(dummyTransform.gameObject,iTween.Hash("path",path, "movetopath", false, "speed", (float)(rocketSpeed / 2.0), "easetype", iTween.EaseType.easeInQuad, "islocal", true, "oncomplete", "iTweenManeuverFinished", "oncompletetarget", gameObject));

        }

    }



    /// <summary>
    /// Snaps the root to the aim point and zeroes the children so the body sits exactly there
    /// before Explode reads its position.
    /// </summary>
    public void iTweenManeuverFinished() {

        myTransform.position = targetPoint;

        rocketBodyTransform.localPosition = Vector3.zero;

        dummyTransform.localPosition = Vector3.zero;



        Explode();

    }



    private void Explode() {

        SoundManager.instance.fx.Play(SoundTrack.rocket_hit);



        // Smoke is returned on impact and cleared, so nothing is left for Hibernate to release.
        if(Smoke != null){

            Smoke.ReturnToPool();

            Smoke = null;

        }



        // wake up the explosion effect

        Vector3 explosionPosition = new Vector3(rocketBodyTransform.position.x, Map.Tiles[rocketBodyTransform].Center.y, rocketBodyTransform.position.z);

        // The visual explosion spawns at targetPoint, while damage is centered on
        // explosionPosition, which takes its height from the tile under the body.
        Container explosionContainer = ObjectPool.Get(explosionPrefab);

        if(explosionContainer != null){

            explosionContainer.WakeUp(targetPoint);

        }



        // find targets to cast an effect to

        float effectFactor = CastableEffect.getDamageEffectFactor(effects);

        Dictionary<Container, float> targets = new Dictionary<Container, float>();



        // Cell offsets are applied around the cell under the blast point.
        targetCell = new Cell(explosionPosition);

        // for each explosion cell check if any of units exists nearby

        for (int i = 0; i < explosionCells.Length; i++) {

            int x = targetCell.x + explosionCells[i].x;

            int z = targetCell.z + explosionCells[i].z;

            Tile tile = Map.Tiles[x, z];

            Container target = tile.Unit;



            if (target == null) continue;

            if (target.FriendlyStatus == this.parentContainer.FriendlyStatus) continue;

            // compare positions of target and rocket

            float deltaX, deltaZ;

            if(target.HP != null && !(target.HP is Bridge)) {

                deltaX = target.HP.DamageReceiver.position.x - explosionPosition.x;

                deltaZ = target.HP.DamageReceiver.position.z - explosionPosition.z;

            } else {

                deltaX = tile.Center.x - explosionPosition.x;

                deltaZ = tile.Center.z - explosionPosition.z;

            }

            float derivedEffectFactor = effectFactor * GetDamageFactorBySqrDistance(deltaX * deltaX + deltaZ * deltaZ);



            // choose most damaged

            float existingTargetEffectFactor = 1.0f;

            // When a unit is found again through another cell, the higher factor wins.
            if (targets.TryGetValue(target, out existingTargetEffectFactor)) {

                if (derivedEffectFactor > existingTargetEffectFactor) {

                    targets[target] = derivedEffectFactor;

                }

            } else {

                targets.Add(target, derivedEffectFactor);

            }

        }

        // cast an effect to all targets



        foreach (var t in targets) {



            // Each unit gets its own clone so its scaled factor does not leak into the shared
            // effects or other units.
            var newEffects = CastableEffect.clone(effects);

            CastableEffect.setDamageEffectFactor(newEffects, t.Value);

            CastableEffect.cast(newEffects, t.Key);

        }

        ReturnToPool();

    }



    public override void Hibernate_DontCallMeManually(){

        

    }



    /// <summary>
    /// The body trails the dummy by one frame in local space and aims at it, so it points along the
    /// travel direction.
    /// </summary>
    void Update () {

        rocketBodyTransform.localPosition = positionOnPrevUpdate;

        rocketBodyTransform.LookAt(dummyTransform);

        positionOnPrevUpdate = dummyTransform.localPosition;

	}



    /// <summary>
    /// Skill 0 to 3 map to −1, −0.5, −0.3 and −0.2; any other level gives 0, which disables
    /// falloff.
    /// </summary>
    private float GetACoefficient(int skillLevel) {

        float a = 0f;

        switch(skillLevel){

            case 0:

                a = -1f;

                break;

            case 1:

                a = -0.5f;

                break;

            case 2:

                a = -0.3f;

                break;

            case 3:

                a = -0.2f;

                break;

            default:

                break;

        }

        return a;

    }



    /// <summary>
    /// Returns 1 inside distanceThreshold, else acoeff × (d − threshold)² + 1 clamped at 0. At
    /// skill 0, d = 1 gives 0.75.
    /// </summary>
    private float GetDamageFactorBySqrDistance(float distance) {

        distance = Mathf.Sqrt(distance);



        float damageFactor = 1f;

        if (distance > distanceThreshold) {

            damageFactor = acoeff * distance * distance - 2f * acoeff * distance * distanceThreshold + acoeff * distanceThreshold * distanceThreshold + 1f;

            if (damageFactor < 0f) {

                damageFactor = 0;

            }

        }

        return damageFactor;



    }



	protected void setupExplosionCells() {



        // detect okay cells

        int size = explosionRadius * 2 + 1;

        Cell[] allCells = new Cell[size * size];

        int allCellsCounter = 0;



        // select cells in radius

        for (int i = -explosionRadius; i <= explosionRadius; i++) {

            for (int j = -explosionRadius; j <= explosionRadius; j++) {

                Cell cell = new Cell(i, j);



                // A cell counts when its center is closer than radius + 0.5; radius 2 keeps 21 of
                // the 25 grid cells.
                if (isCellInRadius(cell, explosionRadius)) {

                    int row = i + explosionRadius;

                    int column = j + explosionRadius;

                    allCells[row * size + column] = cell;

                    allCellsCounter++;

                }

            }

        }



        // construct okay cells array

        explosionCells = new Cell[allCellsCounter];

        int explosionCellsCounter = 0;

        for (int i = 0; i < allCells.Length; i++) {

            if (allCells[i] != Cell.zero) {

                explosionCells[explosionCellsCounter] = allCells[i];

                explosionCellsCounter++;

            }

        }



    }



    private bool isCellInRadius(Cell testCell, int testRadius) {

        float r = testRadius + 0.5f;

        float dist = Mathf.Sqrt(testCell.x * testCell.x + testCell.z * testCell.z);



        if (dist < r) return true;



        return false;

    }



    /// <summary>
    /// Builds both weave patterns. The local arrays are assigned to the static fields before the
    /// loop, and since arrays are references, the height added afterward lands in the stored static
    /// arrays too.
    /// </summary>
    private static void CreateDeviations() {

        // Height profile per point, peaking at 0.7 on point 3 and landing at 0.
        float[] pathY = new float[] { 0.0f, 0.2f, 0.4f, 0.7f, 0.6f, 0.4f, 0.0f };

        float frontBackPart = 0.25f;

        // path1 swings right, up, left, down by 0.25 on successive points; path2 mirrors it.
        Vector3[] path1 = new Vector3[] { new Vector3(0, 0, 0), new Vector3(frontBackPart, 0, 0), new Vector3(0, frontBackPart, 0), new Vector3(-frontBackPart, 0, 0), new Vector3(0, -frontBackPart, 0), new Vector3(frontBackPart, 0, 0), new Vector3(0f, 0f, 0) };

        Vector3[] path2 = new Vector3[] { new Vector3(0, 0, 0), new Vector3(-frontBackPart, 0, 0), new Vector3(0, -frontBackPart, 0), new Vector3(frontBackPart, 0, 0), new Vector3(0, frontBackPart, 0), new Vector3(-frontBackPart, 0, 0), new Vector3(0, 0, 0)};



        RocketMediumAmmo.path1 = path1;

        RocketMediumAmmo.path2 = path2;



        for(int i = 0; i < path1.Length; ++i) { 

            path1[i].y += pathY[i];

            path2[i].y += pathY[i];

        }

    }



    /// <summary>
    /// Fills the instance's path with seven evenly spaced points on the local z axis, adds the
    /// current weave, and returns the same array.
    /// </summary>
    private Vector3[] GeneratePath(Vector3 rootPosition, Vector3 destPosition) {

        if(path1 == null) CreateDeviations();



        // Seven points give six steps; a distance of 12 yields step 2 and z values 0, 2, …, 12.
        float step = Vector3.Distance(destPosition, rootPosition) / (path.Length - 1);



        path[0] = Vector3.zero;

        for(int i = 1; i < path.Length; ++i){

            path[i].x = 0;

            path[i].y = 0;

            // Each point's z builds on the previous one, so the loop must run in order from index
            // 1.
            path[i].z = path[i-1].z + step;

        }



        if(curPath == 0) {

            for(int i = 0; i < path.Length; ++i)  path[i] += path1[i];

        } else {

            for(int i = 0; i < path.Length; ++i)  path[i] += path2[i];

        }



        // Toggles between 0 and 1 so the next shot from any instance uses the other weave.
        curPath ++;

        if(curPath > 1) curPath = 0;



        return path;

    }

}
