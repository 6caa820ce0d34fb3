/*
 * Carries up to five optional parts of a port record across a Thrift protocol under field IDs 600
 * to 604: a BuildingData, two HarborShipData entries, a list of PortLineData and an int. Each
 * property setter sets a matching Isset flag. Write checks those flags, and for reference fields
 * also checks for null, to decide which fields go on the wire. Read walks fields until Stop, hands
 * nested structs and list elements to their own Read methods, and skips any unknown ID or
 * unexpected type. Both directions wrap their work in the protocol's recursion-depth counter.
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
  public class PortData : TBase
  {
    /// <summary>
    /// Backing fields for the properties below; each is sent on the wire only when its Isset flag
    /// is also set.
    /// </summary>
    private BuildingData _baseData;
    private HarborShipData _harborData;
    private HarborShipData _coopShipData;
    private List<PortLineData> _lines;
    /// <summary>
    /// As a value type this reads as 0 until set; Write checks only its isset flag, not the value,
    /// when deciding whether to send it.
    /// </summary>
    private int _nextHarborEnrollAt;

    public BuildingData BaseData
    {
      get
      {
        return _baseData;
      }
      set
      {
        __isset.baseData = true;
        this._baseData = value;
      }
    }

    public HarborShipData HarborData
    {
      get
      {
        return _harborData;
      }
      set
      {
        __isset.harborData = true;
        this._harborData = value;
      }
    }

    public HarborShipData CoopShipData
    {
      get
      {
        return _coopShipData;
      }
      set
      {
        __isset.coopShipData = true;
        this._coopShipData = value;
      }
    }

    public List<PortLineData> Lines
    {
      get
      {
        return _lines;
      }
      set
      {
        __isset.lines = true;
        this._lines = value;
      }
    }

    public int NextHarborEnrollAt
    {
      get
      {
        return _nextHarborEnrollAt;
      }
      set
      {
        __isset.nextHarborEnrollAt = true;
        this._nextHarborEnrollAt = value;
      }
    }


    /// <summary>
    /// One flag per field, set by the property setters; Read assigns through those setters, so each
    /// field taken from the stream is flagged too.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool baseData;
      public bool harborData;
      public bool coopShipData;
      public bool lines;
      public bool nextHarborEnrollAt;
    }

    public PortData() {
    }

    /// <summary>
    /// Nested reads share iprot, so each child struct consumes its own fields up to its Stop before
    /// this loop moves on to the next PortData field.
    /// </summary>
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
            case 600:
              if (field.Type == TType.Struct) {
                // A fresh instance is created before reading, so a repeated field 600 replaces the
                // earlier value instead of merging with it.
                BaseData = new BuildingData();
                BaseData.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 601:
              if (field.Type == TType.Struct) {
                // Fields 601 and 602 share the HarborShipData type; only the field ID decides
                // which property receives the struct.
                HarborData = new HarborShipData();
                HarborData.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 602:
              if (field.Type == TType.Struct) {
                CoopShipData = new HarborShipData();
                CoopShipData.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 603:
              if (field.Type == TType.List) {
                {
                  Lines = new List<PortLineData>();
                  // The declared count drives the loop. Each element is a PortLineData whose Read
                  // throws if any of its required fields is missing, and that exception ends this
                  // read as well.
                  TList _list0 = iprot.ReadListBegin();
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    PortLineData _elem2;
                    _elem2 = new PortLineData();
                    _elem2.Read(iprot);
                    Lines.Add(_elem2);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 604:
              if (field.Type == TType.I32) {
                // Assigned through the setter so the flag is set and a later Write sends the value
                // back out.
                NextHarborEnrollAt = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown IDs are skipped by type, so senders can include fields this class does not
            // handle.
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
        TStruct struc = new TStruct("PortData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Reference fields need both a non-null value and the flag; assigning BaseData = null
        // through the setter sets the flag, but the field is still omitted.
        if (BaseData != null && __isset.baseData) {
          field.Name = "baseData";
          field.Type = TType.Struct;
          field.ID = 600;
          oprot.WriteFieldBegin(field);
          BaseData.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (HarborData != null && __isset.harborData) {
          field.Name = "harborData";
          field.Type = TType.Struct;
          field.ID = 601;
          oprot.WriteFieldBegin(field);
          HarborData.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (CoopShipData != null && __isset.coopShipData) {
          field.Name = "coopShipData";
          field.Type = TType.Struct;
          field.ID = 602;
          oprot.WriteFieldBegin(field);
          CoopShipData.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (Lines != null && __isset.lines) {
          field.Name = "lines";
          field.Type = TType.List;
          field.ID = 603;
          oprot.WriteFieldBegin(field);
          {
            // The list header records Struct as the element type and the current count, which must
            // match the number of elements the foreach then writes.
            oprot.WriteListBegin(new TList(TType.Struct, Lines.Count));
            foreach (PortLineData _iter3 in Lines)
            {
              _iter3.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // Only the flag is checked: a default-constructed PortData omits field 604, while one that
        // was assigned NextHarborEnrollAt = 0 sends an explicit 0.
        if (__isset.nextHarborEnrollAt) {
          field.Name = "nextHarborEnrollAt";
          field.Type = TType.I32;
          field.ID = 604;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(NextHarborEnrollAt);
          oprot.WriteFieldEnd();
        }
        // Fields are written in ascending ID order, followed by the Stop marker that Read's loop
        // waits for.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Lists only the present fields, in ID order. Nested structs use their own ToString, while
    /// Lines shows the List's type name rather than its elements.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PortData(");
      if (BaseData != null && __isset.baseData) {
        __sb.Append(", BaseData: ");
        __sb.Append(BaseData== null ? "<null>" : BaseData.ToString());
      }
      if (HarborData != null && __isset.harborData) {
        __sb.Append(", HarborData: ");
        __sb.Append(HarborData== null ? "<null>" : HarborData.ToString());
      }
      if (CoopShipData != null && __isset.coopShipData) {
        __sb.Append(", CoopShipData: ");
        __sb.Append(CoopShipData== null ? "<null>" : CoopShipData.ToString());
      }
      if (Lines != null && __isset.lines) {
        __sb.Append(", Lines: ");
        __sb.Append(Lines);
      }
      if (__isset.nextHarborEnrollAt) {
        __sb.Append(", NextHarborEnrollAt: ");
        __sb.Append(NextHarborEnrollAt);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
