/*
 * Describes a factory as a base BuildingData record plus two lists of QueueData entries, read or
 * written as one Thrift struct with fields 200, 201 and 202. All three fields are required. Read
 * accepts them in any order, has each nested record read itself from the same protocol, skips
 * unknown or mistyped fields, and throws INVALID_DATA when one is missing. Write emits all three
 * in ID order and dereferences each without a null check.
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
  public class FactoryData : TBase
  {

    /// <summary>
    /// Required. Write calls BaseData.Write and reads ProductLine.Count and StorageLine.Count
    /// directly, so all three must be non-null before writing.
    /// </summary>
    public BuildingData BaseData { get; set; }

    public List<QueueData> ProductLine { get; set; }

    public List<QueueData> StorageLine { get; set; }

    public FactoryData() {
    }

    /// <summary>
    /// Stores the given references, so later changes to the caller's lists show up in this record
    /// too.
    /// </summary>
    public FactoryData(BuildingData baseData, List<QueueData> productLine, List<QueueData> storageLine) : this() {
      this.BaseData = baseData;
      this.ProductLine = productLine;
      this.StorageLine = storageLine;
    }

    public void Read (TProtocol iprot)
    {
      // Depth rises once here and again inside each nested BuildingData or QueueData read. The
      // finally block undoes this level on any exit.
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_baseData = false;
        bool isset_productLine = false;
        bool isset_storageLine = false;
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
            // A new BuildingData replaces any earlier one and consumes its whole nested struct, so
            // a repeated field 200 keeps the last.
            case 200:
              if (field.Type == TType.Struct) {
                BaseData = new BuildingData();
                BaseData.Read(iprot);
                isset_baseData = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 201:
              if (field.Type == TType.List) {
                {
                  // Product and storage lines are read the same way into separate new lists. Each
                  // QueueData reads its own struct in stream order.
                  ProductLine = new List<QueueData>();
                  TList _list92 = iprot.ReadListBegin();
                  for( int _i93 = 0; _i93 < _list92.Count; ++_i93)
                  {
                    QueueData _elem94;
                    _elem94 = new QueueData();
                    _elem94.Read(iprot);
                    ProductLine.Add(_elem94);
                  }
                  iprot.ReadListEnd();
                }
                // The flag is set even for an empty list; only a missing or mistyped field 201
                // triggers the error below.
                isset_productLine = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 202:
              if (field.Type == TType.List) {
                {
                  StorageLine = new List<QueueData>();
                  TList _list95 = iprot.ReadListBegin();
                  for( int _i96 = 0; _i96 < _list95.Count; ++_i96)
                  {
                    QueueData _elem97;
                    _elem97 = new QueueData();
                    _elem97.Read(iprot);
                    StorageLine.Add(_elem97);
                  }
                  iprot.ReadListEnd();
                }
                isset_storageLine = true;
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
        // Required checks run after the stop field, so a missing field is reported only once the
        // whole struct has been consumed.
        if (!isset_baseData)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_productLine)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_storageLine)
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
        TStruct struc = new TStruct("FactoryData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "baseData";
        field.Type = TType.Struct;
        field.ID = 200;
        oprot.WriteFieldBegin(field);
        BaseData.Write(oprot);
        oprot.WriteFieldEnd();
        field.Name = "productLine";
        field.Type = TType.List;
        field.ID = 201;
        oprot.WriteFieldBegin(field);
        {
          // The list header uses Struct as the element type and the current count. A reader loops
          // exactly that many times.
          oprot.WriteListBegin(new TList(TType.Struct, ProductLine.Count));
          foreach (QueueData _iter98 in ProductLine)
          {
            _iter98.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
        field.Name = "storageLine";
        field.Type = TType.List;
        field.ID = 202;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Struct, StorageLine.Count));
          foreach (QueueData _iter99 in StorageLine)
          {
            _iter99.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
        // The stop marker closes the struct so Read's field loop ends.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// BaseData prints through its own ToString, or as &lt;null&gt; when unset. The two lists are
    /// appended as objects, so their elements are not listed.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("FactoryData(");
      __sb.Append(", BaseData: ");
      __sb.Append(BaseData== null ? "<null>" : BaseData.ToString());
      __sb.Append(", ProductLine: ");
      __sb.Append(ProductLine);
      __sb.Append(", StorageLine: ");
      __sb.Append(StorageLine);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
