/*
 * Flies a pooled rocket up and over to a target along a world-space curve and deals splash damage
 * where it lands. Init derives the blast radius, falloff and cell offsets from the
 * explosive-radius skill. shoot records the target and calls init, which moves the root three
 * units forward and faces it toward the target. init then builds twelve world points and attaches
 * jet and smoke effects. iTween moves the Dummy child along those points at constant speed while
 * Update drags the visible body one frame behind. Explode then scores hostile units in the offset
 * cells, casts scaled effect copies and returns the rocket to the pool.
 */
using System.Collections.Generic;

using UnityEngine;



public class RocketKateAmmo : iAmmo {

    /// <summary>
    /// Length of flyPath and of both profile arrays; they must stay equal or init indexes past the
    /// shorter array.
    /// </summary>
    private const int pointCount = 12;



    public float rocketSpeed = 0.5f, jetTime = 2, burstTime;

    public Vector3 burstOffset = Vector3.zero;

    public GameObject explosionPrefab, jetFirePrefab, smokePrefab;



    /// <summary>
    /// Height per point as a fraction of 10 units, peaking at 10 on point 8 and falling back to 0.
    /// </summary>
    float[] upPathPoints = { 0f, 0f, 0.1f, 0.195f, 0.3f, 0.4f, 0.62f, 0.85f, 1f, 0.85f, 0.5f, 0f };

    /// <summary>
    /// Forward progress per point as a fraction of the spawn-to-target distance.
    /// </summary>
    float[] forwardPathPoints = { 0f, 0f, 0.005f, 0.0125f, 0.02f, 0.04f, 0.11f, 0.25f, 0.5f, 0.79f, 0.945f, 1f};



    Cell targetCell;



    Transform rocketBodyTransform;

    Container Smoke;

    Container JetFire;

    Transform dummyTransform;



    Vector3 positionOnPrevUpdate;

    Vector3[] path;



    float jetTimer;



    int explosionRadius = 1;

    float distanceThreshold;

    float acoeff;

	Cell[] explosionCells = null;

    Vector3[] pathDeviation;



    /// <summary>
    /// Allocated once per instance and refilled in world space on every shot.
    /// </summary>
    Vector3[] flyPath = new Vector3[pointCount];



    public override void Init_DontCallMeManually() {

        rocketBodyTransform = myTransform.Find("RocketBody");

        dummyTransform = myTransform.Find("Dummy");



        // calculate explosion radius and cells

        int skillLevel = (int)GamePlay.SkillManager.GetSkillLevel(SkillTitle.RadiusExplosionExplosive);

        explosionRadius = skillLevel + 1;

        distanceThreshold = explosionRadius / 2f;

        acoeff = GetACoefficient(skillLevel);

        setupExplosionCells();

    }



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



    public override void WakeUp_DontCallMeManually() {

        base.WakeUp_DontCallMeManually();



        positionOnPrevUpdate = Vector3.zero;

        // The dummy starts one unit above the root, so the body first looks upward.
        dummyTransform.position = myTransform.position + myTransform.up;

        rocketBodyTransform.localPosition = Vector3.zero;

        rocketBodyTransform.eulerAngles = new Vector3(270, 0, 0);

        rocketBodyTransform.LookAt(myTransform.position + myTransform.up);

    }



    public override void shoot(Container theTarget, CastableEffect[] theEffects, Transform spawnPoint) {

        base.shoot(theTarget, theEffects, spawnPoint);

        targetCell = new Cell(theTarget.myTransform);



        init();



        // Speed 10 with linear easing gives a constant pace, independent of rocketSpeed. Points
        // are world positions here, so islocal is not set, and iTweenManeuverFinished is called on
        // completion.
        iTween.MoveTo(dummyTransform.gameObject,iTween.Hash("path",flyPath, "movetopath", false, "speed", 10f, "easetype", iTween.EaseType.linear, "oncomplete", "iTweenManeuverFinished", "oncompletetarget", gameObject));

    }



    public void iTweenManeuverFinished() {

        Explode();

    }



