/*
 * Stores an id and a score, both 64-bit, as a Thrift struct with field IDs 640 and 641. Setters
 * flag each value as present, Read assigns through those setters, and Write and ToString include
 * only flagged values.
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
  public class LightTribeRecord : TBase
  {
    private long _id;
    private long _score;

    public long Id
    {
      get
      {
        return _id;
      }
      set
      {
        // The flag, not the value, decides presence: Id set to 0 is still written, while an Id
        // never assigned is not.
        __isset.id = true;
        this._id = value;
      }
    }

    public long Score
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


    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool id;
      public bool score;
    }

    public LightTribeRecord() {
    }

    public void Read (TProtocol iprot)
    {
      // Balanced by the decrement in finally, so a failed read leaves the protocol's depth count
      // as it found it.
      iprot.IncrementRecursionDepth();
      try
      {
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
            // Both IDs expect I64; a field arriving with another type, such as I32, is skipped
            // rather than widened, and the property keeps its prior value.
            case 640:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 641:
              if (field.Type == TType.I64) {
                Score = iprot.ReadI64();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown IDs are skipped whole so the loop can continue with the next field header.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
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
        TStruct struc = new TStruct("LightTribeRecord");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Neither value can be null, so the flag alone guards each write.
        if (__isset.id) {
          field.Name = "id";
          field.Type = TType.I64;
          field.ID = 640;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(Id);
          oprot.WriteFieldEnd();
        }
        if (__isset.score) {
          field.Name = "score";
          field.Type = TType.I64;
          field.ID = 641;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(Score);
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

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("LightTribeRecord(");
      // Example: Id 9 and Score 120 both set give "LightTribeRecord(, Id: 9, Score: 120)", with a
      // comma before the first field as well.
      if (__isset.id) {
        __sb.Append(", Id: ");
        __sb.Append(Id);
      }
      if (__isset.score) {
        __sb.Append(", Score: ");
        __sb.Append(Score);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
