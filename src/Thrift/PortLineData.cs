/*
 * Represents one line entry with four required fields (Id, Position, a list of OrderData and
 * ArrivalTime) and serialises it over a Thrift protocol under IDs 610 to 613. It uses plain
 * auto-properties with no Isset tracking. Write always emits every field, and Read refuses to
 * finish unless all four were seen. Local flags in Read record which IDs arrived with the right
 * type. The checks after ReadStructEnd then throw TProtocolException naming the first missing
 * field.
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
  public class PortLineData : TBase
  {

    /// <summary>
    /// The int properties default to 0 and Write sends them as they are, so an unset value cannot
    /// be told apart from a real 0.
    /// </summary>
    public int Id { get; set; }

    public int Position { get; set; }

    /// <summary>
    /// Must be non-null before Write, which throws otherwise; a Read that completes always leaves
    /// it non-null.
    /// </summary>
    public List<OrderData> Orders { get; set; }

    public int ArrivalTime { get; set; }

    public PortLineData() {
    }

    /// <summary>
    /// Fills all four required fields at once; orders is not checked for null here, so a null list
    /// is caught only when Write runs.
    /// </summary>
    public PortLineData(int id, int position, List<OrderData> orders, int arrivalTime) : this() {
      this.Id = id;
      this.Position = position;
      this.Orders = orders;
      this.ArrivalTime = arrivalTime;
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        // Track which required IDs arrived with the expected type; a field sent with the wrong
        // type is skipped and so still counts as missing.
        bool isset_id = false;
        bool isset_position = false;
        bool isset_orders = false;
        bool isset_arrivalTime = false;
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
            case 610:
              if (field.Type == TType.I32) {
                Id = iprot.ReadI32();
                isset_id = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 611:
              if (field.Type == TType.I32) {
                Position = iprot.ReadI32();
                isset_position = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 612:
              if (field.Type == TType.List) {
                {
                  Orders = new List<OrderData>();
                  // An empty list on the wire (count 0) still marks Orders as present, so it
                  // passes the required check.
                  TList _list0 = iprot.ReadListBegin();
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    OrderData _elem2;
                    _elem2 = new OrderData();
                    _elem2.Read(iprot);
                    Orders.Add(_elem2);
                  }
                  iprot.ReadListEnd();
                }
                isset_orders = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 613:
              if (field.Type == TType.I32) {
                ArrivalTime = iprot.ReadI32();
                isset_arrivalTime = true;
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
        // Checks run after ReadStructEnd in field order, so the lowest missing ID is reported.
        // Properties already read keep their new values even when this throws.
        if (!isset_id)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Id not set");
        if (!isset_position)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Position not set");
        if (!isset_orders)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Orders not set");
        if (!isset_arrivalTime)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field ArrivalTime not set");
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
        TStruct struc = new TStruct("PortLineData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Id and Position are written unconditionally because value-type properties always hold a
        // value.
        field.Name = "id";
        field.Type = TType.I32;
        field.ID = 610;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Id);
        oprot.WriteFieldEnd();
        field.Name = "position";
        field.Type = TType.I32;
        field.ID = 611;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Position);
        oprot.WriteFieldEnd();
        // This check comes before field 612's header, but fields 610 and 611 are already on the
        // stream if it throws.
        if (Orders == null) {
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Orders not set");
        }
        field.Name = "orders";
        field.Type = TType.List;
        field.ID = 612;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Struct, Orders.Count));
          foreach (OrderData _iter3 in Orders)
          {
            _iter3.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
        field.Name = "arrivalTime";
        field.Type = TType.I32;
        field.ID = 613;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(ArrivalTime);
        oprot.WriteFieldEnd();
        // ArrivalTime ends the field sequence, and then Stop closes the struct.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Every field is printed whatever its value; Orders prints as the List's type name, or as
    /// nothing if it is null.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PortLineData(");
      __sb.Append(", Id: ");
      __sb.Append(Id);
      __sb.Append(", Position: ");
      __sb.Append(Position);
      __sb.Append(", Orders: ");
      __sb.Append(Orders);
      __sb.Append(", ArrivalTime: ");
      __sb.Append(ArrivalTime);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
