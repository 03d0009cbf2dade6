/// <summary>
/// Computes the player's score from four parts, each multiplied by scoreFactor. Unit scores build
/// up from onUnitDestroy, and enable and disable toggle that subscription; the enabled flag stops
/// the handler from being added twice. Money scores are one tenth of the money deposited, and tech
/// scores are ten times the tech deposited. Rank scores are 100 per rank of the highest-ranked
/// tower, doubled when no tower at that rank is TIER2 or TIER3. For example, a highest rank of 3
/// with no upgraded tower gives 600. reset clears the unit scores and the factor but not the
/// subscription.
/// </summary>
public class Scores
{
    public NumberEventHandler onScoresChanged;

    float unitScores;
    bool enabled = false;
    float scoreFactor = 1.0f;

    public Scores()
    {
        reset();
    }

    public void reset()
    {
        unitScores = 0;
        scoreFactor = 1.0f;
    }

    public void enable()
    {
        if (!enabled)
        {
            enabled = true;
            EventManager.onUnitDestroy += onDestroyUnitHandler;
        }
    }

    public void disable()
    {
        if (enabled)
        {
            enabled = false;
            EventManager.onUnitDestroy -= onDestroyUnitHandler;
        }
    }

    void onDestroyUnitHandler(Container container)
    {
        unitScores += container.Unit.getScores();
        if (onScoresChanged != null)
            onScoresChanged(getUnitScores());
    }

    public float getUnitScores()
    {
        return unitScores * scoreFactor;
    }

    public float getMoneyScores()
    {
        return GamePlay.GameStatistics.overallStatistics.moneyDeposit * 0.1f * scoreFactor;
    }

    public float getTechScores()
    {
        return GamePlay.GameStatistics.overallStatistics.techDeposit * 10f * scoreFactor;
    }

    public float getRankScores()
    {
        int maxRank = 0;
        bool isMaxRankTowersUpgraded = false;
        float rankScores = 0f;
        for (int i = 0; i < TowerController.towerList.Count; i++)
        {
            if (TowerController.towerList[i].Shoot.Rank > maxRank)
            {
                maxRank = TowerController.towerList[i].Shoot.Rank;
                isMaxRankTowersUpgraded = isTowerUpgraded(TowerController.towerList[i]);
            }
            else if (TowerController.towerList[i].Shoot.Rank == maxRank)
            {
                if (isTowerUpgraded(TowerController.towerList[i]))
                {
                    isMaxRankTowersUpgraded = true;
                }
            }
        }

        if (isMaxRankTowersUpgraded)
        {
            rankScores = maxRank * 100f;
        }
        else
        {
            rankScores = maxRank * 100f * 2f;
        }
        return rankScores * scoreFactor;
    }

    bool isTowerUpgraded(Container tower)
    {
        return tower.HasFlag(ContainerFlags.TIER2) || tower.HasFlag(ContainerFlags.TIER3);
    }

    public float getTotalScores()
    {
        return getUnitScores() + getMoneyScores() + getRankScores() + getTechScores();
    }
}
