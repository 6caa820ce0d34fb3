using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift{
  #if !SILVERLIGHT
  [Serializable]
  #endif
  public class CoopList : TBase
  {

    public List<CoopData> Coops { get; set; }

    public CoopList() {
    }

    public CoopList(List<CoopData> coops) : this() {
      this.Coops = coops;
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_coops = false;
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
            case 880:
              if (field.Type == TType.List) {
                {
                  Coops = new List<CoopData>();
                  TList _list92 = iprot.ReadListBegin();
                  for( int _i93 = 0; _i93 < _list92.Count; ++_i93)
                  {
                    CoopData _elem94;
                    _elem94 = new CoopData();
                    _elem94.Read(iprot);
                    Coops.Add(_elem94);
                  }
                  iprot.ReadListEnd();
                }
                isset_coops = true;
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
        if (!isset_coops)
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
        TStruct struc = new TStruct("CoopList");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "coops";
        field.Type = TType.List;
        field.ID = 880;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Struct, Coops.Count));
          foreach (CoopData _iter95 in Coops)
          {
            _iter95.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("CoopList(");
      __sb.Append(", Coops: ");
      __sb.Append(Coops);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
