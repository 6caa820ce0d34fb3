/*
 * Wraps a list of NetworkEvent records as one Thrift struct with a single required list field, ID
 * 710. Read and Write handle the list header and count themselves and hand each element to
 * NetworkEvent's own Read or Write on the same protocol. Nesting depth therefore rises once for
 * the batch and once more for each element.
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
  public class NetworkEventBatch : TBase
  {

    /// <summary>
    /// Required: Write throws if this is null. An empty list is valid and is written with a count
    /// of 0.
    /// </summary>
    public List<NetworkEvent> Events { get; set; }

    public NetworkEventBatch() {
    }

    public NetworkEventBatch(List<NetworkEvent> events) : this() {
      this.Events = events;
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_events = false;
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
            case 710:
              if (field.Type == TType.List) {
                {
                  // A new list replaces any earlier one. The count in the list header drives the
                  // loop, so a header of 3 reads exactly three nested structs, and any one failing
                  // its required-field check aborts the whole batch.
                  Events = new List<NetworkEvent>();
                  TList _list0 = iprot.ReadListBegin();
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    NetworkEvent _elem2;
                    _elem2 = new NetworkEvent();
                    _elem2.Read(iprot);
                    Events.Add(_elem2);
                  }
                  iprot.ReadListEnd();
                }
                isset_events = true;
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
        // A batch with no field 710, or with one sent as a non-list type and skipped, fails here.
        if (!isset_events)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Events not set");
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
        TStruct struc = new TStruct("NetworkEventBatch");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Events == null) {
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Events not set");
        }
        field.Name = "events";
        field.Type = TType.List;
        field.ID = 710;
        oprot.WriteFieldBegin(field);
        {
          // The element type is declared as Struct with the current count, and Write is then
          // called on each entry in list order.
          oprot.WriteListBegin(new TList(TType.Struct, Events.Count));
          foreach (NetworkEvent _iter3 in Events)
          {
            _iter3.Write(oprot);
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
      StringBuilder __sb = new StringBuilder("NetworkEventBatch(");
      __sb.Append(", Events: ");
      __sb.Append(Events);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
