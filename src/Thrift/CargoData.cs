/*
 * Holds a success flag and a list of PortData records, and reads and writes them through a Thrift
 * protocol with each port encoded as a nested struct. Setters mark __isset, and Write and ToString
 * include only flagged fields. The list is also left out when it is null.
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
  public class CargoData : TBase
  {
    private bool _success;
    private List<PortData> _ports;

    public bool Success
    {
      get
      {
        return _success;
      }
      set
      {
        __isset.success = true;
        this._success = value;
      }
    }

    public List<PortData> Ports
    {
      get
      {
        return _ports;
      }
      set
      {
        __isset.ports = true;
        this._ports = value;
      }
    }


    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool success;
      public bool ports;
    }

    public CargoData() {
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
            case 630:
              if (field.Type == TType.Bool) {
                Success = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 631:
              if (field.Type == TType.List) {
                {
                  // Read replaces any existing list with a new one rather than appending to it, so
                  // reading twice keeps only the second stream's ports.
                  Ports = new List<PortData>();
                  // The element count comes from the list header. A header with count 0 yields an
                  // empty, non-null Ports with its flag set.
                  TList _list0 = iprot.ReadListBegin();
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    PortData _elem2;
                    _elem2 = new PortData();
                    // Each element reads itself up to its own stop marker, raising the protocol's
                    // recursion depth again while nested inside this struct.
                    _elem2.Read(iprot);
                    Ports.Add(_elem2);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("CargoData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (__isset.success) {
          field.Name = "success";
          field.Type = TType.Bool;
          field.ID = 630;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Success);
          oprot.WriteFieldEnd();
        }
        // Both tests matter, because assigning null through the setter still sets the flag, and
        // the null check keeps Write from dereferencing it.
        if (Ports != null && __isset.ports) {
          field.Name = "ports";
          field.Type = TType.List;
          field.ID = 631;
          oprot.WriteFieldBegin(field);
          {
            // The header declares Struct elements and the current count. The list must not change
            // between this line and the loop, or the header would disagree with the elements
            // written.
            oprot.WriteListBegin(new TList(TType.Struct, Ports.Count));
            foreach (PortData _iter3 in Ports)
            {
              _iter3.Write(oprot);
            }
            oprot.WriteListEnd();
          }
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
      StringBuilder __sb = new StringBuilder("CargoData(");
      if (__isset.success) {
        __sb.Append(", Success: ");
        __sb.Append(Success);
      }
      if (Ports != null && __isset.ports) {
        __sb.Append(", Ports: ");
        // Appends the list object's own ToString, which for List<T> gives its type name rather
        // than the ports.
        __sb.Append(Ports);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
