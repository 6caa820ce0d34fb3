/// <summary>
/// One row of a ranking board: the ranked player (or tribe) record, the board it is on, and
/// whether its place wins a prize or loses out when the board closes.
/// </summary>
public class PlayerRankingItemData
{
    public Thrift.PlayerRecord baseData;

    public RankingTab.Types type;

    public bool isWinner;

    public bool isLoser;

    public PlayerRankingItemData(Thrift.PlayerRecord baseData, RankingTab.Types type, bool isWinner = false, bool isLoser = false)
    {
        this.baseData = baseData;
        this.type = type;
        this.isWinner = isWinner;
        this.isLoser = isLoser;
    }
}
