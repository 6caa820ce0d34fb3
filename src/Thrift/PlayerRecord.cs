/*
 * Describes one player with a required integer id and name plus ten optional integer stats, and
 * serializes it as a Thrift struct. The optional stats live in private fields behind setters that
 * also raise a matching flag in __isset. Write and ToString consult those flags to decide which
 * stats to include, and Read assigns through the setters so that every stat it receives is
 * flagged. Id and Name are tracked only inside Read, which throws if either is absent.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift
{
  [Serializable]
  public class PlayerRecord : TBase
  {
    /// <summary>
    /// Backing fields for the optional stats; each holds 0 until set, and that 0 is not written
    /// because the matching __isset flag is still false.
    /// </summary>
    private int _level;
    private int _score;
    private int _rank;
    private int _league;
    private int _leaguePoints;
    private int _orderCount;
    private int _lastGiftReceivedAt;
    private int _tribeRole;
    private int _donationCount;
    private int _relationType;

    /// <summary>
    /// Id has no presence tracking; Write always sends it, so an instance that never set it sends
    /// 0.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Required: Write throws if this is null, but Read accepts any string here, including an empty
    /// one.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Every optional setter follows this pattern: assigning marks the field present even when the
    /// value is 0, e.g. Level = 0 makes Write emit field 302 with the value 0.
    /// </summary>
    public int Level
    {
      get
      {
        return _level;
      }
      set
      {
        __isset.level = true;
        this._level = value;
      }
    }

    public int Score
    {
      get
      {
        return _score;
      }
      set
      {
        __isset.score = true;
        this._score = value;
      }
    }

    public int Rank
    {
      get
      {
        return _rank;
      }
      set
      {
        __isset.rank = true;
        this._rank = value;
      }
    }

    public int League
    {
      get
      {
        return _league;
      }
      set
      {
        __isset.league = true;
        this._league = value;
      }
    }

    public int LeaguePoints
    {
      get
      {
        return _leaguePoints;
      }
      set
      {
        __isset.leaguePoints = true;
        this._leaguePoints = value;
      }
    }

    public int OrderCount
    {
      get
      {
        return _orderCount;
      }
      set
      {
        __isset.orderCount = true;
        this._orderCount = value;
      }
    }

    public int LastGiftReceivedAt
    {
      get
      {
        return _lastGiftReceivedAt;
      }
      set
      {
        __isset.lastGiftReceivedAt = true;
        this._lastGiftReceivedAt = value;
      }
    }

    public int TribeRole
    {
      get
      {
        return _tribeRole;
      }
      set
      {
        __isset.tribeRole = true;
        this._tribeRole = value;
      }
    }

    public int DonationCount
    {
      get
      {
        return _donationCount;
      }
      set
      {
        __isset.donationCount = true;
        this._donationCount = value;
      }
    }

    public int RelationType
    {
      get
      {
        return _relationType;
      }
      set
      {
        __isset.relationType = true;
        this._relationType = value;
      }
    }


    /// <summary>
    /// These are public, mutable flags: clearing one by hand, e.g. __isset.score = false, drops
    /// Score from Write and ToString without touching its stored value. A new instance starts with
    /// every flag false.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool level;
      public bool score;
      public bool rank;
      public bool league;
      public bool leaguePoints;
      public bool orderCount;
      public bool lastGiftReceivedAt;
      public bool tribeRole;
      public bool donationCount;
      public bool relationType;
    }

    /// <summary>
    /// Leaves every flag false and Name null, so Write throws until Name is assigned.
    /// </summary>
    public PlayerRecord() {
    }

    /// <summary>
    /// Sets only the required pair; stats are added later through their properties.
    /// </summary>
    public PlayerRecord(int id, string name) : this() {
      this.Id = id;
      this.Name = name;
    }

    /// <summary>
    /// Read does not clear earlier flags, so reading into a reused instance keeps any stats the new
    /// data omits, with their old values.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        // Local presence flags exist only for the two required fields; the optional stats record
        // presence through their setters.
        bool isset_id = false;
        bool isset_name = false;
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 300:
              if (field.Type == TType.I32) {
                Id = iprot.ReadI32();
                isset_id = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 301:
              if (field.Type == TType.String) {
                Name = iprot.ReadString();
                isset_name = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Optional stats use IDs 302 to 311; a stat with the wrong wire type, say field 302
            // sent as a string, is skipped and stays unflagged.
            case 302:
              if (field.Type == TType.I32) {
                Level = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 303:
              if (field.Type == TType.I32) {
                Score = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 304:
              if (field.Type == TType.I32) {
                Rank = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 305:
              if (field.Type == TType.I32) {
                League = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 306:
              if (field.Type == TType.I32) {
                LeaguePoints = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 307:
              if (field.Type == TType.I32) {
                OrderCount = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 308:
              if (field.Type == TType.I32) {
                LastGiftReceivedAt = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 309:
              if (field.Type == TType.I32) {
                TribeRole = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 310:
              if (field.Type == TType.I32) {
                DonationCount = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 311:
              if (field.Type == TType.I32) {
                RelationType = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // Checked after the Stop marker; optional stats that were already read stay set on the
        // instance even when this throws.
        if (!isset_id)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Id not set");
        if (!isset_name)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Name not set");
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Writes id and name first, then each flagged stat in ascending ID order, then a Stop marker.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("PlayerRecord");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "id";
        field.Type = TType.I32;
        field.ID = 300;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Id);
        oprot.WriteFieldEnd();
        // This check runs after field 300 has already been written to the protocol.
        if (Name == null) {
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Name not set");
        }
        field.Name = "name";
        field.Type = TType.String;
        field.ID = 301;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Name);
        oprot.WriteFieldEnd();
        // Unflagged stats are left off the wire entirely, so a reader sees them as absent rather
        // than as zero.
        if (__isset.level) {
          field.Name = "level";
          field.Type = TType.I32;
          field.ID = 302;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Level);
          oprot.WriteFieldEnd();
        }
        if (__isset.score) {
          field.Name = "score";
          field.Type = TType.I32;
          field.ID = 303;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Score);
          oprot.WriteFieldEnd();
        }
        if (__isset.rank) {
          field.Name = "rank";
          field.Type = TType.I32;
          field.ID = 304;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Rank);
          oprot.WriteFieldEnd();
        }
        if (__isset.league) {
          field.Name = "league";
          field.Type = TType.I32;
          field.ID = 305;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(League);
          oprot.WriteFieldEnd();
        }
        if (__isset.leaguePoints) {
          field.Name = "leaguePoints";
          field.Type = TType.I32;
          field.ID = 306;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(LeaguePoints);
          oprot.WriteFieldEnd();
        }
        if (__isset.orderCount) {
          field.Name = "orderCount";
          field.Type = TType.I32;
          field.ID = 307;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(OrderCount);
          oprot.WriteFieldEnd();
        }
        if (__isset.lastGiftReceivedAt) {
          field.Name = "lastGiftReceivedAt";
          field.Type = TType.I32;
          field.ID = 308;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(LastGiftReceivedAt);
          oprot.WriteFieldEnd();
        }
        if (__isset.tribeRole) {
          field.Name = "tribeRole";
          field.Type = TType.I32;
          field.ID = 309;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(TribeRole);
          oprot.WriteFieldEnd();
        }
        if (__isset.donationCount) {
          field.Name = "donationCount";
          field.Type = TType.I32;
          field.ID = 310;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(DonationCount);
          oprot.WriteFieldEnd();
        }
        if (__isset.relationType) {
          field.Name = "relationType";
          field.Type = TType.I32;
          field.ID = 311;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(RelationType);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Shows id and name always and each stat only when its flag is set; e.g. a record with only
    /// Score = 5 assigned shows Score: 5 and no other stats.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PlayerRecord(");
      __sb.Append(", Id: ");
      __sb.Append(Id);
      __sb.Append(", Name: ");
      __sb.Append(Name);
      if (__isset.level) {
        __sb.Append(", Level: ");
        __sb.Append(Level);
      }
      if (__isset.score) {
        __sb.Append(", Score: ");
        __sb.Append(Score);
      }
      if (__isset.rank) {
        __sb.Append(", Rank: ");
        __sb.Append(Rank);
      }
      if (__isset.league) {
        __sb.Append(", League: ");
        __sb.Append(League);
      }
      if (__isset.leaguePoints) {
        __sb.Append(", LeaguePoints: ");
        __sb.Append(LeaguePoints);
      }
      if (__isset.orderCount) {
        __sb.Append(", OrderCount: ");
        __sb.Append(OrderCount);
      }
      if (__isset.lastGiftReceivedAt) {
        __sb.Append(", LastGiftReceivedAt: ");
        __sb.Append(LastGiftReceivedAt);
      }
      if (__isset.tribeRole) {
        __sb.Append(", TribeRole: ");
        __sb.Append(TribeRole);
      }
      if (__isset.donationCount) {
        __sb.Append(", DonationCount: ");
        __sb.Append(DonationCount);
      }
      if (__isset.relationType) {
        __sb.Append(", RelationType: ");
        __sb.Append(RelationType);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
