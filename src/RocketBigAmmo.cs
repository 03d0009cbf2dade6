/*
 * Flies a pooled rocket along a fixed high arc to a target tile and deals splash damage around
 * where it lands. Init runs once. It finds the child transforms and turns the explosive-radius
 * skill level into a blast radius, a falloff curve and a list of cell offsets. shoot aims the
 * root, scales the path to the target distance and tweens the Dummy child along it in local space.
 * Meanwhile Update drags the visible body one frame behind the dummy. When the tween ends, Explode
 * scores hostile units in the offset cells, casts scaled effect copies and returns the rocket to
 * the pool.
 */
using System.Collections.Generic;

using UnityEngine;

public class RocketBigAmmo : iAmmo {

    /// <summary>
    /// rocketSpeed is the iTween speed for the whole path; jetTime is how many seconds the jet fire
    /// stays on after WakeUp.
    /// </summary>
    public float rocketSpeed = 0.5f, jetTime = 2;
    public GameObject explosionPrefab, jetFirePrefab, smokePrefab;

    static float TrajectoryHeight = 10f;
    /// <summary>
    /// Paired per path point: pathY is height as a fraction of TrajectoryHeight, pathZ is forward
    /// progress as a fraction of launch-to-target distance. Both have ten entries to match
    /// CreatePath, so the arc peaks near 6.26 units (0.626038 × 10) whatever the distance.
    /// </summary>
    static float[] pathY = { 0f, 0.082253f, 0.170599f, 0.263515f, 0.374709f, 0.520937f, 0.626038f, 0.592528f, 0.309477f, 0f };
    static float[] pathZ = { 0f, 0.007616f, 0.022881f, 0.051789f, 0.103578f, 0.225434f, 0.43716f, 0.703727f, 0.921542f, 1f };

    Cell targetCell;

    Transform rocketBodyTransform;
    Container Smoke;
    Container JetFire;
    Transform dummyTransform;

    /// <summary>
    /// Dummy local position from the previous frame; Update puts the body here so it trails the
    /// dummy by one frame.
    /// </summary>
    Vector3 positionOnPrevUpdate;
    Vector3[] path;

    float jetTimer;

    int explosionRadius = 1;
    float distanceThreshold;
    float acoeff;
    Cell[] explosionCells = null;
    Vector3[] pathDeviation;

    public override void Init_DontCallMeManually() {
        rocketBodyTransform = myTransform.Find("RocketBody");
        dummyTransform = myTransform.Find("Dummy");

        // calculate explosion radius and cells
        int skillLevel = (int)GamePlay.SkillManager.GetSkillLevel(SkillTitle.RadiusExplosionExplosive);
        // Skill level 0 gives radius 1, level 1 gives radius 2, and so on; the threshold is half
        // of that.
        explosionRadius = skillLevel + 1;
        distanceThreshold = explosionRadius / 2f;
        acoeff = GetACoefficient(skillLevel);
        // setupExplosionCells reads explosionRadius, so it must run after the radius is set.
        setupExplosionCells();
    }

    /// <summary>
    /// Maps skill level to the curvature of the damage falloff; a more negative value drops damage
    /// to zero sooner. Levels outside 0 to 3 yield 0, which makes GetDamageFactorBySqrDistance
    /// return 1 at every distance.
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

    public override void WakeUp_DontCallMeManually() {
        base.WakeUp_DontCallMeManually();

        positionOnPrevUpdate = Vector3.zero;
        dummyTransform.localPosition = Vector3.zero;
        rocketBodyTransform.localPosition = Vector3.zero;
        rocketBodyTransform.eulerAngles = new Vector3(270, 0, 0);

        // Both effects are attached to the body so they follow it; if the pool gives null the
        // rocket flies without that effect.
        Smoke = ObjectPool.Get(smokePrefab);
        if(Smoke != null){
            Smoke.WakeUp(rocketBodyTransform);
        }

        JetFire = ObjectPool.Get(jetFirePrefab);
        if(JetFire != null){
            JetFire.WakeUp(rocketBodyTransform);
        }
        jetTimer = jetTime;
    }

