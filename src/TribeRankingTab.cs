/// <summary>
/// Ranking tab settings for the tribe board: index 0, minLength 3, length 20 and nears 2.
/// </summary>
class TribeRankingTab : RankingTab
{
   
    public TribeRankingTab() : base()
    {
        type = Types.tribe;
        index = 0;
        minLength = 3;
        length = 20;
        nears = 2;
        board = "tribe";
        icon = "tribe-ranking-icon";
    }
}
