/*
 * Holds a proposal record with an id, a map of int keys to int values and a finish score, plus two
 * optional values: an assigned tribe id and a gained score. It converts the record to and from a
 * Thrift protocol stream. Read accepts fields in any order, skips unknown or mistyped ones, and
 * throws INVALID_DATA if any of the three required fields is absent. Write always emits the
 * required fields and emits each optional one only when its flag in __isset is true; ToString
 * follows the same flags.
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
  public class CoopShipProposal : TBase
  {
    /// <summary>
    /// Backing fields for the two optional values. Their property setters raise the matching
    /// __isset flag on each assignment, so the flag and the value change together.
    /// </summary>
    private int _assignedToTribeId;
    private long _gainedScore;

    public long Id { get; set; }

    public Dictionary<int, int> Products { get; set; }

    public long FinishScore { get; set; }

    public int AssignedToTribeId
    {
      get
      {
        return _assignedToTribeId;
      }
      set
      {
        // Any assignment, including 0, marks the field present, so Write will emit it. Nothing in
        // this class clears the flag again.
        __isset.assignedToTribeId = true;
        this._assignedToTribeId = value;
      }
    }

    public long GainedScore
    {
      get
      {
        return _gainedScore;
      }
      set
      {
        __isset.gainedScore = true;
        this._gainedScore = value;
      }
    }


    /// <summary>
    /// Presence flags exist only for the optional fields, and Write and ToString consult them. The
    /// required fields have no flag and are always written.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool assignedToTribeId;
      public bool gainedScore;
    }

    public CoopShipProposal() {
    }

    /// <summary>
    /// Fills only the required fields. The optional ones keep their default values with their flags
    /// false, so Write omits them until they are assigned.
    /// </summary>
    public CoopShipProposal(long id, Dictionary<int, int> products, long finishScore) : this() {
      this.Id = id;
      this.Products = products;
      this.FinishScore = finishScore;
    }

    public void Read (TProtocol iprot)
    {
      // Nesting depth is counted on the protocol. The finally block undoes the increment even when
      // reading throws.
      iprot.IncrementRecursionDepth();
      try
      {
        // Local flags record which required fields arrived during this read. They are checked
        // after the stop marker and are not stored in __isset.
        bool isset_id = false;
        bool isset_products = false;
        bool isset_finishScore = false;
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          // The field ID, not the name, picks the member. A known ID with an unexpected wire type
          // is skipped like an unknown one, which leaves a required field unmarked.
          switch (field.ID)
          {
            case 871:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
                isset_id = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 872:
              if (field.Type == TType.Map) {
                {
                  // A fresh dictionary replaces any earlier one, so a repeated field keeps only
                  // the last map read.
                  Products = new Dictionary<int, int>();
                  TMap _map24 = iprot.ReadMapBegin();
                  for( int _i25 = 0; _i25 < _map24.Count; ++_i25)
                  {
                    int _key26;
                    int _val27;
                    _key26 = iprot.ReadI32();
                    _val27 = iprot.ReadI32();
                    // Indexer assignment means a duplicate key overwrites the earlier entry. For
                    // example, pairs (5,2) then (5,7) leave Products[5] == 7 and Count == 1.
                    Products[_key26] = _val27;
                  }
                  iprot.ReadMapEnd();
                }
                isset_products = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 873:
              if (field.Type == TType.I64) {
                FinishScore = iprot.ReadI64();
                isset_finishScore = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 874:
              if (field.Type == TType.I32) {
                // Assignment goes through the property setter, so a value read from the stream
                // also sets __isset and will be written back out.
                AssignedToTribeId = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 875:
              if (field.Type == TType.I64) {
                GainedScore = iprot.ReadI64();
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
        // These checks run only after the stop field. A missing required field fails the whole
        // read, even though other members were already assigned.
        if (!isset_id)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_products)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_finishScore)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Fields are written in ascending ID order, 871 to 875. The map header reads Products.Count,
    /// so Products must be assigned before this is called.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("CoopShipProposal");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "id";
        field.Type = TType.I64;
        field.ID = 871;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(Id);
        oprot.WriteFieldEnd();
        field.Name = "products";
        field.Type = TType.Map;
        field.ID = 872;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteMapBegin(new TMap(TType.I32, TType.I32, Products.Count));
          // Pairs go out in the dictionary's enumeration order, and each key is looked up again to
          // fetch its value.
          foreach (int _iter28 in Products.Keys)
          {
            oprot.WriteI32(_iter28);
            oprot.WriteI32(Products[_iter28]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
        field.Name = "finishScore";
        field.Type = TType.I64;
        field.ID = 873;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(FinishScore);
        oprot.WriteFieldEnd();
        // Unflagged optional fields are left out entirely, so a reader sees them as absent rather
        // than as 0.
        if (__isset.assignedToTribeId) {
          field.Name = "assignedToTribeId";
          field.Type = TType.I32;
          field.ID = 874;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(AssignedToTribeId);
          oprot.WriteFieldEnd();
        }
        if (__isset.gainedScore) {
          field.Name = "gainedScore";
          field.Type = TType.I64;
          field.ID = 875;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(GainedScore);
          oprot.WriteFieldEnd();
        }
        // The stop marker ends the struct, and Read's loop relies on it to finish.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Optional values appear only when flagged. Products is appended as an object, which for a
    /// Dictionary yields its type name rather than its entries.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("CoopShipProposal(");
      __sb.Append(", Id: ");
      __sb.Append(Id);
      __sb.Append(", Products: ");
      __sb.Append(Products);
      __sb.Append(", FinishScore: ");
      __sb.Append(FinishScore);
      if (__isset.assignedToTribeId) {
        __sb.Append(", AssignedToTribeId: ");
        __sb.Append(AssignedToTribeId);
      }
      if (__isset.gainedScore) {
        __sb.Append(", GainedScore: ");
        __sb.Append(GainedScore);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
