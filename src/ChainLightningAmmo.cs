/*
 * Extends the lightning bolt into a chain. Once chainDelay has passed, a bolt picks a random enemy
 * unit near its target and fires a fresh pooled bolt from that target to it, carrying its effects
 * along. Each bolt holds a hop count and only spawns another while that count is below maxLeaps,
 * so the default of 2 gives the first bolt plus two more.
 */
using UnityEngine;

public class ChainLightningAmmo : LightningAmmo
{
    protected int totalUnitCount = 0;
    protected bool lightningSpawned = false;

    public int maxUnitInterval = 3;
    public int maxLeaps = 2;
    public float chainDelay = 0.1f;
    public float effectDecreaseFactor = 0.5f;

    public override void WakeUp_DontCallMeManually()
    {
        base.WakeUp_DontCallMeManually();

        totalUnitCount = 0;
        lightningSpawned = false;
    }

    protected override void updateLifetime()
    {
        base.updateLifetime();

        // Each bolt makes at most one spawn attempt, because lightningSpawned is set even when no
        // target is found.
        if (lightningSpawned == false
            && totalUnitCount < maxLeaps
            && elapsedTime >= chainDelay)
        {
            spawnNextLightning();
        }
    }

    private void spawnNextLightning()
    {
        Container lightning;

        var target = findRandomTarget();
        if (target != null)
        {
            // The new bolt comes from the same prefab and starts at the current target's
            // transform. shootNext runs after WakeUp, so the hop count it sets comes last.
            lightning = ObjectPool.Get(parentContainer.Prefab);
            lightning.WakeUp();

            var nextBolt = lightning.Ammo as ChainLightningAmmo;
            if (nextBolt != null && this.target != null)
            {
                // spawn chain to next container with incremented totalUnitCount
                nextBolt.shootNext(target, this.effects, this.target.myTransform, totalUnitCount + 1);
            }
        }

        lightningSpawned = true;
    }

    protected void shootNext(Container target, CastableEffect[] effects, Transform spawnPoint, int totalUnitCount)
    {
        base.shoot(target, CastableEffect.clone(effects), spawnPoint);
        this.totalUnitCount = totalUnitCount;
    }

    private Container findRandomTarget()
    {
        int maxX, maxZ;
        Cell cell;
        Container exclude = null, unit, randomUnit = null;
        Container[] candidates = null;
        int candidateCount = 0;

        // Leaves out the unit standing on the tile under this bolt, as well as the current target.
        exclude = Map.Tiles[myTransform.position].Unit;
        cell = Map.Tiles[target.myTransform].myCell;
        maxX = cell.x + maxUnitInterval;
        maxZ = cell.z + maxUnitInterval;
        // One slot per cell of the square around the target, minus one: 7 × 7 − 1 = 48 for the
        // default radius of 3.
        candidates = new Container[(maxUnitInterval * 2 + 1) * (maxUnitInterval * 2 + 1) - 1];
        for (int ix = cell.x - maxUnitInterval; ix <= maxX; ix++)
            for (int iz = cell.z - maxUnitInterval; iz <= maxZ; iz++)
            {
                unit = Map.Tiles[ix, iz].Unit;
                // Candidates must be units that are not owned by the player and are still alive.
                if (unit != null
                    && unit.HasFlag(ContainerFlags.OBJECT_UNIT)
                    && unit.FriendlyStatus != FriendlyStatuses.Player
                    && unit.alive && unit != target && unit != exclude)
                    candidates[candidateCount++] = unit;
            }
        if (candidateCount > 0)
            randomUnit = candidates[Random.Range(0, candidateCount)];
        return randomUnit;
    }
}
