/*
 * Holds optional profile settings (a bool, an int and a list of KeyValue entries) and moves them
 * across a Thrift protocol under field IDs 540 to 542. Setters record presence in the public Isset
 * struct. Write emits a field only when its flag is set, and the list only when it is also
 * non-null. Read fills properties through those setters, so reading and then writing reproduces
 * the fields that arrived. Unknown IDs and type mismatches are skipped rather than rejected.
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
  public class ProfileSettingsData : TBase
  {
    /// <summary>
    /// The bool reads false and the int reads 0 until assigned; the Isset flags, not these values,
    /// decide whether they are serialised.
    /// </summary>
    private bool _isFilled;
    private int _count;
    private List<KeyValue> _settingsData;

    public bool IsFilled
    {
      get
      {
        return _isFilled;
      }
      set
      {
        __isset.isFilled = true;
        this._isFilled = value;
      }
    }

    public int Count
    {
      get
      {
        return _count;
      }
      set
      {
        __isset.count = true;
        this._count = value;
      }
    }

    public List<KeyValue> SettingsData
    {
      get
      {
        return _settingsData;
      }
      set
      {
        __isset.settingsData = true;
        this._settingsData = value;
      }
    }


    /// <summary>
    /// Presence flags; for example, after reading a stream that carries only field 541, count is
    /// true and the other two stay false.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool isFilled;
      public bool count;
      public bool settingsData;
    }

    public ProfileSettingsData() {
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
            case 540:
              // If field 540 arrives with another type it is skipped, leaving IsFilled and its
              // flag untouched.
              if (field.Type == TType.Bool) {
                IsFilled = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 541:
              if (field.Type == TType.I32) {
                Count = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 542:
              if (field.Type == TType.List) {
                {
                  // The list is replaced whole on each occurrence, and each KeyValue element is
                  // read by its own Read in stream order.
                  SettingsData = new List<KeyValue>();
                  TList _list0 = iprot.ReadListBegin();
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    KeyValue _elem2;
                    _elem2 = new KeyValue();
                    _elem2.Read(iprot);
                    SettingsData.Add(_elem2);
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
        TStruct struc = new TStruct("ProfileSettingsData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Only the flag is checked, so an IsFilled of false that was explicitly assigned is still
        // written as false.
        if (__isset.isFilled) {
          field.Name = "isFilled";
          field.Type = TType.Bool;
          field.ID = 540;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(IsFilled);
          oprot.WriteFieldEnd();
        }
        if (__isset.count) {
          field.Name = "count";
          field.Type = TType.I32;
          field.ID = 541;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Count);
          oprot.WriteFieldEnd();
        }
        // The list needs both the flag and a non-null value; an empty list is sent with count 0.
        if (SettingsData != null && __isset.settingsData) {
          field.Name = "settingsData";
          field.Type = TType.List;
          field.ID = 542;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, SettingsData.Count));
            foreach (KeyValue _iter3 in SettingsData)
            {
              _iter3.Write(oprot);
            }
            oprot.WriteListEnd();
          }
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
    /// Shows flagged fields only; SettingsData appears as the List type name, not its entries.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ProfileSettingsData(");
      if (__isset.isFilled) {
        __sb.Append(", IsFilled: ");
        __sb.Append(IsFilled);
      }
      if (__isset.count) {
        __sb.Append(", Count: ");
        __sb.Append(Count);
      }
      if (SettingsData != null && __isset.settingsData) {
        __sb.Append(", SettingsData: ");
        __sb.Append(SettingsData);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
