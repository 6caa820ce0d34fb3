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
  public class CoopRewardData : TBase
  {

    public int TribesMembersLevelsSumOnLastReward { get; set; }

    public int TribesMembersLevelsAvgOnLastReward { get; set; }

    public int UncollectedScore { get; set; }

    public int AssignedToTribeId { get; set; }

    public int AssignedToCoopId { get; set; }

    public CoopRewardData() {
    }

    public CoopRewardData(int tribesMembersLevelsSumOnLastReward, int tribesMembersLevelsAvgOnLastReward, int uncollectedScore, int assignedToTribeId, int assignedToCoopId) : this() {
      this.TribesMembersLevelsSumOnLastReward = tribesMembersLevelsSumOnLastReward;
      this.TribesMembersLevelsAvgOnLastReward = tribesMembersLevelsAvgOnLastReward;
      this.UncollectedScore = uncollectedScore;
      this.AssignedToTribeId = assignedToTribeId;
      this.AssignedToCoopId = assignedToCoopId;
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_tribesMembersLevelsSumOnLastReward = false;
        bool isset_tribesMembersLevelsAvgOnLastReward = false;
        bool isset_uncollectedScore = false;
        bool isset_assignedToTribeId = false;
        bool isset_assignedToCoopId = false;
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
            case 895:
              if (field.Type == TType.I32) {
                TribesMembersLevelsSumOnLastReward = iprot.ReadI32();
                isset_tribesMembersLevelsSumOnLastReward = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 896:
              if (field.Type == TType.I32) {
                TribesMembersLevelsAvgOnLastReward = iprot.ReadI32();
                isset_tribesMembersLevelsAvgOnLastReward = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 897:
              if (field.Type == TType.I32) {
                UncollectedScore = iprot.ReadI32();
                isset_uncollectedScore = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 898:
              if (field.Type == TType.I32) {
                AssignedToTribeId = iprot.ReadI32();
                isset_assignedToTribeId = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 899:
              if (field.Type == TType.I32) {
                AssignedToCoopId = iprot.ReadI32();
                isset_assignedToCoopId = true;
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
        if (!isset_tribesMembersLevelsSumOnLastReward)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_tribesMembersLevelsAvgOnLastReward)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_uncollectedScore)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_assignedToTribeId)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_assignedToCoopId)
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
        TStruct struc = new TStruct("CoopRewardData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "tribesMembersLevelsSumOnLastReward";
        field.Type = TType.I32;
        field.ID = 895;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(TribesMembersLevelsSumOnLastReward);
        oprot.WriteFieldEnd();
        field.Name = "tribesMembersLevelsAvgOnLastReward";
        field.Type = TType.I32;
        field.ID = 896;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(TribesMembersLevelsAvgOnLastReward);
        oprot.WriteFieldEnd();
        field.Name = "uncollectedScore";
        field.Type = TType.I32;
        field.ID = 897;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(UncollectedScore);
        oprot.WriteFieldEnd();
        field.Name = "assignedToTribeId";
        field.Type = TType.I32;
        field.ID = 898;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(AssignedToTribeId);
        oprot.WriteFieldEnd();
        field.Name = "assignedToCoopId";
        field.Type = TType.I32;
        field.ID = 899;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(AssignedToCoopId);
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
      StringBuilder __sb = new StringBuilder("CoopRewardData(");
      __sb.Append(", TribesMembersLevelsSumOnLastReward: ");
      __sb.Append(TribesMembersLevelsSumOnLastReward);
      __sb.Append(", TribesMembersLevelsAvgOnLastReward: ");
      __sb.Append(TribesMembersLevelsAvgOnLastReward);
      __sb.Append(", UncollectedScore: ");
      __sb.Append(UncollectedScore);
      __sb.Append(", AssignedToTribeId: ");
      __sb.Append(AssignedToTribeId);
      __sb.Append(", AssignedToCoopId: ");
      __sb.Append(AssignedToCoopId);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
