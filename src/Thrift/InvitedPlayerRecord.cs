/*
 * Holds one invited player's record as a Thrift struct with four optional fields, IDs 330 to 333.
 * Property setters store a value and raise its flag in __isset. Read fills properties through
 * those setters, while Write and ToString emit only flagged fields, so a field that never arrived
 * and was never assigned stays absent on output.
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
  public class InvitedPlayerRecord : TBase
  {
    private long _id;
    private string _name;
    private int _invitedPlayerPhase;
    private int _invitationRewardCollectPhase;

    public long Id
    {
      get
      {
        return _id;
      }
      set
      {
        // Raising the flag here is what makes Write send Id; setting it to 0 still counts as
        // present, while an untouched Id is omitted.
        __isset.id = true;
        this._id = value;
      }
    }

    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        __isset.name = true;
        this._name = value;
      }
    }

    public int InvitedPlayerPhase
    {
      get
      {
        return _invitedPlayerPhase;
      }
      set
      {
        __isset.invitedPlayerPhase = true;
        this._invitedPlayerPhase = value;
      }
    }

    public int InvitationRewardCollectPhase
    {
      get
      {
        return _invitationRewardCollectPhase;
      }
      set
      {
        __isset.invitationRewardCollectPhase = true;
        this._invitationRewardCollectPhase = value;
      }
    }


    /// <summary>
    /// One bool per property; all start false and nothing in this class clears them, so a flag
    /// stays raised once its setter has run.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool id;
      public bool name;
      public bool invitedPlayerPhase;
      public bool invitationRewardCollectPhase;
    }

    public InvitedPlayerRecord() {
    }

    public void Read (TProtocol iprot)
    {
      // The matching decrement sits in finally, so the protocol's depth count stays balanced even
      // when a read throws.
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
            // Each case accepts a field only with its expected wire type; on a mismatch, e.g. ID
            // 330 sent as a string, the value is skipped and Id keeps its old value and flag.
            case 330:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 331:
              if (field.Type == TType.String) {
                Name = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 332:
              if (field.Type == TType.I32) {
                InvitedPlayerPhase = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 333:
              if (field.Type == TType.I32) {
                InvitationRewardCollectPhase = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown field IDs are skipped whole, so a stream carrying extra fields can still be
            // read.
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
        TStruct struc = new TStruct("InvitedPlayerRecord");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Only flagged fields are written, in ascending ID order; unset ints are omitted rather
        // than sent as 0.
        if (__isset.id) {
          field.Name = "id";
          field.Type = TType.I64;
          field.ID = 330;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(Id);
          oprot.WriteFieldEnd();
        }
        // Name needs both the flag and a non-null value, so a Name explicitly set to null is left
        // out of the output.
        if (Name != null && __isset.name) {
          field.Name = "name";
          field.Type = TType.String;
          field.ID = 331;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Name);
          oprot.WriteFieldEnd();
        }
        if (__isset.invitedPlayerPhase) {
          field.Name = "invitedPlayerPhase";
          field.Type = TType.I32;
          field.ID = 332;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(InvitedPlayerPhase);
          oprot.WriteFieldEnd();
        }
        if (__isset.invitationRewardCollectPhase) {
          field.Name = "invitationRewardCollectPhase";
          field.Type = TType.I32;
          field.ID = 333;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(InvitationRewardCollectPhase);
          oprot.WriteFieldEnd();
        }
        // The stop marker ends the field list and is what lets a reader's field loop exit.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Each present field is prefixed with ", ", including the first, e.g. only Id set to 5 gives
    /// "InvitedPlayerRecord(, Id: 5)".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("InvitedPlayerRecord(");
      if (__isset.id) {
        __sb.Append(", Id: ");
        __sb.Append(Id);
      }
      if (Name != null && __isset.name) {
        __sb.Append(", Name: ");
        __sb.Append(Name);
      }
      if (__isset.invitedPlayerPhase) {
        __sb.Append(", InvitedPlayerPhase: ");
        __sb.Append(InvitedPlayerPhase);
      }
      if (__isset.invitationRewardCollectPhase) {
        __sb.Append(", InvitationRewardCollectPhase: ");
        __sb.Append(InvitationRewardCollectPhase);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
