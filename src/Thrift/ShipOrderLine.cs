/*
 * Holds one ship order line as a Thrift struct of six optional fields with IDs 620 to 625. Each
 * property setter raises the matching flag in __isset, and Write and ToString emit only flagged
 * fields, so a value counts as present only once it is set through its property or read. Read
 * walks the incoming fields in any order until the stop marker and fills properties by ID and
 * type; Write ends with that marker. Both raise the protocol's recursion depth before their work
 * and lower it afterwards.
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
  public class ShipOrderLine : TBase
  {
    private long _id;
    private string _productType;
    private int _productCount;
    private int _availableSlots;
    private int _totalSlots;
    private int _shipType;

    /// <summary>
    /// This setter and the ones below raise the field's __isset flag; writing the private field
    /// directly leaves the flag false, so Write and ToString would leave the value out.
    /// </summary>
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

    public string ProductType
    {
      get
      {
        return _productType;
      }
      set
      {
        __isset.productType = true;
        this._productType = value;
      }
    }

    public int ProductCount
    {
      get
      {
        return _productCount;
      }
      set
      {
        __isset.productCount = true;
        this._productCount = value;
      }
    }

    public int AvailableSlots
    {
      get
      {
        return _availableSlots;
      }
      set
      {
        __isset.availableSlots = true;
        this._availableSlots = value;
      }
    }

    public int TotalSlots
    {
      get
      {
        return _totalSlots;
      }
      set
      {
        __isset.totalSlots = true;
        this._totalSlots = value;
      }
    }

    public int ShipType
    {
      get
      {
        return _shipType;
      }
      set
      {
        __isset.shipType = true;
        this._shipType = value;
      }
    }


    /// <summary>
    /// This is a public field, so a caller can clear a flag to drop a value from Write and ToString
    /// while the stored value stays.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool id;
      public bool productType;
      public bool productCount;
      public bool availableSlots;
      public bool totalSlots;
      public bool shipType;
    }

    /// <summary>
    /// All flags start false, so a new instance writes only the stop marker.
    /// </summary>
    public ShipOrderLine() {
    }

    public void Read (TProtocol iprot)
    {
      // The depth is lowered in the finally block, so it is restored even when reading throws.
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
            // A known ID is taken only with its expected type; otherwise the value is skipped and
            // the property and flag keep their state, so ID 620 arriving as I32 leaves __isset.id
            // false.
            case 620:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 621:
              if (field.Type == TType.String) {
                ProductType = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 622:
              if (field.Type == TType.I32) {
                ProductCount = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 623:
              if (field.Type == TType.I32) {
                AvailableSlots = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 624:
              if (field.Type == TType.I32) {
                TotalSlots = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 625:
              if (field.Type == TType.I32) {
                ShipType = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Any other ID is skipped whole, whatever its type, so the fields after it still read.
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
        TStruct struc = new TStruct("ShipOrderLine");
        oprot.WriteStructBegin(struc);
        // One TField is reused; each block overwrites its name, type and ID before
        // WriteFieldBegin.
        TField field = new TField();
        if (__isset.id) {
          field.Name = "id";
          field.Type = TType.I64;
          field.ID = 620;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(Id);
          oprot.WriteFieldEnd();
        }
        // ProductType also needs a non-null value: set to null, it is flagged but not written.
        if (ProductType != null && __isset.productType) {
          field.Name = "productType";
          field.Type = TType.String;
          field.ID = 621;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(ProductType);
          oprot.WriteFieldEnd();
        }
        if (__isset.productCount) {
          field.Name = "productCount";
          field.Type = TType.I32;
          field.ID = 622;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ProductCount);
          oprot.WriteFieldEnd();
        }
        if (__isset.availableSlots) {
          field.Name = "availableSlots";
          field.Type = TType.I32;
          field.ID = 623;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(AvailableSlots);
          oprot.WriteFieldEnd();
        }
        if (__isset.totalSlots) {
          field.Name = "totalSlots";
          field.Type = TType.I32;
          field.ID = 624;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(TotalSlots);
          oprot.WriteFieldEnd();
        }
        if (__isset.shipType) {
          field.Name = "shipType";
          field.Type = TType.I32;
          field.ID = 625;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ShipType);
          oprot.WriteFieldEnd();
        }
        // The stop marker is what ends Read's loop on the other side.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        // The depth is lowered in finally, as in Read, so a failed write leaves the depth as it
        // was.
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ShipOrderLine(");
      // With no flag set, the text is just "ShipOrderLine()".
      if (__isset.id) {
        __sb.Append(", Id: ");
        __sb.Append(Id);
      }
      // This uses the same null rule as Write, so the text matches what is sent.
      if (ProductType != null && __isset.productType) {
        __sb.Append(", ProductType: ");
        __sb.Append(ProductType);
      }
      if (__isset.productCount) {
        __sb.Append(", ProductCount: ");
        __sb.Append(ProductCount);
      }
      if (__isset.availableSlots) {
        __sb.Append(", AvailableSlots: ");
        __sb.Append(AvailableSlots);
      }
      if (__isset.totalSlots) {
        __sb.Append(", TotalSlots: ");
        __sb.Append(TotalSlots);
      }
      if (__isset.shipType) {
        __sb.Append(", ShipType: ");
        __sb.Append(ShipType);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
