/*
 * Holds a purchase-token reply and converts it to and from the Thrift wire format through any
 * TProtocol. Status (field 10) is the only required field. Token, ExpiresAt, Error and OrderId
 * (fields 11 to 14) are optional, and each of their setters raises a matching flag in __isset.
 * Read fills the object through those same setters, so every optional field that arrives is
 * flagged. Write emits Status and then only the flagged optional fields, and strings must also be
 * non-null.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift
{
  /// <summary>
  /// / 获取购买2k币token.
  /// 
  /// </summary>
  [Serializable]
  public class GetPurchaseTokenResult : TBase
  {
    private string _token;
    private string _expiresAt;
    private string _error;
    private int _orderId;

    /// <summary>
    /// Status has no __isset flag, so Write always emits it, as 0 when it was never assigned, and
    /// Read fails unless it arrives.
    /// </summary>
    public int Status
    {
      get;
      set;
    }

    public string Token
    {
      get
      {
        return _token;
      }
      set
      {
        // The flag is raised for any assignment, including null; Write still skips a null Token
        // because it tests both conditions.
        __isset.token = true;
        this._token = value;
      }
    }

    public string ExpiresAt
    {
      get
      {
        return _expiresAt;
      }
      set
      {
        __isset.expiresAt = true;
        this._expiresAt = value;
      }
    }

    public string Error
    {
      get
      {
        return _error;
      }
      set
      {
        __isset.error = true;
        this._error = value;
      }
    }

    public int OrderId
    {
      get
      {
        return _orderId;
      }
      set
      {
        __isset.orderId = true;
        this._orderId = value;
      }
    }


    /// <summary>
    /// Per-field presence flags; they all start false on a new instance, only the property setters
    /// raise them, and no member of this class lowers them.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool token;
      public bool expiresAt;
      public bool error;
      public bool orderId;
    }

    public GetPurchaseTokenResult() {
    }

    /// <summary>
    /// Sets only the required Status; the optional fields stay unflagged and Write leaves them out.
    /// </summary>
    public GetPurchaseTokenResult(int status) : this() {
      this.Status = status;
    }

    public void Read (TProtocol iprot)
    {
      // Paired with the decrement in finally, so the protocol's nesting counter returns to its
      // prior value even when reading throws.
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_status = false;
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          // Fields are matched by numeric ID, not by name, and a known ID with the wrong wire type
          // is skipped like an unknown one. If an ID repeats, the later value overwrites the
          // earlier.
          switch (field.ID)
          {
            case 10:
              if (field.Type == TType.I32) {
                Status = iprot.ReadI32();
                isset_status = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 11:
              if (field.Type == TType.String) {
                Token = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 12:
              if (field.Type == TType.String) {
                ExpiresAt = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 13:
              if (field.Type == TType.String) {
                Error = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 14:
              if (field.Type == TType.I32) {
                OrderId = iprot.ReadI32();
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
        // Checked only after the stop marker, so Status may appear anywhere in the struct.
        // Example: if field 10 arrives as a String it is skipped, isset_status stays false, and
        // INVALID_DATA is thrown.
        if (!isset_status)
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
        TStruct struc = new TStruct("GetPurchaseTokenResult");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "status";
        field.Type = TType.I32;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Status);
        oprot.WriteFieldEnd();
        if (Token != null && __isset.token) {
          field.Name = "token";
          field.Type = TType.String;
          field.ID = 11;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Token);
          oprot.WriteFieldEnd();
        }
        if (ExpiresAt != null && __isset.expiresAt) {
          field.Name = "expiresAt";
          field.Type = TType.String;
          field.ID = 12;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(ExpiresAt);
          oprot.WriteFieldEnd();
        }
        if (Error != null && __isset.error) {
          field.Name = "error";
          field.Type = TType.String;
          field.ID = 13;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Error);
          oprot.WriteFieldEnd();
        }
        // OrderId is a value type and needs only its flag: after OrderId = 0 the field is written
        // as 0, but on a fresh instance it is omitted.
        if (__isset.orderId) {
          field.Name = "orderId";
          field.Type = TType.I32;
          field.ID = 14;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(OrderId);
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

    /// <summary>
    /// Example: Status 1 with only OrderId 7 set yields GetPurchaseTokenResult(, Status: 1,
    /// OrderId: 7).
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("GetPurchaseTokenResult(");
      __sb.Append(", Status: ");
      __sb.Append(Status);
      if (Token != null && __isset.token) {
        __sb.Append(", Token: ");
        __sb.Append(Token);
      }
      if (ExpiresAt != null && __isset.expiresAt) {
        __sb.Append(", ExpiresAt: ");
        __sb.Append(ExpiresAt);
      }
      if (Error != null && __isset.error) {
        __sb.Append(", Error: ");
        __sb.Append(Error);
      }
      if (__isset.orderId) {
        __sb.Append(", OrderId: ");
        __sb.Append(OrderId);
      }
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
