/*
 * Holds an optional list of PlayerRecord structs and moves it to and from a Thrift protocol stream
 * under field ID 320. Assigning Players through its setter marks the isset flag. Write sends the
 * list only when that flag is set and the list is non-null. Read rebuilds the list by creating and
 * reading one PlayerRecord per element that the list header declares.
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
  public class PlayerRecordList : TBase
  {
    /// <summary>
    /// Backing store for Players; while this is null the list is never written, even if the isset
    /// flag is set.
    /// </summary>
    private List<PlayerRecord> _players;

    public List<PlayerRecord> Players
    {
      get
      {
        return _players;
      }
      set
      {
        __isset.players = true;
        this._players = value;
      }
    }


    /// <summary>
    /// Presence flags: only the Players setter turns players on, so leaving the property unassigned
    /// keeps Write from emitting field 320; this class never clears the flag.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool players;
    }

    public PlayerRecordList() {
    }

    /// <summary>
    /// Reads fields until the Stop marker. ID 320 with list type replaces Players, while any other
    /// ID or a type mismatch is skipped so the read does not fail. The recursion depth is raised
    /// around the body and restored in finally, even when a nested read throws.
    /// </summary>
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
            case 320:
              if (field.Type == TType.List) {
                {
                  // A new list is allocated for each occurrence, so if field 320 is repeated only
                  // the last copy is kept.
                  Players = new List<PlayerRecord>();
                  TList _list0 = iprot.ReadListBegin();
                  // The element count comes from the list header; with count 0, Players ends up as
                  // an empty (not null) list and its flag is set.
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    PlayerRecord _elem2;
                    _elem2 = new PlayerRecord();
                    _elem2.Read(iprot);
                    Players.Add(_elem2);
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
        TStruct struc = new TStruct("PlayerRecordList");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Omits field 320 when the list is null or was never assigned through the setter; an empty
        // list is still written with a zero-count header.
        if (Players != null && __isset.players) {
          field.Name = "players";
          field.Type = TType.List;
          field.ID = 320;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, Players.Count));
            foreach (PlayerRecord _iter3 in Players)
            {
              _iter3.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // The Stop marker ends the struct; Read's loop depends on it to exit.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Appends the list through StringBuilder.Append(object), which uses List's own ToString, so
    /// element contents are not shown.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PlayerRecordList(");
      if (Players != null && __isset.players) {
        __sb.Append(", Players: ");
        __sb.Append(Players);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