    private void Explode() {

        // wake up the explosion effect

        Container explosionContainer = ObjectPool.Get(explosionPrefab);

        // x and z come from the body's world position, y from the center of the tile under it.
        Vector3 explosionPosition = new Vector3(rocketBodyTransform.position.x, Map.Tiles[rocketBodyTransform].Center.y, rocketBodyTransform.position.z);

        if(explosionContainer != null){

            explosionContainer.WakeUp(explosionPosition);

        }



        // find targets to cast an effect to

        float effectFactor = CastableEffect.getDamageEffectFactor(effects);

        Dictionary<Container, float> targets = new Dictionary<Container, float>();



        targetCell = new Cell(explosionPosition);

        // for each explosion cell check if any of units exists nearby

        for (int i = 0; i < explosionCells.Length; i++) {

            int x = targetCell.x + explosionCells[i].x;

            int z = targetCell.z + explosionCells[i].z;

            Container target = Map.Tiles[x, z].Unit;



            if (target == null) continue;

            if (target.FriendlyStatus == this.parentContainer.FriendlyStatus) continue;

            // compare positions of target and rocket

            float deltaX, deltaZ;

            if(target.HP != null && !(target.HP is Bridge)) {

                deltaX = target.HP.DamageReceiver.position.x - explosionPosition.x;

                deltaZ = target.HP.DamageReceiver.position.z - explosionPosition.z;

            } else {

                deltaX = Map.Tiles[x, z].Center.x - explosionPosition.x;

                deltaZ = Map.Tiles[x, z].Center.z - explosionPosition.z;

            }

            // Scaled by the same falloff curve: at skill 0, a unit 1 unit away receives 0.75 of
            // the effect factor.
            float derivedEffectFactor = effectFactor * GetDamageFactorBySqrDistance(deltaX * deltaX + deltaZ * deltaZ);



            // choose most damaged

            float existingTargetEffectFactor = 1.0f;

            // A unit reachable through several cells keeps only its highest factor.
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

            // Cloning per target keeps each unit's scaled factor separate from the shared effects
            // array.
            var newEffects = CastableEffect.clone(effects);

            CastableEffect.setDamageEffectFactor(newEffects, t.Value);

            CastableEffect.cast(newEffects, t.Key);

        }



        ReturnToPool();

    }



    /// <summary>
    /// Beyond distanceThreshold the factor is acoeff × (d − threshold)² + 1, clamped at 0. At skill
    /// 1 (threshold 1, acoeff −0.5), d = 2 gives 0.5 and d = 3 gives −1, clamped to 0.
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

                

                // The limit is radius + 0.5: radius 1 keeps the whole 3×3 block, radius 2 drops
                // the four corners of the 5×5 block.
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

            // Only slots that differ from Cell.zero are copied, in grid order.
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



    public override void Hibernate_DontCallMeManually() {

        if(Smoke != null){

            Smoke.ReturnToPool();

        }



        if(JetFire != null){

            JetFire.ReturnToPool();

        }

    }



    void Update () {

        // Uses world positions, since the flight path is in world space; the body trails the dummy
        // by a frame and points along the travel direction.
        rocketBodyTransform.position = positionOnPrevUpdate;

        rocketBodyTransform.LookAt(dummyTransform);

        positionOnPrevUpdate = dummyTransform.position;



        jetTimer -= Time.deltaTime;

        // Turns the jet off jetTime seconds after init; the large value stops the timer from going
        // negative again.
        if(jetTimer < 0f && JetFire != null){

            JetFire.ReturnToPool();

            JetFire = null;

            jetTimer = 999999f;

        }

	}



    /// <summary>
    /// Must run after base.shoot, because it reads target. It also moves the root, so the root ends
    /// at the spawn point while the path starts at the original position.
    /// </summary>
    void init() {

        Vector3 rootPosition = myTransform.position;



        // The curve is laid out from a point three units ahead of the launcher along its forward
        // axis.
        Vector3 spawnPosition = myTransform.position + myTransform.forward * 3;

        // The target is projected to the spawn height so LookAt yields a level heading and the
        // distance is horizontal.
        Vector3 targetOnYposition = new Vector3(target.myTransform.position.x, spawnPosition.y, target.myTransform.position.z);

        float distanceBetweenPoints = (spawnPosition - targetOnYposition).magnitude;



        myTransform.position = spawnPosition;       // relocate self to spawn position

        myTransform.LookAt(targetOnYposition);      // turn to target



        for (int pointIndex = 0; pointIndex < flyPath.Length; pointIndex++) {



            // TransformPoint turns each local (up, forward) pair into a world point in the frame
            // just aimed at the target. With a distance of 30, point 8 is 15 units ahead and 10
            // up.
            flyPath[pointIndex] = myTransform.TransformPoint(new Vector3(0f, upPathPoints[pointIndex] * 10f, forwardPathPoints[pointIndex] * distanceBetweenPoints));

        }



        // The end points are forced to the real launch and target positions rather than the scaled
        // profile.
        flyPath[0] = rootPosition;                              // set first point to rootPos

        flyPath[flyPath.Length - 1] = target.myTransform.position;    // last point finnaly would be destPos



        // Putting the dummy, body and previous position together at the launch point keeps the
        // first Update from snapping the body from a stale place.
        dummyTransform.position = rootPosition;                 // relocate dummy, destroy any trash relocation

        rocketBodyTransform.position = rootPosition;

        rocketBodyTransform.LookAt(spawnPosition);

        positionOnPrevUpdate = rootPosition;



		// Jet and smoke are attached here, at launch, rather than in WakeUp.
		JetFire = ObjectPool.Get(jetFirePrefab);



		if(JetFire != null){

			JetFire.WakeUp(rocketBodyTransform);

		}

        jetTimer = jetTime;



		Smoke = ObjectPool.Get(smokePrefab);

		if(Smoke != null){

			Smoke.WakeUp(rocketBodyTransform);

		}

    }

}
