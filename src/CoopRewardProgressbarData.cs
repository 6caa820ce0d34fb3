/*
 * Data holders for the coop reward chest tooltip and the reward progress bar.
 */
using System.Collections.Generic;

public class CoopChestTooltipData
{
    public int bronzeScore;
    public int silverScore;
    public int goldenScore;

    public CoopChestTooltipData(List<int> chestScores)
    {
        // Exactly three scores are required, in bronze, silver and gold order. Otherwise a warning
        // is logged and all three stay 0.
        if (chestScores == null || chestScores.Count != 3)
        {
            UnityEngine.Debug.LogWarning("Chest scores is null or it's count != 3");
            return;
        }
        bronzeScore = chestScores[0];
        silverScore = chestScores[1];
        goldenScore = chestScores[2];
    }
}

public class CoopRewardProgressbarData
{
    public int currentScore;
    public int maxScore;
    public List<int> chestScores = new List<int>();

    public CoopRewardProgressbarData(int currentScore, int maxScore, List<int> chestScores)
    {
        this.currentScore = currentScore;
        this.maxScore = maxScore;
        // Keeps the caller's list reference, replacing the empty default list.
        this.chestScores = chestScores;
    }
}
