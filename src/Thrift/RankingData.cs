/*
 * Carries two optional lists of PlayerRecord over a Thrift protocol: TopPlayers under field 650
 * and NearPlayers under field 651. The lists are independent, and each has its own Isset flag set
 * by its setter. Write emits each list only when it is flagged and non-null. Read builds each list
 * from its header by reading one PlayerRecord per element. A stream may contain either list, both
 * or neither, and unknown fields are skipped.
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
  [Serializable]
  public class RankingData : TBase
  {
    /// <summary>
    /// Both lists hold the same element type, so only the field ID tells which property a decoded
    /// list belongs to.
    /// </summary>
    private List<PlayerRecord> _topPlayers;
    private List<PlayerRecord> _nearPlayers;

    public List<PlayerRecord> TopPlayers
    {
      get
      {
        return _topPlayers;
      }
      set
      {
        __isset.topPlayers = true;
        this._topPlayers = value;
      }
    }

    public List<PlayerRecord> NearPlayers
    {
      get
      {
        return _nearPlayers;
      }
      set
      {
        __isset.nearPlayers = true;
        this._nearPlayers = value;
      }
    }


    /// <summary>
    /// Separate flags let one list be sent while the other is left out.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool topPlayers;
      public bool nearPlayers;
    }

    public RankingData() {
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
            case 650:
              if (field.Type == TType.List) {
                {
                  // A new list is created for each occurrence, so if field 650 is repeated only
                  // the last list read is kept.
                  TopPlayers = new List<PlayerRecord>();
                  TList _list0 = iprot.ReadListBegin();
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    PlayerRecord _elem2;
                    _elem2 = new PlayerRecord();
                    _elem2.Read(iprot);
                    TopPlayers.Add(_elem2);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 651:
              if (field.Type == TType.List) {
                {
                  NearPlayers = new List<PlayerRecord>();
                  // Each element's Read consumes one whole nested struct, including its Stop
                  // marker, before the next element begins.
                  TList _list3 = iprot.ReadListBegin();
                  for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
                  {
                    PlayerRecord _elem5;
                    _elem5 = new PlayerRecord();
                    _elem5.Read(iprot);
                    NearPlayers.Add(_elem5);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("RankingData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // An empty TopPlayers is still written as a zero-count list, so the receiver sees the
        // field as present.
        if (TopPlayers != null && __isset.topPlayers) {
          field.Name = "topPlayers";
          field.Type = TType.List;
          field.ID = 650;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, TopPlayers.Count));
            foreach (PlayerRecord _iter6 in TopPlayers)
            {
              _iter6.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (NearPlayers != null && __isset.nearPlayers) {
          field.Name = "nearPlayers";
          field.Type = TType.List;
          field.ID = 651;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, NearPlayers.Count));
            foreach (PlayerRecord _iter7 in NearPlayers)
            {
              _iter7.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // Stop follows whichever lists were written; with neither flagged, the output is just
        // struct begin, Stop and struct end.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Lists are appended with their default ToString, which shows the list type rather than the
    /// players.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("RankingData(");
      if (TopPlayers != null && __isset.topPlayers) {
        __sb.Append(", TopPlayers: ");
        __sb.Append(TopPlayers);
      }
      if (NearPlayers != null && __isset.nearPlayers) {
        __sb.Append(", NearPlayers: ");
        __sb.Append(NearPlayers);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
