/*
 * Models a Thrift struct that declares no fields: reading consumes and discards whatever fields
 * arrive until the stop marker, and writing emits just the struct frame and a stop marker.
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
  public class GemPack : TBase
  {

    public GemPack() {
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
            // Every field ID reaches this branch, so any fields a sender includes are skipped
            // over, keeping the stream positioned at the next field header.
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
        TStruct struc = new TStruct("GemPack");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // With no fields to write, this stop marker follows the struct start directly and is all a
        // reader sees inside the frame.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("GemPack(");
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
