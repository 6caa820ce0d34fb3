/*
 * Holds one order record and converts it to and from a Thrift protocol stream. Read walks the
 * incoming fields by numeric ID until a Stop marker, assigns the matching properties, and skips
 * unknown or mistyped fields. It then rejects the record if any of the four required values (IDs
 * 400 to 403) was absent. Write always emits those required fields, but emits the optional ones
 * (IDs 450 to 453) only when their __isset flag is true. Each optional property setter raises that
 * flag, and ToString checks the same flags.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift
{
  [Serializable]
  public class OrderData : TBase
  {
    /// <summary>
    /// Backing fields for the optional members; their values are written or printed only once the
    /// matching __isset flag has been raised by the property setter.
    /// </summary>
    private int _finishTime;
    private Dictionary<int, int> _reward;
    private long _id;
    private bool _accomplished;

    /// <summary>
    /// Index, Money, Xp and Requirements are the required members: plain auto-properties with no
    /// presence tracking, which Write always emits.
    /// </summary>
    public int Index { get; set; }

    public int Money { get; set; }

    public int Xp { get; set; }

    public Dictionary<int, int> Requirements { get; set; }

    public int FinishTime
    {
      get
      {
        return _finishTime;
      }
      set
      {
        // The flag is raised on every assignment, so setting FinishTime to 0 still marks it
        // present and Write will send the 0.
        __isset.finishTime = true;
        this._finishTime = value;
      }
    }

    public Dictionary<int, int> Reward
    {
      get
      {
        return _reward;
      }
      set
      {
        __isset.reward = true;
        this._reward = value;
      }
    }

    public long Id
    {
      get
      {
        return _id;
      }
      set
      {
        __isset.id = true;
        this._id = value;
      }
    }

    public bool Accomplished
    {
      get
      {
        return _accomplished;
      }
      set
      {
        __isset.accomplished = true;
        this._accomplished = value;
      }
    }

    /// <summary>
    /// Presence flags for the optional fields; the struct is public and mutable, so clearing a flag
    /// here hides the value from Write and ToString without changing the value.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool finishTime;
      public bool reward;
      public bool id;
      public bool accomplished;
    }

    public OrderData() {
    }

    /// <summary>
    /// Fills only the required members; the optional flags stay false, so an order written straight
    /// after construction carries just IDs 400 to 403.
    /// </summary>
    public OrderData(int index, int money, int xp, Dictionary<int, int> requirements) : this() {
      this.Index = index;
      this.Money = money;
      this.Xp = xp;
      this.Requirements = requirements;
    }

    public void Read (TProtocol iprot)
    {
      // Paired with the decrement in the finally block so the nesting depth is restored even when
      // reading throws.
      iprot.IncrementRecursionDepth();
      try
      {
        // These local flags track which required fields arrived in this read only; they are
        // separate from __isset.
        bool isset_index = false;
        bool isset_money = false;
        bool isset_xp = false;
        bool isset_requirements = false;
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
            case 400:
              // A field with the expected ID but the wrong wire type is skipped and its required
              // flag stays false, so an index sent as I64 makes Read throw at the end.
              if (field.Type == TType.I32) {
                Index = iprot.ReadI32();
                isset_index = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 401:
              if (field.Type == TType.I32) {
                Money = iprot.ReadI32();
                isset_money = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 402:
              if (field.Type == TType.I32) {
                Xp = iprot.ReadI32();
                isset_xp = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 403:
              if (field.Type == TType.Map) {
                {
                  // A new dictionary replaces any earlier one; a repeated key keeps its last value
                  // through the indexer, so entries 5→1 then 5→3 leave a single entry 5→3.
                  Requirements = new Dictionary<int, int>();
                  TMap _map0 = iprot.ReadMapBegin();
                  for( int _i1 = 0; _i1 < _map0.Count; ++_i1)
                  {
                    int _key2;
                    int _val3;
                    _key2 = iprot.ReadI32();
                    _val3 = iprot.ReadI32();
                    Requirements[_key2] = _val3;
                  }
                  iprot.ReadMapEnd();
                }
                isset_requirements = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 450:
              if (field.Type == TType.I32) {
                // Assigned through the setter, so __isset.finishTime becomes true and a later
                // Write sends the value back out.
                FinishTime = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 451:
              if (field.Type == TType.Map) {
                {
                  Reward = new Dictionary<int, int>();
                  TMap _map4 = iprot.ReadMapBegin();
                  for( int _i5 = 0; _i5 < _map4.Count; ++_i5)
                  {
                    int _key6;
                    int _val7;
                    _key6 = iprot.ReadI32();
                    _val7 = iprot.ReadI32();
                    Reward[_key6] = _val7;
                  }
                  iprot.ReadMapEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 452:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 453:
              if (field.Type == TType.Bool) {
                Accomplished = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unrecognised field IDs are skipped, so a sender with extra fields can still be read.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // Checked only after ReadStructEnd, so the whole struct is consumed before failing; any
        // properties assigned before the failure remain set on this object.
        if (!isset_index)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_money)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_xp)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_requirements)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("OrderData");
        oprot.WriteStructBegin(struc);
        // One TField instance is reused for every header; each field sets Name, Type and ID before
        // its WriteFieldBegin call.
        TField field = new TField();
        field.Name = "index";
        field.Type = TType.I32;
        field.ID = 400;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Index);
        oprot.WriteFieldEnd();
        field.Name = "money";
        field.Type = TType.I32;
        field.ID = 401;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Money);
        oprot.WriteFieldEnd();
        field.Name = "xp";
        field.Type = TType.I32;
        field.ID = 402;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Xp);
        oprot.WriteFieldEnd();
        field.Name = "requirements";
        field.Type = TType.Map;
        field.ID = 403;
        oprot.WriteFieldBegin(field);
        {
          // The map header declares Count entries, and each key is followed by its value; entries
          // go out in dictionary enumeration order.
          oprot.WriteMapBegin(new TMap(TType.I32, TType.I32, Requirements.Count));
          foreach (int _iter8 in Requirements.Keys)
          {
            oprot.WriteI32(_iter8);
            oprot.WriteI32(Requirements[_iter8]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
        // An optional field is written only when flagged, so reading this output back restores the
        // same flags.
        if (__isset.finishTime) {
          field.Name = "finishTime";
          field.Type = TType.I32;
          field.ID = 450;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(FinishTime);
          oprot.WriteFieldEnd();
        }
        // Reward needs both a non-null dictionary and the flag; assigning null raises the flag,
        // yet the field is left out.
        if (Reward != null && __isset.reward) {
          field.Name = "reward";
          field.Type = TType.Map;
          field.ID = 451;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteMapBegin(new TMap(TType.I32, TType.I32, Reward.Count));
            foreach (int _iter9 in Reward.Keys)
            {
              oprot.WriteI32(_iter9);
              oprot.WriteI32(Reward[_iter9]);
            }
            oprot.WriteMapEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (__isset.id) {
          field.Name = "id";
          field.Type = TType.I64;
          field.ID = 452;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(Id);
          oprot.WriteFieldEnd();
        }
        if (__isset.accomplished) {
          field.Name = "accomplished";
          field.Type = TType.Bool;
          field.ID = 453;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Accomplished);
          oprot.WriteFieldEnd();
        }
        // Writes the Stop marker that ends Read's field loop.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Prints the required members always and the optional ones under the same conditions Write
    /// uses; the dictionaries are appended through their own ToString, which gives the type name
    /// rather than the entries.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("OrderData(");
      __sb.Append(", Index: ");
      __sb.Append(Index);
      __sb.Append(", Money: ");
      __sb.Append(Money);
      __sb.Append(", Xp: ");
      __sb.Append(Xp);
      __sb.Append(", Requirements: ");
      __sb.Append(Requirements);
      if (__isset.finishTime) {
        __sb.Append(", FinishTime: ");
        __sb.Append(FinishTime);
      }
      if (Reward != null && __isset.reward) {
        __sb.Append(", Reward: ");
        __sb.Append(Reward);
      }
      if (__isset.id) {
        __sb.Append(", Id: ");
        __sb.Append(Id);
      }
      if (__isset.accomplished) {
        __sb.Append(", Accomplished: ");
        __sb.Append(Accomplished);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
