using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift{
  #if !SILVERLIGHT
  [Serializable]
  #endif
  public class CoopMQTTNotification : TBase
  {
    private CoopShipProposal _newChosenShipProposal;
    private HarborShipData _newChosenShipData;
    private CoopShipProposal _accomplishedShipProposal;
    private CoopRewardData _coopReward;

    public CoopShipProposal NewChosenShipProposal
    {
      get
      {
        return _newChosenShipProposal;
      }
      set
      {
        __isset.newChosenShipProposal = true;
        this._newChosenShipProposal = value;
      }
    }

    public HarborShipData NewChosenShipData
    {
      get
      {
        return _newChosenShipData;
      }
      set
      {
        __isset.newChosenShipData = true;
        this._newChosenShipData = value;
      }
    }

    public CoopShipProposal AccomplishedShipProposal
    {
      get
      {
        return _accomplishedShipProposal;
      }
      set
      {
        __isset.accomplishedShipProposal = true;
        this._accomplishedShipProposal = value;
      }
    }

    public CoopRewardData CoopReward
    {
      get
      {
        return _coopReward;
      }
      set
      {
        __isset.coopReward = true;
        this._coopReward = value;
      }
    }


    public Isset __isset;
    #if !SILVERLIGHT
    [Serializable]
    #endif
    public struct Isset {
      public bool newChosenShipProposal;
      public bool newChosenShipData;
      public bool accomplishedShipProposal;
      public bool coopReward;
    }

    public CoopMQTTNotification() {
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
            case 910:
              if (field.Type == TType.Struct) {
                NewChosenShipProposal = new CoopShipProposal();
                NewChosenShipProposal.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 911:
              if (field.Type == TType.Struct) {
                NewChosenShipData = new HarborShipData();
                NewChosenShipData.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 912:
              if (field.Type == TType.Struct) {
                AccomplishedShipProposal = new CoopShipProposal();
                AccomplishedShipProposal.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 913:
              if (field.Type == TType.Struct) {
                CoopReward = new CoopRewardData();
                CoopReward.Read(iprot);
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
        TStruct struc = new TStruct("CoopMQTTNotification");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (NewChosenShipProposal != null && __isset.newChosenShipProposal) {
          field.Name = "newChosenShipProposal";
          field.Type = TType.Struct;
          field.ID = 910;
          oprot.WriteFieldBegin(field);
          NewChosenShipProposal.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (NewChosenShipData != null && __isset.newChosenShipData) {
          field.Name = "newChosenShipData";
          field.Type = TType.Struct;
          field.ID = 911;
          oprot.WriteFieldBegin(field);
          NewChosenShipData.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (AccomplishedShipProposal != null && __isset.accomplishedShipProposal) {
          field.Name = "accomplishedShipProposal";
          field.Type = TType.Struct;
          field.ID = 912;
          oprot.WriteFieldBegin(field);
          AccomplishedShipProposal.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (CoopReward != null && __isset.coopReward) {
          field.Name = "coopReward";
          field.Type = TType.Struct;
          field.ID = 913;
          oprot.WriteFieldBegin(field);
          CoopReward.Write(oprot);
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
      StringBuilder __sb = new StringBuilder("CoopMQTTNotification(");
      bool __first = true;
      if (NewChosenShipProposal != null && __isset.newChosenShipProposal) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("NewChosenShipProposal: ");
        __sb.Append(NewChosenShipProposal== null ? "<null>" : NewChosenShipProposal.ToString());
      }
      if (NewChosenShipData != null && __isset.newChosenShipData) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("NewChosenShipData: ");
        __sb.Append(NewChosenShipData== null ? "<null>" : NewChosenShipData.ToString());
      }
      if (AccomplishedShipProposal != null && __isset.accomplishedShipProposal) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("AccomplishedShipProposal: ");
        __sb.Append(AccomplishedShipProposal== null ? "<null>" : AccomplishedShipProposal.ToString());
      }
      if (CoopReward != null && __isset.coopReward) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("CoopReward: ");
        __sb.Append(CoopReward== null ? "<null>" : CoopReward.ToString());
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
