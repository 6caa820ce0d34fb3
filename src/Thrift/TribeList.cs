/*
 * Thrift wrapper around a required list of TribeData records stored under field ID 870. Read
 * rebuilds the list from the stream and throws INVALID_DATA if the field is missing. Write emits
 * the list and then Stop. Each element is read and written through TribeData, so TribeData's own
 * required-field checks also apply to every tribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Thrift;
using Thrift.Collections;
using St = System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift
{
  [Serializable]
  public class TribeList : TBase
  {

    public TribeList() {
    }

    public TribeList(List<TribeData> tribes) : this() {
      this.Tribes = tribes;
    }

    public List<TribeData> Tribes { get; set; }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        // This flag is the only required-field check, and an empty list still counts as present.
        bool isset_tribes = false;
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
            case 870:
              if (field.Type == TType.List) {
                {
                  // A new list is built on every read, so a repeated field 870 replaces the
                  // earlier contents.
                  Tribes = new List<TribeData>();
                  TList _list24 = iprot.ReadListBegin();
                  for( int _i25 = 0; _i25 < _list24.Count; ++_i25)
                  {
                    TribeData _elem26;
                    _elem26 = new TribeData();
                    // If any tribe is missing a required field, this throws and ends the whole
                    // read.
                    _elem26.Read(iprot);
                    Tribes.Add(_elem26);
                  }
                  iprot.ReadListEnd();
                }
                isset_tribes = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown field IDs are skipped, so the stream stays aligned.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        if (!isset_tribes)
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
        TStruct struc = new TStruct("TribeList");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "tribes";
        field.Type = TType.List;
        field.ID = 870;
        oprot.WriteFieldBegin(field);
        {
          // Tribes must be non-null before Write, because Tribes.Count is read here.
          oprot.WriteListBegin(new TList(TType.Struct, Tribes.Count));
          foreach (TribeData _iter27 in Tribes)
          {
            _iter27.Write(oprot);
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
      StringBuilder __sb = new StringBuilder("TribeList(");
      __sb.Append(", Tribes: ");
      // Appends the list's own ToString, which gives the type name rather than each tribe.
      __sb.Append(this.Tribes);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
