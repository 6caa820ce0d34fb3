/*
 * Represents one queue entry, made of a 64-bit Id and four int values, serialised over a Thrift
 * protocol under field IDs 110 to 114. All five fields are optional: each property setter marks
 * its Isset flag, and Write sends only flagged fields, in ID order. Read assigns through the
 * setters, so each field it receives is flagged for the next write. There are no nested types, so
 * Read and Write handle only primitive values, skipping unknown IDs or wrong types.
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
  public class QueueData : TBase
  {
    /// <summary>
    /// All backing fields are value types; without the Isset flags, a zero here could not be told
    /// apart from an absent field.
    /// </summary>
    private long _id;
    private int _product;
    private int _status;
    private int _startTime;
    private int _finishTime;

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

    public int Product
    {
      get
      {
        return _product;
      }
      set
      {
        __isset.product = true;
        this._product = value;
      }
    }

    public int Status
    {
      get
      {
        return _status;
      }
      set
      {
        __isset.status = true;
        this._status = value;
      }
    }

    public int StartTime
    {
      get
      {
        return _startTime;
      }
      set
      {
        __isset.startTime = true;
        this._startTime = value;
      }
    }

    public int FinishTime
    {
      get
      {
        return _finishTime;
      }
      set
      {
        __isset.finishTime = true;
        this._finishTime = value;
      }
    }


    /// <summary>
    /// These flags control both Write and ToString; nothing in this class resets them, so once a
    /// field is set it is written every time.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool id;
      public bool product;
      public bool status;
      public bool startTime;
      public bool finishTime;
    }

    public QueueData() {
    }

    public void Read (TProtocol iprot)
    {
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
            // Id is the only 64-bit field; if a sender encodes it as I32, it is skipped and Id
            // stays unset.
            case 110:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 111:
              if (field.Type == TType.I32) {
                Product = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 112:
              if (field.Type == TType.I32) {
                Status = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 113:
              if (field.Type == TType.I32) {
                StartTime = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 114:
              if (field.Type == TType.I32) {
                FinishTime = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              // Skipping by type consumes the whole unknown value, which keeps the stream aligned
              // for the next ReadFieldBegin.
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

    /// <summary>
    /// Emits each flagged field in ID order; for example, with only Id = 7 and Status = 2 assigned,
    /// the output holds field 110 (I64 7), then field 112 (I32 2), then Stop.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("QueueData");
        oprot.WriteStructBegin(struc);
        // A single TField instance is reused, and each branch overwrites its Name, Type and ID
        // before WriteFieldBegin.
        TField field = new TField();
        if (__isset.id) {
          field.Name = "id";
          field.Type = TType.I64;
          field.ID = 110;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(Id);
          oprot.WriteFieldEnd();
        }
        if (__isset.product) {
          field.Name = "product";
          field.Type = TType.I32;
          field.ID = 111;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Product);
          oprot.WriteFieldEnd();
        }
        if (__isset.status) {
          field.Name = "status";
          field.Type = TType.I32;
          field.ID = 112;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Status);
          oprot.WriteFieldEnd();
        }
        if (__isset.startTime) {
          field.Name = "startTime";
          field.Type = TType.I32;
          field.ID = 113;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(StartTime);
          oprot.WriteFieldEnd();
        }
        if (__isset.finishTime) {
          field.Name = "finishTime";
          field.Type = TType.I32;
          field.ID = 114;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(FinishTime);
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
    /// Builds a summary of flagged fields only; for the same example it returns "QueueData(, Id: 7,
    /// Status: 2)".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("QueueData(");
      if (__isset.id) {
        __sb.Append(", Id: ");
        __sb.Append(Id);
      }
      if (__isset.product) {
        __sb.Append(", Product: ");
        __sb.Append(Product);
      }
      if (__isset.status) {
        __sb.Append(", Status: ");
        __sb.Append(Status);
      }
      if (__isset.startTime) {
        __sb.Append(", StartTime: ");
        __sb.Append(StartTime);
      }
      if (__isset.finishTime) {
        __sb.Append(", FinishTime: ");
        __sb.Append(FinishTime);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
