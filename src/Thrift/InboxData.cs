/*
 * Wraps a single required list of InboxMessage structs (field 800) for Thrift transfer. Read
 * rebuilds the list element by element through InboxMessage.Read and rejects input that lacks the
 * field. Write sends the list header with its count, followed by each message's own encoding.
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
  /// <summary>
  /// / Inbox data
  /// 
  /// </summary>
  [Serializable]
  public class InboxData : TBase
  {

    /// <summary>
    /// Required; Write dereferences it, so it must be non-null, though it may be empty.
    /// </summary>
    public List<InboxMessage> MessageList
    {
      get;
      set;
    }

    public InboxData() {
    }

    public InboxData(List<InboxMessage> messageList) : this() {
      this.MessageList = messageList;
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_messageList = false;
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
            case 800:
              if (field.Type == TType.List) {
                {
                  // Each occurrence of field 800 starts a new list, so a repeated field keeps only
                  // its last contents.
                  MessageList = new List<InboxMessage>();
                  TList _list163 = iprot.ReadListBegin();
                  // Exactly the header's count of messages is read; an error in any message's Read
                  // propagates out of this method after the finally restores the recursion depth.
                  for( int _i164 = 0; _i164 < _list163.Count; ++_i164)
                  {
                    InboxMessage _elem165;
                    _elem165 = new InboxMessage();
                    _elem165.Read(iprot);
                    MessageList.Add(_elem165);
                  }
                  iprot.ReadListEnd();
                }
                isset_messageList = true;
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
        // An empty list still counts as present; only a missing or wrongly typed field 800 fails
        // here.
        if (!isset_messageList)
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
        TStruct struc = new TStruct("InboxData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "messageList";
        field.Type = TType.List;
        field.ID = 800;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Struct, MessageList.Count));
          foreach (InboxMessage _iter169 in MessageList)
          {
            _iter169.Write(oprot);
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
      StringBuilder __sb = new StringBuilder("InboxData(");
      __sb.Append(", MessageList: ");
      // Shows the list's type name via List's ToString, not its messages.
      __sb.Append(MessageList);
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
