/*
 * Wraps a required list of DonationRequest records so the whole list travels as one Thrift struct
 * with a single field, 870. Read builds the list by letting each element read its own struct from
 * the same protocol, and throws INVALID_DATA if the field never arrives. Write rejects a null list
 * with the same exception and otherwise writes each element in list order.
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
  public class DonationRequestList : TBase
  {

    public List<DonationRequest> DonationRequests { get; set; }

    public DonationRequestList() {
    }

    public DonationRequestList(List<DonationRequest> donationRequests) : this() {
      this.DonationRequests = donationRequests;
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_donationRequests = false;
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
                  // The list is recreated whenever field 870 is read, so a repeated field keeps
                  // only the last list.
                  DonationRequests = new List<DonationRequest>();
                  TList _list46 = iprot.ReadListBegin();
                  // The element count comes from the list header. Each element consumes its own
                  // nested struct, so elements are read strictly one after another.
                  for( int _i47 = 0; _i47 < _list46.Count; ++_i47)
                  {
                    DonationRequest _elem48;
                    _elem48 = new DonationRequest();
                    _elem48.Read(iprot);
                    DonationRequests.Add(_elem48);
                  }
                  iprot.ReadListEnd();
                }
                // An empty list still sets the flag; only an absent or mistyped field fails the
                // check below.
                isset_donationRequests = true;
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
        if (!isset_donationRequests)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field DonationRequests not set");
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
        TStruct struc = new TStruct("DonationRequestList");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Null is rejected before the field header is written, with the same message Read uses for
        // a missing field.
        if (DonationRequests == null) {
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field DonationRequests not set");
        }
        field.Name = "donationRequests";
        field.Type = TType.List;
        field.ID = 870;
        oprot.WriteFieldBegin(field);
        {
          // The header declares Struct elements and the current count. Elements are written in
          // list order, so Read rebuilds them in that same order.
          oprot.WriteListBegin(new TList(TType.Struct, DonationRequests.Count));
          foreach (DonationRequest _iter49 in DonationRequests)
          {
            _iter49.Write(oprot);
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

    /// <summary>
    /// The list is appended as an object, which yields its type name rather than the elements'
    /// contents.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("DonationRequestList(");
      __sb.Append(", DonationRequests: ");
      __sb.Append(DonationRequests);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
