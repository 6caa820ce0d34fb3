/*
 * Holds one event record with a type string, a 64-bit sequence number, a 32-bit timestamp and a
 * string-to-string parameter map, and converts it to and from Thrift's field-tagged struct
 * encoding through a TProtocol. Read walks the incoming fields until a Stop marker, keeps those
 * whose ID and wire type match, and then requires that all four were seen. Write rejects null
 * reference members and emits all four fields in ID order. ToString builds a text form for
 * debugging.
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
  public class NetworkEvent : TBase
  {

    public string Type { get; set; }

    public long SequenceNumber { get; set; }

    public int Timestamp { get; set; }

    /// <summary>
    /// Null is allowed in memory, but Write throws on it; Read replaces the whole dictionary rather
    /// than merging into an existing one.
    /// </summary>
    public Dictionary<string, string> Parameters { get; set; }

    public NetworkEvent() {
    }

    /// <summary>
    /// Sets all four required members at once; the dictionary reference is stored as given, so
    /// later changes the caller makes to it show up in what Write emits.
    /// </summary>
    public NetworkEvent(string type, long sequenceNumber, int timestamp, Dictionary<string, string> parameters) : this() {
      this.Type = type;
      this.SequenceNumber = sequenceNumber;
      this.Timestamp = timestamp;
      this.Parameters = parameters;
    }

    public void Read (TProtocol iprot)
    {
      // Depth is raised before any reading and lowered in the finally block, so nested reads stay
      // balanced even when a required-field check below throws.
      iprot.IncrementRecursionDepth();
      try
      {
        // A flag turns true only when its field arrives with the expected wire type; a field sent
        // with the wrong type is skipped, leaves its flag false and ends in an exception after the
        // loop.
        bool isset_type = false;
        bool isset_sequenceNumber = false;
        bool isset_timestamp = false;
        bool isset_parameters = false;
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          // IDs 700 to 703 identify the members on the wire; any other ID falls to default and is
          // skipped, so data carrying extra fields still reads.
          switch (field.ID)
          {
            case 700:
              if (field.Type == TType.String) {
                Type = iprot.ReadString();
                isset_type = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 701:
              if (field.Type == TType.I64) {
                SequenceNumber = iprot.ReadI64();
                isset_sequenceNumber = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 702:
              if (field.Type == TType.I32) {
                Timestamp = iprot.ReadI32();
                isset_timestamp = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 703:
              if (field.Type == TType.Map) {
                {
                  // A fresh dictionary is made for each map field, so if field 703 appears twice
                  // the later map wins whole; within one map a repeated key overwrites, e.g.
                  // entries a=1 then a=2 leave a=2.
                  Parameters = new Dictionary<string, string>();
                  TMap _map0 = iprot.ReadMapBegin();
                  for( int _i1 = 0; _i1 < _map0.Count; ++_i1)
                  {
                    string _key2;
                    string _val3;
                    _key2 = iprot.ReadString();
                    _val3 = iprot.ReadString();
                    Parameters[_key2] = _val3;
                  }
                  iprot.ReadMapEnd();
                }
                isset_parameters = true;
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
        // The checks run only after the Stop marker, so field order on the wire does not matter; a
        // missing field fails the read after the other members have already been assigned.
        if (!isset_type)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Type not set");
        if (!isset_sequenceNumber)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field SequenceNumber not set");
        if (!isset_timestamp)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Timestamp not set");
        if (!isset_parameters)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Parameters not set");
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Fields go out in ID order 700 to 703, then a Stop marker; one TField object is reused and
    /// overwritten for each field.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("NetworkEvent");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Only the reference members are null-checked; SequenceNumber and Timestamp are value
        // types and are always written, 0 included.
        if (Type == null) {
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Type not set");
        }
        field.Name = "type";
        field.Type = TType.String;
        field.ID = 700;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Type);
        oprot.WriteFieldEnd();
        field.Name = "sequenceNumber";
        field.Type = TType.I64;
        field.ID = 701;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(SequenceNumber);
        oprot.WriteFieldEnd();
        field.Name = "timestamp";
        field.Type = TType.I32;
        field.ID = 702;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Timestamp);
        oprot.WriteFieldEnd();
        if (Parameters == null) {
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Parameters not set");
        }
        field.Name = "parameters";
        field.Type = TType.Map;
        field.ID = 703;
        oprot.WriteFieldBegin(field);
        {
          // The declared count comes from Parameters.Count before the loop; each key is written
          // and then its value, in the dictionary's enumeration order.
          oprot.WriteMapBegin(new TMap(TType.String, TType.String, Parameters.Count));
          foreach (string _iter4 in Parameters.Keys)
          {
            oprot.WriteString(_iter4);
            oprot.WriteString(Parameters[_iter4]);
          }
          oprot.WriteMapEnd();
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
    /// Parameters goes through StringBuilder.Append(object), so the text shows the dictionary's own
    /// ToString result rather than its entries.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("NetworkEvent(");
      __sb.Append(", Type: ");
      __sb.Append(Type);
      __sb.Append(", SequenceNumber: ");
      __sb.Append(SequenceNumber);
      __sb.Append(", Timestamp: ");
      __sb.Append(Timestamp);
      __sb.Append(", Parameters: ");
      __sb.Append(Parameters);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