    public override void shoot(Container target, CastableEffect[] effects, Transform spawnPoint) {
        base.shoot(target, effects, spawnPoint);

        Transform aimTransform = target.myTransform;
        if(target.Move != null) {
            if(target.Move.Behaviour == UnitBehave.Idle) {
                targetCell = new Cell(target.myTransform);
            } else {
                targetCell = target.Move.NextCell;
            }
        } else {
            aimTransform = target.HP.DamageReceiver;
            targetCell = new Cell(aimTransform);
        }
        targetCell = new Cell(aimTransform);

        // turn to target, keep the rocket level
        myTransform.LookAt(aimTransform);
        myTransform.eulerAngles = new Vector3(0f, myTransform.eulerAngles.y, myTransform.eulerAngles.z);

        GeneratePath(myTransform.position, Map.Tiles[targetCell].Center);
        // The dummy is a child of the root, so islocal lets the path be given in the root's
        // rotated frame. easeInQuad starts slow and speeds up toward impact, and iTween then calls
        // iTweenManeuverFinished on this object by name.
        iTween.MoveTo(dummyTransform.gameObject, iTween.Hash("path", path, "movetopath", false, "speed", rocketSpeed, "easetype", iTween.EaseType.easeInQuad, "islocal", true, "oncomplete", "iTweenManeuverFinished", "oncompletetarget", gameObject));
    }

    public void iTweenManeuverFinished() {
        Explode();
    }

    private void Explode() {
        SoundManager.instance.fx.Play(SoundTrack.rocket_hit);

        // wake up the explosion effect
        Container explosionContainer = ObjectPool.Get(explosionPrefab);
        // x and z come from where the body actually is, y from the center of the tile under it, so
        // the blast sits on the ground.
        Vector3 explosionPosition = new Vector3(rocketBodyTransform.position.x, Map.Tiles[rocketBodyTransform].Center.y, rocketBodyTransform.position.z);
        if(explosionContainer != null){
            explosionContainer.WakeUp(explosionPosition);
        }

        // find targets to cast an effect to
        float effectFactor = CastableEffect.getDamageEffectFactor(effects);
        // Keyed by unit so a unit found through several cells is damaged once, with its best
        // factor.
        Dictionary<Container, float> targets = new Dictionary<Container, float>();
        float existingTargetEffectFactor = 1.0f;

        targetCell = new Cell(explosionPosition);
        // for each explosion cell check if any of units exists nearby
        for (int i = 0; i < explosionCells.Length; i++) {
            int x = targetCell.x + explosionCells[i].x;
            int z = targetCell.z + explosionCells[i].z;
            Tile tile = Map.Tiles[x, z];
            Container unit = tile.Unit;

            if (unit == null) continue;
            if (unit.FriendlyStatus == this.parentContainer.FriendlyStatus) continue;
            // compare positions of target and rocket
            float deltaX, deltaZ;
            // Units with an HP component other than a Bridge are measured from their damage
            // receiver; others, including bridges, from their tile's center.
            if(unit.HP != null && !(unit.HP is Bridge)) {
                deltaX = unit.HP.DamageReceiver.position.x - explosionPosition.x;
                deltaZ = unit.HP.DamageReceiver.position.z - explosionPosition.z;
            } else {
                deltaX = tile.Center.x - explosionPosition.x;
                deltaZ = tile.Center.z - explosionPosition.z;
            }
            // Distance is horizontal only; a receiver 1 unit east and 1 north of the blast gives a
            // squared distance of 2.
            float derivedEffectFactor = effectFactor * GetDamageFactorBySqrDistance(deltaX * deltaX + deltaZ * deltaZ);

            // choose most damaged
            if (targets.TryGetValue(unit, out existingTargetEffectFactor)) {
                if (derivedEffectFactor > existingTargetEffectFactor) {
                    targets[unit] = derivedEffectFactor;
                }
            } else {
                targets.Add(unit, derivedEffectFactor);
            }
        }

        // cast an effect to all targets
        foreach (var t in targets) {
            // Each target gets its own clone, so setting its factor leaves the shared effects
            // array and other targets' copies unchanged.
            var newEffects = CastableEffect.clone(effects);
            CastableEffect.setDamageEffectFactor(newEffects, t.Value);
            CastableEffect.cast(newEffects, t.Key);
        }

        ReturnToPool();
    }

