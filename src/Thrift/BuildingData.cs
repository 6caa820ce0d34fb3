/*
 * Holds one building's record as nine 32-bit integers and moves it to and from a Thrift protocol
 * stream. Each property setter records in __isset that its value was given. Write and ToString
 * emit only the flagged fields, while Read fills fields through the same setters, so a record that
 * is read and then written again carries exactly the fields that arrived. Read and Write each
 * bracket their work with the protocol's recursion-depth counter, so either can run nested inside
 * an enclosing struct's read or write.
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
  public class BuildingData : TBase
  {
    /// <summary>
    /// Backing values start at 0, and a stored 0 looks the same as an unset field except through
    /// __isset.
    /// </summary>
    private int _id;
    private int _type;
    private int _variant;
    private int _x;
    private int _z;
    private int _level;
    private int _state;
    private int _startTime;
    private int _finishTime;

    public int Id
    {
      get
      {
        return _id;
      }
      set
      {
        // The flag is set even when the new value equals the current one, so assigning 0 makes
        // Write send an explicit 0.
        __isset.id = true;
        this._id = value;
      }
    }

    public int Type
    {
      get
      {
        return _type;
      }
      set
      {
        __isset.type = true;
        this._type = value;
      }
    }

    public int Variant
    {
      get
      {
        return _variant;
      }
      set
      {
        __isset.variant = true;
        this._variant = value;
      }
    }

    public int X
    {
      get
      {
        return _x;
      }
      set
      {
        __isset.x = true;
        this._x = value;
      }
    }

    public int Z
    {
      get
      {
        return _z;
      }
      set
      {
        __isset.z = true;
        this._z = value;
      }
    }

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

    public int State
    {
      get
      {
        return _state;
      }
      set
      {
        __isset.state = true;
        this._state = value;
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
    /// Public and mutable: all flags start false and only the setters turn them on. Clearing one by
    /// hand drops that field from Write and ToString without changing the stored value.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool id;
      public bool type;
      public bool variant;
      public bool x;
      public bool z;
      public bool level;
      public bool state;
      public bool startTime;
      public bool finishTime;
    }

    public BuildingData() {
    }

    public void Read (TProtocol iprot)
    {
      // Paired with DecrementRecursionDepth in the finally block, so the depth count is restored
      // even when a read throws midway.
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        // Takes fields in whatever order the stream gives them, and a repeated field ID overwrites
        // the earlier value along with setting its flag again.
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // Stop marks the end of this struct's fields, and anything after it belongs to the
          // caller.
          if (field.Type == TType.Stop) { 
            break;
          }
          // Fields are matched by the numeric IDs 100 to 108, not by name, so these must agree
          // with the IDs in Write and with whatever encodes the data being read.
          switch (field.ID)
          {
            case 100:
              if (field.Type == TType.I32) {
                Id = iprot.ReadI32();
              } else { 
                // A known ID with an unexpected wire type is skipped rather than misread, which
                // leaves the property and its flag as they were.
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 101:
              if (field.Type == TType.I32) {
                Type = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 102:
              if (field.Type == TType.I32) {
                Variant = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 103:
              if (field.Type == TType.I32) {
                X = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 104:
              if (field.Type == TType.I32) {
                Z = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 105:
              if (field.Type == TType.I32) {
                Level = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 106:
              if (field.Type == TType.I32) {
                State = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 107:
              if (field.Type == TType.I32) {
                StartTime = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 108:
              if (field.Type == TType.I32) {
                FinishTime = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown IDs are consumed and discarded, so a stream with extra fields can still be
            // read without losing its place.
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
        TStruct struc = new TStruct("BuildingData");
        oprot.WriteStructBegin(struc);
        // A single TField is reused for every field, and each block sets its name, type and ID
        // before WriteFieldBegin.
        TField field = new TField();
        // Example: if only Id = 5 and Level = 2 were assigned, Write emits field 100 and field 105
        // and then the stop marker. The other seven fields are absent from the stream, and a
        // reader leaves them at 0 and unflagged.
        if (__isset.id) {
          field.Name = "id";
          field.Type = TType.I32;
          field.ID = 100;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Id);
          oprot.WriteFieldEnd();
        }
        if (__isset.type) {
          field.Name = "type";
          field.Type = TType.I32;
          field.ID = 101;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Type);
          oprot.WriteFieldEnd();
        }
        if (__isset.variant) {
          field.Name = "variant";
          field.Type = TType.I32;
          field.ID = 102;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Variant);
          oprot.WriteFieldEnd();
        }
        if (__isset.x) {
          field.Name = "x";
          field.Type = TType.I32;
          field.ID = 103;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(X);
          oprot.WriteFieldEnd();
        }
        if (__isset.z) {
          field.Name = "z";
          field.Type = TType.I32;
          field.ID = 104;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Z);
          oprot.WriteFieldEnd();
        }
        if (__isset.level) {
          field.Name = "level";
          field.Type = TType.I32;
          field.ID = 105;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Level);
          oprot.WriteFieldEnd();
        }
        if (__isset.state) {
          field.Name = "state";
          field.Type = TType.I32;
          field.ID = 106;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(State);
          oprot.WriteFieldEnd();
        }
        if (__isset.startTime) {
          field.Name = "startTime";
          field.Type = TType.I32;
          field.ID = 107;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(StartTime);
          oprot.WriteFieldEnd();
        }
        if (__isset.finishTime) {
          field.Name = "finishTime";
          field.Type = TType.I32;
          field.ID = 108;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(FinishTime);
          oprot.WriteFieldEnd();
        }
        // Read's loop waits for this stop marker. Without it, a reader would run on into whatever
        // data follows the struct.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      // Each flagged part is appended with its own leading comma. Example: with Id 5 and Level 2
      // flagged, the result is "BuildingData(, Id: 5, Level: 2)".
      StringBuilder __sb = new StringBuilder("BuildingData(");
      if (__isset.id) {
        __sb.Append(", Id: ");
        __sb.Append(Id);
      }
      if (__isset.type) {
        __sb.Append(", Type: ");
        __sb.Append(Type);
      }
      if (__isset.variant) {
        __sb.Append(", Variant: ");
        __sb.Append(Variant);
      }
      if (__isset.x) {
        __sb.Append(", X: ");
        __sb.Append(X);
      }
      if (__isset.z) {
        __sb.Append(", Z: ");
        __sb.Append(Z);
      }
      if (__isset.level) {
        __sb.Append(", Level: ");
        __sb.Append(Level);
      }
      if (__isset.state) {
        __sb.Append(", State: ");
        __sb.Append(State);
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
