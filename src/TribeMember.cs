/// <summary>
/// A player as a list shows them. RELATION_TYPE, kept in PlayerRecord.RelationType by the list that
/// shows the record, says what the row stands for and so which actions its button list offers.
/// </summary>
public class TribeMember
{
    public enum RELATION_TYPE
    {
        /// <summary>A row without actions (gaps, plain ranking rows).</summary>
        NONE = 0,
        /// <summary>A player found by search (Thrift.RelationType.NotMentionedInAnyList).</summary>
        NOT_MENTIONED_IN_ANY_LIST = 1,
        /// <summary>A player of the friend list or a ship ranking (Thrift.RelationType.NotFriend).</summary>
        NOT_FRIEND = 2,
        /// <summary>A player who liked the city.</summary>
        LIKER = 3,
        /// <summary>A player of a league, xp or likes ranking.</summary>
        RANKED = 7,
        /// <summary>A member of a tribe the viewer looks at from outside.</summary>
        VISITOR = 9,
        /// <summary>A tribe of the tribe ranking: the record is the tribe, not a player.</summary>
        TRIBE = 10
    }
}
