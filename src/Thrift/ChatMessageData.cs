/*
 * Holds one chat entry, made of an ID, message text, the sending player's record, an optional
 * donation request and an integer timestamp, and moves it to and from a Thrift protocol. The
 * nested PlayerRecord and DonationRequest are read and written by their own Read and Write inside
 * this struct's field, so the recursion depth grows with each level. Setters mark __isset.
 * Reference fields are written only when flagged and non-null, while the timestamp is written
 * whenever it is flagged.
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
  public class ChatMessageData : TBase
  {
    private string _id;
    private PlayerRecord _player;
    private string _message;
    private DonationRequest _donationRequest;
    private int _timestamp;

    public string Id
    {
      get
      {
        return _id;
      }
      set
      {
        __isset.id = true;
        this._id = value;
      }
    }

    public PlayerRecord Player
    {
      get
      {
        return _player;
      }
      set
      {
        __isset.player = true;
        this._player = value;
      }
    }

    public string Message
    {
      get
      {
        return _message;
      }
      set
      {
        __isset.message = true;
        this._message = value;
      }
    }

    public DonationRequest DonationRequest
    {
      get
      {
        return _donationRequest;
      }
      set
      {
        __isset.donationRequest = true;
        this._donationRequest = value;
      }
    }

    public int Timestamp
    {
      get
      {
        return _timestamp;
      }
      set
      {
        __isset.timestamp = true;
        this._timestamp = value;
      }
    }


    /// <summary>
    /// All flags start false, so a field never assigned is neither written nor printed.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool id;
      public bool player;
      public bool message;
      public bool donationRequest;
      public bool timestamp;
    }

    public ChatMessageData() {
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
          // The IDs 340 to 344 key the fields on the wire and must agree with the IDs used in
          // Write.
          switch (field.ID)
          {
            case 340:
              if (field.Type == TType.String) {
                Id = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 341:
              if (field.Type == TType.Struct) {
                // A fresh PlayerRecord is created for each occurrence, so a Player object a caller
                // already holds is not changed by a later read.
                Player = new PlayerRecord();
                Player.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 342:
              if (field.Type == TType.String) {
                Message = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 343:
              if (field.Type == TType.Struct) {
                // Follows the same nested pattern as Player: the sub-struct consumes its own
                // fields up to its stop marker before this loop continues.
                DonationRequest = new DonationRequest();
                DonationRequest.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 344:
              if (field.Type == TType.I32) {
                Timestamp = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown IDs are skipped whole, including any nested structs or lists, which keeps
            // the stream aligned for the next field.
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
        TStruct struc = new TStruct("ChatMessageData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Example: for a message with Id, Message and Timestamp assigned and Player set to null,
        // Write emits fields 340, 342 and 344 only. The null player is left out even though its
        // flag is on.
        if (Id != null && __isset.id) {
          field.Name = "id";
          field.Type = TType.String;
          field.ID = 340;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Id);
          oprot.WriteFieldEnd();
        }
        if (Player != null && __isset.player) {
          field.Name = "player";
          field.Type = TType.Struct;
          field.ID = 341;
          oprot.WriteFieldBegin(field);
          Player.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (Message != null && __isset.message) {
          field.Name = "message";
          field.Type = TType.String;
          field.ID = 342;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Message);
          oprot.WriteFieldEnd();
        }
        if (DonationRequest != null && __isset.donationRequest) {
          field.Name = "donationRequest";
          field.Type = TType.Struct;
          field.ID = 343;
          oprot.WriteFieldBegin(field);
          DonationRequest.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Timestamp has no null test because it is a value type, so an assigned 0 is still
        // written.
        if (__isset.timestamp) {
          field.Name = "timestamp";
          field.Type = TType.I32;
          field.ID = 344;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Timestamp);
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
    /// Only flagged, non-null fields are printed, each one after ", ", and nested records print
    /// through their own ToString.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ChatMessageData(");
      if (Id != null && __isset.id) {
        __sb.Append(", Id: ");
        __sb.Append(Id);
      }
      if (Player != null && __isset.player) {
        __sb.Append(", Player: ");
        __sb.Append(Player== null ? "<null>" : Player.ToString());
      }
      if (Message != null && __isset.message) {
        __sb.Append(", Message: ");
        __sb.Append(Message);
      }
      if (DonationRequest != null && __isset.donationRequest) {
        __sb.Append(", DonationRequest: ");
        __sb.Append(DonationRequest== null ? "<null>" : DonationRequest.ToString());
      }
      if (__isset.timestamp) {
        __sb.Append(", Timestamp: ");
        __sb.Append(Timestamp);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
