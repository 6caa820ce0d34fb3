/*
 * Carries one harbor ship record and moves it through any Thrift TProtocol. Seven fields are
 * required (IDs 220 to 224, 226 and 227), among them a nested RankingData and a list of
 * ShipOrderLine structs. DestCityId, IsCancelled and ShipType (225, 228 and 229) are optional and
 * tracked by __isset flags raised in their setters. Read walks the incoming fields, hands nested
 * structs and list elements to their own Read, and fails if a required field never arrived. Write
 * emits fields in ascending ID order and writes the optional ones only when they are flagged.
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
  /// / 停靠船数据.
  /// 
  /// </summary>
  [Serializable]
  public class HarborShipData : TBase
  {
    /// <summary>
    /// Backing fields for the three optional members; assign through the properties so the matching
    /// __isset flag is raised.
    /// </summary>
    private int _destCityId;
    private bool _isCancelled;
    private int _shipType;

    /// <summary>
    /// Required on the wire, like the other auto-properties here; it has no flag, so Write always
    /// sends it, as 0 when never assigned.
    /// </summary>
    public long Id
    {
      get;
      set;
    }

    public int Members
    {
      get;
      set;
    }

    /// <summary>
    /// Write calls LeaderBoard.Write directly, so this must hold an instance before the object is
    /// written.
    /// </summary>
    public RankingData LeaderBoard
    {
      get;
      set;
    }

    public int ArrivalTime
    {
      get;
      set;
    }

    public int Deadline
    {
      get;
      set;
    }

    public int DestCityId
    {
      get
      {
        return _destCityId;
      }
      set
      {
        __isset.destCityId = true;
        this._destCityId = value;
      }
    }

    public List<ShipOrderLine> ShipOrderLines
    {
      get;
      set;
    }

    public int LocalRank
    {
      get;
      set;
    }

    public bool IsCancelled
    {
      get
      {
        return _isCancelled;
      }
      set
      {
        __isset.isCancelled = true;
        this._isCancelled = value;
      }
    }

    public int ShipType
    {
      get
      {
        return _shipType;
      }
      set
      {
        __isset.shipType = true;
        this._shipType = value;
      }
    }


    /// <summary>
    /// All three flags start false on a new instance, and only the setters raise them.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool destCityId;
      public bool isCancelled;
      public bool shipType;
    }

    public HarborShipData() {
    }

    /// <summary>
    /// Takes exactly the required fields; the optional ones stay unflagged, and Write omits them
    /// until their setters are used.
    /// </summary>
    public HarborShipData(long id, int members, RankingData leaderBoard, int arrivalTime, int deadline, List<ShipOrderLine> shipOrderLines, int localRank) : this() {
      this.Id = id;
      this.Members = members;
      this.LeaderBoard = leaderBoard;
      this.ArrivalTime = arrivalTime;
      this.Deadline = deadline;
      this.ShipOrderLines = shipOrderLines;
      this.LocalRank = localRank;
    }

    /// <summary>
    /// Fields may arrive in any order, and each case checks the wire type before reading. A
    /// mismatched type is skipped and, for a required field, later reported as missing.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        // Local presence markers for the required fields, used only by the checks after the loop;
        // the optional fields rely on __isset instead.
        bool isset_id = false;
        bool isset_members = false;
        bool isset_leaderBoard = false;
        bool isset_arrivalTime = false;
        bool isset_deadline = false;
        bool isset_shipOrderLines = false;
        bool isset_localRank = false;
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
            case 220:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
                isset_id = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 221:
              if (field.Type == TType.I32) {
                Members = iprot.ReadI32();
                isset_members = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // A fresh RankingData reads its own nested struct from the same stream, which adds one
            // level to the protocol's recursion depth.
            case 222:
              if (field.Type == TType.Struct) {
                LeaderBoard = new RankingData();
                LeaderBoard.Read(iprot);
                isset_leaderBoard = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 223:
              if (field.Type == TType.I32) {
                ArrivalTime = iprot.ReadI32();
                isset_arrivalTime = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 224:
              if (field.Type == TType.I32) {
                Deadline = iprot.ReadI32();
                isset_deadline = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 225:
              if (field.Type == TType.I32) {
                DestCityId = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 226:
              if (field.Type == TType.List) {
                {
                  // A new list replaces any earlier one, so if field 226 repeats only the last
                  // occurrence survives.
                  ShipOrderLines = new List<ShipOrderLine>();
                  TList _list137 = iprot.ReadListBegin();
                  // The header's count fixes how many elements are read, and each one is a fresh
                  // ShipOrderLine decoding itself. Example: a count of 3 reads three structs and
                  // then ReadListEnd; a count of 0 yields an empty but present list.
                  for( int _i138 = 0; _i138 < _list137.Count; ++_i138)
                  {
                    ShipOrderLine _elem139;
                    _elem139 = new ShipOrderLine();
                    _elem139.Read(iprot);
                    ShipOrderLines.Add(_elem139);
                  }
                  iprot.ReadListEnd();
                }
                isset_shipOrderLines = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 227:
              if (field.Type == TType.I32) {
                LocalRank = iprot.ReadI32();
                isset_localRank = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 228:
              if (field.Type == TType.Bool) {
                IsCancelled = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 229:
              if (field.Type == TType.I32) {
                ShipType = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown IDs are skipped whole, including any nested content, so data carrying extra
            // fields still parses.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // The checks run in this order after the stop marker, so the first missing field decides
        // the exception, and none of them carries a message naming the field.
        if (!isset_id)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_members)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_leaderBoard)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_arrivalTime)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_deadline)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_shipOrderLines)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_localRank)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Writes the required fields without checking that they were ever assigned; only the
    /// reference-typed ones, LeaderBoard and ShipOrderLines, can fail here, by being null.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("HarborShipData");
        oprot.WriteStructBegin(struc);
        // One TField is reused for every header, and each block resets Name, Type and ID first.
        TField field = new TField();
        field.Name = "id";
        field.Type = TType.I64;
        field.ID = 220;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(Id);
        oprot.WriteFieldEnd();
        field.Name = "members";
        field.Type = TType.I32;
        field.ID = 221;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Members);
        oprot.WriteFieldEnd();
        field.Name = "leaderBoard";
        field.Type = TType.Struct;
        field.ID = 222;
        oprot.WriteFieldBegin(field);
        LeaderBoard.Write(oprot);
        oprot.WriteFieldEnd();
        field.Name = "arrivalTime";
        field.Type = TType.I32;
        field.ID = 223;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(ArrivalTime);
        oprot.WriteFieldEnd();
        field.Name = "deadline";
        field.Type = TType.I32;
        field.ID = 224;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Deadline);
        oprot.WriteFieldEnd();
        // Optional ints and bools depend only on their flag, so an explicit 0 or false is still
        // written once it has been assigned.
        if (__isset.destCityId) {
          field.Name = "destCityId";
          field.Type = TType.I32;
          field.ID = 225;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(DestCityId);
          oprot.WriteFieldEnd();
        }
        field.Name = "shipOrderLines";
        field.Type = TType.List;
        field.ID = 226;
        oprot.WriteFieldBegin(field);
        {
          // The list header records element type Struct and the current count before the elements;
          // ShipOrderLines must be non-null here.
          oprot.WriteListBegin(new TList(TType.Struct, ShipOrderLines.Count));
          foreach (ShipOrderLine _iter143 in ShipOrderLines)
          {
            _iter143.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
        field.Name = "localRank";
        field.Type = TType.I32;
        field.ID = 227;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(LocalRank);
        oprot.WriteFieldEnd();
        if (__isset.isCancelled) {
          field.Name = "isCancelled";
          field.Type = TType.Bool;
          field.ID = 228;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(IsCancelled);
          oprot.WriteFieldEnd();
        }
        if (__isset.shipType) {
          field.Name = "shipType";
          field.Type = TType.I32;
          field.ID = 229;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ShipType);
          oprot.WriteFieldEnd();
        }
        // The stop marker ends the struct, and Read's loop exits on it.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("HarborShipData(");
      __sb.Append(", Id: ");
      __sb.Append(Id);
      __sb.Append(", Members: ");
      __sb.Append(Members);
      __sb.Append(", LeaderBoard: ");
      __sb.Append(LeaderBoard);
      __sb.Append(", ArrivalTime: ");
      __sb.Append(ArrivalTime);
      __sb.Append(", Deadline: ");
      __sb.Append(Deadline);
      if (__isset.destCityId) {
        __sb.Append(", DestCityId: ");
        __sb.Append(DestCityId);
      }
      __sb.Append(", ShipOrderLines: ");
      // Appending the list calls List's own ToString, which gives the type name rather than the
      // elements; a null list appends nothing.
      __sb.Append(ShipOrderLines);
      __sb.Append(", LocalRank: ");
      __sb.Append(LocalRank);
      if (__isset.isCancelled) {
        __sb.Append(", IsCancelled: ");
        __sb.Append(IsCancelled);
      }
      if (__isset.shipType) {
        __sb.Append(", ShipType: ");
        __sb.Append(ShipType);
      }
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