    /// <summary>
    /// Takes a squared horizontal distance and returns a multiplier from 0 to 1. Up to
    /// distanceThreshold it is 1; beyond that the expression equals acoeff × (d − threshold)² + 1,
    /// clamped at 0. At skill 0 (threshold 0.5, acoeff −1), d = 1 gives 0.75 and d = 1.5 gives 0.
    /// At skill 1 (threshold 1, acoeff −0.5), d = 2 gives 0.5.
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

                // With radius 1 the limit is 1.5, so all nine cells of the 3×3 block pass
                // (diagonals are about 1.41 away). With radius 2 the limit is 2.5, so the four
                // corners (about 2.83) drop and 21 of 25 pass.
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
        // Copies every slot that differs from Cell.zero, in grid order, into the array sized by
        // the counter.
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

    public override void Hibernate_DontCallMeManually() {
        if(Smoke != null){
            Smoke.ReturnToPool();
        }

        if(JetFire != null){
            JetFire.ReturnToPool();
        }
    }

    void Update () {
        // Until the tween first moves the dummy, the body keeps the orientation set in WakeUp.
        if(dummyTransform.localPosition != Vector3.zero) {
            // Placing the body at the dummy's previous position and aiming it at the current one
            // points the body along the direction of travel.
            rocketBodyTransform.localPosition = positionOnPrevUpdate;
            rocketBodyTransform.LookAt(dummyTransform);
        }
        positionOnPrevUpdate = dummyTransform.localPosition;

        jetTimer -= Time.deltaTime;
        if(jetTimer < 0f && JetFire != null){
            JetFire.ReturnToPool();
            JetFire = null;
            jetTimer = 999999f;
        }
    }

    /// <summary>
    /// Builds the ten-point local path once per instance. Random x deviations move only points 2
    /// and 4, to opposite sides, so the rocket wobbles left then right while climbing; z is filled
    /// by GeneratePath.
    /// </summary>
    void CreatePath() {
        path = new Vector3[10];

        // small random sideways swing on the way up
        pathDeviation = new Vector3[] {
            Vector3.zero,
            Vector3.zero,
            new Vector3(UnityEngine.Random.Range(-0.5f, -0.3f), 0f, 0f),
            Vector3.zero,
            new Vector3(UnityEngine.Random.Range(0.3f, 0.5f), 0f, 0f),
            Vector3.zero,
            Vector3.zero,
            Vector3.zero,
            Vector3.zero,
            Vector3.zero
        };

        for(int i = 0; i < path.Length; i++) {
            path[i] = new Vector3(pathDeviation[i].x, pathY[i] * TrajectoryHeight + pathDeviation[i].y, 0f);
        }
    }

    /// <summary>
    /// Reuses the cached path and rescales only forward progress, so height and wobble stay the
    /// same for every shot of this instance. For a distance of 20, point 6 sits at z ≈ 8.74 and
    /// height 6.26.
    /// </summary>
    void GeneratePath(Vector3 rootPosition, Vector3 destPosition) {
        if(path == null) CreatePath();

        float distance = Vector3.Distance(destPosition, rootPosition);
        for(int i = 0; i < path.Length; i++) {
            path[i].z = distance * pathZ[i];
        }
    }
}
