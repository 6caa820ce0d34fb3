using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift{
  #if !SILVERLIGHT
  [Serializable]
  #endif
  public class CoopData : TBase
  {
    private List<CoopShipProposal> _shipProposals;
    private List<LightTribeRecord> _tribesInvolved;
    private int _playerSwitched;
    private int _lastShoutTime;
    private int _tribesMembersLevelsSumOnCoopStart;
    private int _tribesMembersLevelsAvgOnCoopStart;
    private CoopRewardData _coopReward;

    public int Id { get; set; }

    public int StartTime { get; set; }

    public int EndTime { get; set; }

    public List<CoopShipProposal> ShipProposals
    {
      get
      {
        return _shipProposals;
      }
      set
      {
        __isset.shipProposals = true;
        this._shipProposals = value;
      }
    }

    public List<LightTribeRecord> TribesInvolved
    {
      get
      {
        return _tribesInvolved;
      }
      set
      {
        __isset.tribesInvolved = true;
        this._tribesInvolved = value;
      }
    }

    public int PlayerSwitched
    {
      get
      {
        return _playerSwitched;
      }
      set
      {
        __isset.playerSwitched = true;
        this._playerSwitched = value;
      }
    }

    public int LastShoutTime
    {
      get
      {
        return _lastShoutTime;
      }
      set
      {
        __isset.lastShoutTime = true;
        this._lastShoutTime = value;
      }
    }

    public int TribesMembersLevelsSumOnCoopStart
    {
      get
      {
        return _tribesMembersLevelsSumOnCoopStart;
      }
      set
      {
        __isset.tribesMembersLevelsSumOnCoopStart = true;
        this._tribesMembersLevelsSumOnCoopStart = value;
      }
    }

    public int TribesMembersLevelsAvgOnCoopStart
    {
      get
      {
        return _tribesMembersLevelsAvgOnCoopStart;
      }
      set
      {
        __isset.tribesMembersLevelsAvgOnCoopStart = true;
        this._tribesMembersLevelsAvgOnCoopStart = value;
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
      public bool shipProposals;
      public bool tribesInvolved;
      public bool playerSwitched;
      public bool lastShoutTime;
      public bool tribesMembersLevelsSumOnCoopStart;
      public bool tribesMembersLevelsAvgOnCoopStart;
      public bool coopReward;
    }

    public CoopData() {
    }

    public CoopData(int id, int startTime, int endTime) : this() {
      this.Id = id;
      this.StartTime = startTime;
      this.EndTime = endTime;
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_id = false;
        bool isset_startTime = false;
        bool isset_endTime = false;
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
            case 881:
              if (field.Type == TType.I32) {
                Id = iprot.ReadI32();
                isset_id = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 882:
              if (field.Type == TType.I32) {
                StartTime = iprot.ReadI32();
                isset_startTime = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 883:
              if (field.Type == TType.I32) {
                EndTime = iprot.ReadI32();
                isset_endTime = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 889:
              if (field.Type == TType.List) {
                {
                  ShipProposals = new List<CoopShipProposal>();
                  TList _list117 = iprot.ReadListBegin();
                  for( int _i118 = 0; _i118 < _list117.Count; ++_i118)
                  {
                    CoopShipProposal _elem119;
                    _elem119 = new CoopShipProposal();
                    _elem119.Read(iprot);
                    ShipProposals.Add(_elem119);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 890:
              if (field.Type == TType.List) {
                {
                  TribesInvolved = new List<LightTribeRecord>();
                  TList _list120 = iprot.ReadListBegin();
                  for( int _i121 = 0; _i121 < _list120.Count; ++_i121)
                  {
                    LightTribeRecord _elem122;
                    _elem122 = new LightTribeRecord();
                    _elem122.Read(iprot);
                    TribesInvolved.Add(_elem122);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 891:
              if (field.Type == TType.I32) {
                PlayerSwitched = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 892:
              if (field.Type == TType.I32) {
                LastShoutTime = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 893:
              if (field.Type == TType.I32) {
                TribesMembersLevelsSumOnCoopStart = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 894:
              if (field.Type == TType.I32) {
                TribesMembersLevelsAvgOnCoopStart = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 884:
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
        if (!isset_id)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_startTime)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_endTime)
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
        TStruct struc = new TStruct("CoopData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "id";
        field.Type = TType.I32;
        field.ID = 881;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Id);
        oprot.WriteFieldEnd();
        field.Name = "startTime";
        field.Type = TType.I32;
        field.ID = 882;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(StartTime);
        oprot.WriteFieldEnd();
        field.Name = "endTime";
        field.Type = TType.I32;
        field.ID = 883;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(EndTime);
        oprot.WriteFieldEnd();
        if (CoopReward != null && __isset.coopReward) {
          field.Name = "coopReward";
          field.Type = TType.Struct;
          field.ID = 884;
          oprot.WriteFieldBegin(field);
          CoopReward.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (ShipProposals != null && __isset.shipProposals) {
          field.Name = "shipProposals";
          field.Type = TType.List;
          field.ID = 889;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, ShipProposals.Count));
            foreach (CoopShipProposal _iter123 in ShipProposals)
            {
              _iter123.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (TribesInvolved != null && __isset.tribesInvolved) {
          field.Name = "tribesInvolved";
          field.Type = TType.List;
          field.ID = 890;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, TribesInvolved.Count));
            foreach (LightTribeRecord _iter124 in TribesInvolved)
            {
              _iter124.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (__isset.playerSwitched) {
          field.Name = "playerSwitched";
          field.Type = TType.I32;
          field.ID = 891;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(PlayerSwitched);
          oprot.WriteFieldEnd();
        }
        if (__isset.lastShoutTime) {
          field.Name = "lastShoutTime";
          field.Type = TType.I32;
          field.ID = 892;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(LastShoutTime);
          oprot.WriteFieldEnd();
        }
        if (__isset.tribesMembersLevelsSumOnCoopStart) {
          field.Name = "tribesMembersLevelsSumOnCoopStart";
          field.Type = TType.I32;
          field.ID = 893;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(TribesMembersLevelsSumOnCoopStart);
          oprot.WriteFieldEnd();
        }
        if (__isset.tribesMembersLevelsAvgOnCoopStart) {
          field.Name = "tribesMembersLevelsAvgOnCoopStart";
          field.Type = TType.I32;
          field.ID = 894;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(TribesMembersLevelsAvgOnCoopStart);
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
      StringBuilder __sb = new StringBuilder("CoopData(");
      __sb.Append(", Id: ");
      __sb.Append(Id);
      __sb.Append(", StartTime: ");
      __sb.Append(StartTime);
      __sb.Append(", EndTime: ");
      __sb.Append(EndTime);
      if (ShipProposals != null && __isset.shipProposals) {
        __sb.Append(", ShipProposals: ");
        __sb.Append(ShipProposals);
      }
      if (TribesInvolved != null && __isset.tribesInvolved) {
        __sb.Append(", TribesInvolved: ");
        __sb.Append(TribesInvolved);
      }
      if (__isset.playerSwitched) {
        __sb.Append(", PlayerSwitched: ");
        __sb.Append(PlayerSwitched);
      }
      if (__isset.lastShoutTime) {
        __sb.Append(", LastShoutTime: ");
        __sb.Append(LastShoutTime);
      }
      if (__isset.tribesMembersLevelsSumOnCoopStart) {
        __sb.Append(", TribesMembersLevelsSumOnCoopStart: ");
        __sb.Append(TribesMembersLevelsSumOnCoopStart);
      }
      if (__isset.tribesMembersLevelsAvgOnCoopStart) {
        __sb.Append(", TribesMembersLevelsAvgOnCoopStart: ");
        __sb.Append(TribesMembersLevelsAvgOnCoopStart);
      }
      if (CoopReward != null && __isset.coopReward) {
        __sb.Append(", CoopReward: ");
        __sb.Append(CoopReward);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
