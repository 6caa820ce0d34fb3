/*
 * Thrift notification with one required int Type under field 900 and five optional fields under
 * IDs 901 to 905: SubType, two strings and two ints. Optional values go through setters that turn
 * on flags in __isset. Write and ToString include an optional field only when its flag is on, and
 * the string fields must also be non-null. Read throws INVALID_DATA only when Type is missing, and
 * skips unknown IDs or mismatched wire types.
 */
using System;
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
  public class UserMQTTNotification : TBase
  {
    [Serializable]
    public struct Isset {
      public bool subType;
      public bool str1;
      public bool str2;
      public bool int1;
      public bool int2;
    }

    private int _subType;
    private string _str1;
    private string _str2;
    private int _int1;
    private int _int2;

    public UserMQTTNotification() {
    }

    /// <summary>
    /// Sets only Type. Every optional field stays unflagged, so Write sends just field 900.
    /// </summary>
    public UserMQTTNotification(int type) : this() {
      this.Type = type;
    }

    public int Type { get; set; }

    public int SubType
    {
      get
      {
        return _subType;
      }
      set
      {
        // Any assignment turns the flag on, including 0.
        __isset.subType = true;
        this._subType = value;
      }
    }

    // for generic strings
    public string Str1
    {
      get
      {
        return _str1;
      }
      set
      {
        // Assigning null still turns the flag on, but Write checks for null and leaves field 902
        // out.
        __isset.str1 = true;
        this._str1 = value;
      }
    }

    public string Str2
    {
      get
      {
        return _str2;
      }
      set
      {
        __isset.str2 = true;
        this._str2 = value;
      }
    }

    // for generic ints
    public int Int1
    {
      get
      {
        return _int1;
      }
      set
      {
        __isset.int1 = true;
        this._int1 = value;
      }
    }

    public int Int2
    {
      get
      {
        return _int2;
      }
      set
      {
        __isset.int2 = true;
        this._int2 = value;
      }
    }


    public Isset __isset;

    /// <summary>
    /// Reads headers until Stop. Each optional case assigns through its property, so __isset
    /// records exactly the optional fields that arrived with the expected type.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        // Type is the only field whose absence makes Read throw.
        bool isset_type = false;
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
            case 900:
              if (field.Type == TType.I32) {
                // A Type sent with any wire type other than I32 is skipped, leaving isset_type
                // false, and Read throws.
                Type = iprot.ReadI32();
                isset_type = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 901:
              if (field.Type == TType.I32) {
                SubType = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 902:
              if (field.Type == TType.String) {
                Str1 = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 903:
              if (field.Type == TType.String) {
                // A string received here turns on __isset.str2, so a round trip through Write
                // sends it back.
                Str2 = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 904:
              if (field.Type == TType.I32) {
                Int1 = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 905:
              if (field.Type == TType.I32) {
                Int2 = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown IDs are skipped so the stream stays aligned.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // When it throws, any optional fields already read stay assigned and flagged.
        if (!isset_type)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Writes Type first and then each flagged optional field in ID order, reusing one TField and
    /// changing it for each field.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("UserMQTTNotification");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "type";
        field.Type = TType.I32;
        field.ID = 900;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Type);
        oprot.WriteFieldEnd();
        if (__isset.subType) {
          field.Name = "subType";
          field.Type = TType.I32;
          field.ID = 901;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(SubType);
          oprot.WriteFieldEnd();
        }
        // Both conditions are needed. If Str1 was set to null, the flag is on but nothing is
        // written, and the reader sees Str1 as absent.
        if (Str1 != null && __isset.str1) {
          field.Name = "str1";
          field.Type = TType.String;
          field.ID = 902;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Str1);
          oprot.WriteFieldEnd();
        }
        if (Str2 != null && __isset.str2) {
          field.Name = "str2";
          field.Type = TType.String;
          field.ID = 903;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Str2);
          oprot.WriteFieldEnd();
        }
        // Int1 is written even when it is 0, as long as the setter has been called.
        if (__isset.int1) {
          field.Name = "int1";
          field.Type = TType.I32;
          field.ID = 904;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Int1);
          oprot.WriteFieldEnd();
        }
        if (__isset.int2) {
          field.Name = "int2";
          field.Type = TType.I32;
          field.ID = 905;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Int2);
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
      StringBuilder __sb = new StringBuilder("UserMQTTNotification(");
      __sb.Append(", Type: ");
      __sb.Append(this.Type);
      if (__isset.subType) {
        __sb.Append(", SubType: ");
        __sb.Append(this.SubType);
      }
      // Uses the same conditions as Write, so the text shows what would be sent.
      if (Str1 != null && __isset.str1) {
        __sb.Append(", Str1: ");
        __sb.Append(this.Str1);
      }
      if (Str2 != null && __isset.str2) {
        __sb.Append(", Str2: ");
        __sb.Append(this.Str2);
      }
      if (__isset.int1) {
        __sb.Append(", Int1: ");
        __sb.Append(this.Int1);
      }
      if (__isset.int2) {
        __sb.Append(", Int2: ");
        __sb.Append(this.Int2);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
