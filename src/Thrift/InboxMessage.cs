/*
 * Describes one inbox message and reads and writes it in Thrift form. All nine fields, IDs 830 to
 * 838, are required. Read records which ones arrived in local flags and, after the struct ends,
 * throws with a message naming the first one missing. Write sends every field in ID order and
 * refuses null strings. There is no __isset structure, so nothing distinguishes an unassigned
 * number from 0. InboxData uses this type as its list element.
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
  /// / Message in the inbox.
  /// 
  /// </summary>
  [Serializable]
  public class InboxMessage : TBase
  {

    /// <summary>
    /// 消息ID
    /// </summary>
    public long Id
    {
      // Id and SenderId are 64-bit and travel as I64; the remaining numbers use I32 or I16.
      get;
      set;
    }

    /// <summary>
    /// 发送者ID
    /// </summary>
    public long SenderId
    {
      get;
      set;
    }

    /// <summary>
    /// 发送者名称
    /// </summary>
    public string SenderName
    {
      get;
      set;
    }

    /// <summary>
    /// 消息类型
    /// </summary>
    public short Type
    {
      // Declared short to match the I16 wire type of field 833, so values outside -32768 to 32767
      // can't be held.
      get;
      set;
    }

    /// <summary>
    /// URL
    /// </summary>
    public string Url
    {
      get;
      set;
    }

    /// <summary>
    /// 图标
    /// </summary>
    public string Icon
    {
      get;
      set;
    }

    /// <summary>
    /// 消息内容
    /// </summary>
    public string Body
    {
      get;
      set;
    }

    /// <summary>
    /// 创建时间
    /// </summary>
    public int CreatedAt
    {
      // CreatedAt and ExpiresAt are 32-bit ints written with WriteI32; the code attaches no unit
      // or range to them.
      get;
      set;
    }

    /// <summary>
    /// 过期时间
    /// </summary>
    public int ExpiresAt
    {
      get;
      set;
    }

    /// <summary>
    /// Leaves every string null and every number 0; such an instance can't be written until the
    /// four string fields are assigned.
    /// </summary>
    public InboxMessage() {
    }

    /// <summary>
    /// Fills all nine required fields at once; null strings are accepted here and rejected only
    /// later by Write.
    /// </summary>
    public InboxMessage(long id, long senderId, string senderName, short type, string url, string icon, string body, int createdAt, int expiresAt) : this() {
      this.Id = id;
      this.SenderId = senderId;
      this.SenderName = senderName;
      this.Type = type;
      this.Url = url;
      this.Icon = icon;
      this.Body = body;
      this.CreatedAt = createdAt;
      this.ExpiresAt = expiresAt;
    }

    /// <summary>
    /// Fields may come in any order. A field whose wire type doesn't match, such as Type sent as
    /// I32, is skipped and so later reported as missing.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      // Balanced by the decrement in finally, so the depth counter is restored whether Read
      // returns or throws.
      iprot.IncrementRecursionDepth();
      try
      {
        // One marker per field. They live only for this call, so a failed Read leaves in place the
        // properties it already set.
        bool isset_id = false;
        bool isset_senderId = false;
        bool isset_senderName = false;
        bool isset_type = false;
        bool isset_url = false;
        bool isset_icon = false;
        bool isset_body = false;
        bool isset_createdAt = false;
        bool isset_expiresAt = false;
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            // The Stop type marks the end of the struct's fields and carries no ID, so the loop
            // exits before the switch.
            break;
          }
          switch (field.ID)
          {
            case 830:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
                isset_id = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 831:
              if (field.Type == TType.I64) {
                SenderId = iprot.ReadI64();
                isset_senderId = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 832:
              if (field.Type == TType.String) {
                SenderName = iprot.ReadString();
                isset_senderName = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Type is a 16-bit field, so only an I16 on the wire is accepted.
            case 833:
              if (field.Type == TType.I16) {
                Type = iprot.ReadI16();
                isset_type = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 834:
              if (field.Type == TType.String) {
                Url = iprot.ReadString();
                isset_url = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 835:
              if (field.Type == TType.String) {
                Icon = iprot.ReadString();
                isset_icon = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 836:
              if (field.Type == TType.String) {
                Body = iprot.ReadString();
                isset_body = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 837:
              if (field.Type == TType.I32) {
                CreatedAt = iprot.ReadI32();
                isset_createdAt = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 838:
              if (field.Type == TType.I32) {
                ExpiresAt = iprot.ReadI32();
                isset_expiresAt = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown field IDs are skipped along with any nested content.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // Checked in ID order, so with both SenderName and Body absent the message names
        // SenderName.
        if (!isset_id)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Id not set");
        if (!isset_senderId)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field SenderId not set");
        if (!isset_senderName)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field SenderName not set");
        if (!isset_type)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Type not set");
        if (!isset_url)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Url not set");
        if (!isset_icon)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Icon not set");
        if (!isset_body)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Body not set");
        if (!isset_createdAt)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field CreatedAt not set");
        if (!isset_expiresAt)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field ExpiresAt not set");
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Numbers are written without checks because value types can't be null; each string is checked
    /// just before its own field.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("InboxMessage");
        oprot.WriteStructBegin(struc);
        // One TField is reused, and every block sets Name, Type and ID before its header is
        // written.
        TField field = new TField();
        field.Name = "id";
        field.Type = TType.I64;
        field.ID = 830;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(Id);
        oprot.WriteFieldEnd();
        field.Name = "senderId";
        field.Type = TType.I64;
        field.ID = 831;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(SenderId);
        oprot.WriteFieldEnd();
        // The check sits between fields, so when SenderName is null the id and senderId fields
        // have already been written before the exception.
        if (SenderName == null)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field SenderName not set");
        field.Name = "senderName";
        field.Type = TType.String;
        field.ID = 832;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(SenderName);
        oprot.WriteFieldEnd();
        field.Name = "type";
        field.Type = TType.I16;
        field.ID = 833;
        oprot.WriteFieldBegin(field);
        // WriteI16 matches the I16 type that Read expects for field 833.
        oprot.WriteI16(Type);
        oprot.WriteFieldEnd();
        // Url, Icon and Body follow the same pattern: a null value aborts Write with a message
        // naming the field.
        if (Url == null)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Url not set");
        field.Name = "url";
        field.Type = TType.String;
        field.ID = 834;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Url);
        oprot.WriteFieldEnd();
        if (Icon == null)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Icon not set");
        field.Name = "icon";
        field.Type = TType.String;
        field.ID = 835;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Icon);
        oprot.WriteFieldEnd();
        if (Body == null)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Body not set");
        field.Name = "body";
        field.Type = TType.String;
        field.ID = 836;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Body);
        oprot.WriteFieldEnd();
        field.Name = "createdAt";
        field.Type = TType.I32;
        field.ID = 837;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(CreatedAt);
        oprot.WriteFieldEnd();
        field.Name = "expiresAt";
        field.Type = TType.I32;
        field.ID = 838;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(ExpiresAt);
        oprot.WriteFieldEnd();
        // The stop marker closes the struct, and Read's loop ends on it.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Every field is printed; a null string appends nothing, so its label appears with an empty
    /// value. Example: an instance from the default constructor starts InboxMessage(, Id: 0,
    /// SenderId: 0, SenderName: , Type: 0.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("InboxMessage(");
      __sb.Append(", Id: ");
      __sb.Append(Id);
      __sb.Append(", SenderId: ");
      __sb.Append(SenderId);
      __sb.Append(", SenderName: ");
      __sb.Append(SenderName);
      __sb.Append(", Type: ");
      __sb.Append(Type);
      __sb.Append(", Url: ");
      __sb.Append(Url);
      __sb.Append(", Icon: ");
      __sb.Append(Icon);
      __sb.Append(", Body: ");
      __sb.Append(Body);
      __sb.Append(", CreatedAt: ");
      __sb.Append(CreatedAt);
      __sb.Append(", ExpiresAt: ");
      __sb.Append(ExpiresAt);
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
