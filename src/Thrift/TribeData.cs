/*
 * Tribe record read from and written to a Thrift protocol. Fourteen fields are required: they are
 * plain auto-properties, always written, and Read throws INVALID_DATA if any is missing. The four
 * optional int fields go through setters that turn on flags in __isset, and Write and ToString
 * emit those fields only when their flag is on. Field IDs 840 to 862 tie each value on the wire to
 * its property, so both ends must use the same numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Thrift;
using Thrift.Collections;
using St = System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift
{
  [Serializable]
  public class TribeData : TBase
  {
    /// <summary>
    /// Holds one flag per optional field. Only the matching property setter turns a flag on, and
    /// nothing here turns one off, so a new instance starts with all flags false.
    /// </summary>
    [Serializable]
    public struct Isset {
      public bool sumMembersLevel;
      public bool currentCoopEventScore;
      public bool nextCoopEnrollAt;
      public bool hasEnrolledForCoop;
    }

    /// <summary>
    /// These backing fields hold the optional values. Assign through the properties, because
    /// writing a field directly leaves its flag false and Write then drops the value.
    /// </summary>
    private int _sumMembersLevel;
    private int _currentCoopEventScore;
    private int _nextCoopEnrollAt;
    private int _hasEnrolledForCoop;

    /// <summary>
    /// Leaves every required field at its default and Members null, so Members must be assigned
    /// before Write.
    /// </summary>
    public TribeData() {
    }

    /// <summary>
    /// Sets only the fourteen required fields. The optional fields stay unflagged until their
    /// setters are called.
    /// </summary>
    public TribeData(long id, int createdAt, int lastChangedAt, string name, string description, int level, long score, int rank, long gold, int memberCount, int status, int donatesNumber, int creatorPlayerId, List<PlayerRecord> members) : this() {
      this.Id = id;
      this.CreatedAt = createdAt;
      this.LastChangedAt = lastChangedAt;
      this.Name = name;
      this.Description = description;
      this.Level = level;
      this.Score = score;
      this.Rank = rank;
      this.Gold = gold;
      this.MemberCount = memberCount;
      this.Status = status;
      this.DonatesNumber = donatesNumber;
      this.CreatorPlayerId = creatorPlayerId;
      this.Members = members;
    }

    public long Id { get; set; }

    public int CreatedAt { get; set; }

    public int LastChangedAt { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public int Level { get; set; }

    public long Score { get; set; }

    public int Rank { get; set; }

    public long Gold { get; set; }

    public int MemberCount { get; set; }

    public int Status { get; set; }

    public int DonatesNumber { get; set; }

    public int CreatorPlayerId { get; set; }

    /// <summary>
    /// Assigning any value, including 0, turns the flag on, so Write emits field 853 from then on.
    /// </summary>
    public int SumMembersLevel
    {
      get
      {
        return _sumMembersLevel;
      }
      set
      {
        __isset.sumMembersLevel = true;
        this._sumMembersLevel = value;
      }
    }

    public int CurrentCoopEventScore
    {
      get
      {
        return _currentCoopEventScore;
      }
      set
      {
        __isset.currentCoopEventScore = true;
        this._currentCoopEventScore = value;
      }
    }

    /// <summary>
    /// Required list of members. Read replaces it with a new list and never appends to an existing
    /// one.
    /// </summary>
    public List<PlayerRecord> Members { get; set; }

    public int NextCoopEnrollAt
    {
      get
      {
        return _nextCoopEnrollAt;
      }
      set
      {
        __isset.nextCoopEnrollAt = true;
        this._nextCoopEnrollAt = value;
      }
    }

    public int HasEnrolledForCoop
    {
      get
      {
        return _hasEnrolledForCoop;
      }
      set
      {
        __isset.hasEnrolledForCoop = true;
        this._hasEnrolledForCoop = value;
      }
    }


    /// <summary>
    /// This is a public mutable struct, so callers can turn a flag off to leave that field out of
    /// Write and ToString.
    /// </summary>
    public Isset __isset;

    /// <summary>
    /// Reads field headers until Stop and dispatches on the field ID. Each case checks the wire
    /// type before reading, and skips the value on a mismatch so the stream stays aligned. The
    /// recursion depth is incremented and decremented in try/finally, so the depth counter is
    /// restored even when a required-field check throws.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        // These local flags track only the required fields. Optional fields record their presence
        // through their setters into __isset.
        bool isset_id = false;
        bool isset_createdAt = false;
        bool isset_lastChangedAt = false;
        bool isset_name = false;
        bool isset_description = false;
        bool isset_level = false;
        bool isset_score = false;
        bool isset_rank = false;
        bool isset_gold = false;
        bool isset_memberCount = false;
        bool isset_status = false;
        bool isset_donatesNumber = false;
        bool isset_creatorPlayerId = false;
        bool isset_members = false;
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // Stop marks the end of this struct's fields.
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            // Example: an id sent as I32 instead of I64 is skipped, isset_id stays false, and Read
            // throws after the loop.
            case 840:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
                isset_id = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 841:
              if (field.Type == TType.I32) {
                CreatedAt = iprot.ReadI32();
                isset_createdAt = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 842:
              if (field.Type == TType.I32) {
                LastChangedAt = iprot.ReadI32();
                isset_lastChangedAt = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 843:
              if (field.Type == TType.String) {
                Name = iprot.ReadString();
                isset_name = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 844:
              if (field.Type == TType.String) {
                Description = iprot.ReadString();
                isset_description = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 845:
              if (field.Type == TType.I32) {
                Level = iprot.ReadI32();
                isset_level = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 846:
              if (field.Type == TType.I64) {
                Score = iprot.ReadI64();
                isset_score = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 847:
              if (field.Type == TType.I32) {
                Rank = iprot.ReadI32();
                isset_rank = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 848:
              if (field.Type == TType.I64) {
                Gold = iprot.ReadI64();
                isset_gold = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 849:
              if (field.Type == TType.I32) {
                MemberCount = iprot.ReadI32();
                isset_memberCount = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 850:
              if (field.Type == TType.I32) {
                Status = iprot.ReadI32();
                isset_status = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 851:
              if (field.Type == TType.I32) {
                DonatesNumber = iprot.ReadI32();
                isset_donatesNumber = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 852:
              if (field.Type == TType.I32) {
                CreatorPlayerId = iprot.ReadI32();
                isset_creatorPlayerId = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 853:
              if (field.Type == TType.I32) {
                // Optional field with no local flag. The setter turns on __isset.sumMembersLevel,
                // so a later Write sends the value back out.
                SumMembersLevel = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 854:
              if (field.Type == TType.I32) {
                CurrentCoopEventScore = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 860:
              // A repeated field 860 replaces the earlier list instead of merging with it. Each
              // element is read through PlayerRecord.Read, which nests within this struct's
              // recursion depth.
              if (field.Type == TType.List) {
                {
                  Members = new List<PlayerRecord>();
                  TList _list16 = iprot.ReadListBegin();
                  // The element count comes from the list header, and exactly that many records
                  // are read.
                  for( int _i17 = 0; _i17 < _list16.Count; ++_i17)
                  {
                    PlayerRecord _elem18;
                    _elem18 = new PlayerRecord();
                    _elem18.Read(iprot);
                    Members.Add(_elem18);
                  }
                  iprot.ReadListEnd();
                }
                isset_members = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 861:
              if (field.Type == TType.I32) {
                NextCoopEnrollAt = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 862:
              if (field.Type == TType.I32) {
                HasEnrolledForCoop = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown IDs are skipped, so extra fields from the sender are ignored.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // The checks run in field order and the first missing field throws. Properties already
        // assigned from the stream stay on the object when that happens.
        if (!isset_id)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_createdAt)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_lastChangedAt)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_name)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_description)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_level)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_score)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_rank)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_gold)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_memberCount)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_status)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_donatesNumber)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_creatorPlayerId)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_members)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Writes fields in ascending ID order and reuses one TField, changing its name, type and ID
    /// for each field. Required fields are always written, and optional ones only when their
    /// __isset flag is on.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("TribeData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "id";
        field.Type = TType.I64;
        field.ID = 840;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(Id);
        oprot.WriteFieldEnd();
        field.Name = "createdAt";
        field.Type = TType.I32;
        field.ID = 841;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(CreatedAt);
        oprot.WriteFieldEnd();
        field.Name = "lastChangedAt";
        field.Type = TType.I32;
        field.ID = 842;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(LastChangedAt);
        oprot.WriteFieldEnd();
        field.Name = "name";
        field.Type = TType.String;
        field.ID = 843;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Name);
        oprot.WriteFieldEnd();
        field.Name = "description";
        field.Type = TType.String;
        field.ID = 844;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Description);
        oprot.WriteFieldEnd();
        field.Name = "level";
        field.Type = TType.I32;
        field.ID = 845;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Level);
        oprot.WriteFieldEnd();
        field.Name = "score";
        field.Type = TType.I64;
        field.ID = 846;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(Score);
        oprot.WriteFieldEnd();
        field.Name = "rank";
        field.Type = TType.I32;
        field.ID = 847;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Rank);
        oprot.WriteFieldEnd();
        field.Name = "gold";
        field.Type = TType.I64;
        field.ID = 848;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(Gold);
        oprot.WriteFieldEnd();
        field.Name = "memberCount";
        field.Type = TType.I32;
        field.ID = 849;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(MemberCount);
        oprot.WriteFieldEnd();
        field.Name = "status";
        field.Type = TType.I32;
        field.ID = 850;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Status);
        oprot.WriteFieldEnd();
        field.Name = "donatesNumber";
        field.Type = TType.I32;
        field.ID = 851;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(DonatesNumber);
        oprot.WriteFieldEnd();
        field.Name = "creatorPlayerId";
        field.Type = TType.I32;
        field.ID = 852;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(CreatorPlayerId);
        oprot.WriteFieldEnd();
        // Field 853 is omitted entirely when the flag is off, and a reader then leaves
        // SumMembersLevel at 0 with its flag false.
        if (__isset.sumMembersLevel) {
          field.Name = "sumMembersLevel";
          field.Type = TType.I32;
          field.ID = 853;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(SumMembersLevel);
          oprot.WriteFieldEnd();
        }
        if (__isset.currentCoopEventScore) {
          field.Name = "currentCoopEventScore";
          field.Type = TType.I32;
          field.ID = 854;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(CurrentCoopEventScore);
          oprot.WriteFieldEnd();
        }
        field.Name = "members";
        field.Type = TType.List;
        field.ID = 860;
        oprot.WriteFieldBegin(field);
        {
          // Reads Members.Count, so Members must not be null here. The list header declares Struct
          // elements, matching the element type that Read expects.
          oprot.WriteListBegin(new TList(TType.Struct, Members.Count));
          foreach (PlayerRecord _iter19 in Members)
          {
            _iter19.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
        if (__isset.nextCoopEnrollAt) {
          field.Name = "nextCoopEnrollAt";
          field.Type = TType.I32;
          field.ID = 861;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(NextCoopEnrollAt);
          oprot.WriteFieldEnd();
        }
        if (__isset.hasEnrolledForCoop) {
          field.Name = "hasEnrolledForCoop";
          field.Type = TType.I32;
          field.ID = 862;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(HasEnrolledForCoop);
          oprot.WriteFieldEnd();
        }
        // The Stop marker ends the struct and is what ends Read's loop on the other side.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Includes optional fields under the same __isset conditions as Write. Members is appended
    /// through the list's own ToString, which for List&lt;T&gt; gives the type name rather than the
    /// elements.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("TribeData(");
      __sb.Append(", Id: ");
      __sb.Append(this.Id);
      __sb.Append(", CreatedAt: ");
      __sb.Append(this.CreatedAt);
      __sb.Append(", LastChangedAt: ");
      __sb.Append(this.LastChangedAt);
      __sb.Append(", Name: ");
      __sb.Append(this.Name);
      __sb.Append(", Description: ");
      __sb.Append(this.Description);
      __sb.Append(", Level: ");
      __sb.Append(this.Level);
      __sb.Append(", Score: ");
      __sb.Append(this.Score);
      __sb.Append(", Rank: ");
      __sb.Append(this.Rank);
      __sb.Append(", Gold: ");
      __sb.Append(this.Gold);
      __sb.Append(", MemberCount: ");
      __sb.Append(this.MemberCount);
      __sb.Append(", Status: ");
      __sb.Append(this.Status);
      __sb.Append(", DonatesNumber: ");
      __sb.Append(this.DonatesNumber);
      __sb.Append(", CreatorPlayerId: ");
      __sb.Append(this.CreatorPlayerId);
      if (__isset.sumMembersLevel) {
        __sb.Append(", SumMembersLevel: ");
        __sb.Append(this.SumMembersLevel);
      }
      if (__isset.currentCoopEventScore) {
        __sb.Append(", CurrentCoopEventScore: ");
        __sb.Append(this.CurrentCoopEventScore);
      }
      __sb.Append(", Members: ");
      __sb.Append(this.Members);
      if (__isset.nextCoopEnrollAt) {
        __sb.Append(", NextCoopEnrollAt: ");
        __sb.Append(this.NextCoopEnrollAt);
      }
      if (__isset.hasEnrolledForCoop) {
        __sb.Append(", HasEnrolledForCoop: ");
        __sb.Append(this.HasEnrolledForCoop);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
