/*
 * Holds loaded state as one Thrift struct of 29 optional fields, IDs 500 to 528: ints, longs,
 * bools, strings, an int-to-int map, a string list, lists of nested structs and one nested struct.
 * Each property setter stores its value and raises a flag in __isset. Read walks the incoming
 * fields, assigns each recognized one through its setter and hands nested structs to their own
 * Read on the same protocol. Write sends only flagged fields, and reference-typed ones only when
 * non-null; ToString follows the same presence rules.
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
  /// The private fields below hold the data, but only property setters raise presence flags, so
  /// assigning a backing field directly inside the class would leave it out of Write.
  /// </summary>
  [Serializable]
  public class LoadData : TBase
  {
    private long _id;
    private string _name;
    private int _pearl;
    private int _money;
    private int _level;
    private int _xp;
    private int _rank;
    private string _countryCode;
    private int _dailyRewardIteration;
    private int _dailyRewardLastCollected;
    private int _likesReceivedTotal;
    private int _likesReceivedSinceLastLoad;
    private bool _didILikeThisCity;
    private int _leaguePoints;
    private int _currentLeague;
    private string _currentEventName;
    private int _promotionGroup;
    private bool _usedInvitationCode;
    private int _invitationCode;
    private int _removedExtension;
    /// <summary>
    /// Null until field 520 is read or Storage is assigned; Write and ToString check for null
    /// before use.
    /// </summary>
    private Dictionary<int, int> _storage;
    private List<OrderData> _orders;
    private long _lastSequenceNumber;
    private List<string> _purchasedSingleUseBundles;
    private long _uncollectedCoopRewardPoint;
    /// <summary>
    /// Nested struct, read and written through its own Read and Write methods on the same protocol.
    /// </summary>
    private ProfileSettingsData _settingsData;
    private List<BuildingData> _buildings;
    private List<PortData> _ports;
    private List<FactoryData> _factories;

    /// <summary>
    /// Every property below repeats this shape: the getter returns the field and the setter stores
    /// the value and raises its flag. Write tests the flag, not the value, so Id explicitly set to
    /// 0 is sent while an untouched Id is omitted.
    /// </summary>
    public long Id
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

    public string Name
    {
      get
      {
        return _name;
      }
      // Setting null still raises the flag; Write and ToString additionally require a non-null
      // Name, so null never reaches the protocol.
      set
      {
        __isset.name = true;
        this._name = value;
      }
    }

    public int Pearl
    {
      get
      {
        return _pearl;
      }
      set
      {
        __isset.pearl = true;
        this._pearl = value;
      }
    }

    public int Money
    {
      get
      {
        return _money;
      }
      set
      {
        __isset.money = true;
        this._money = value;
      }
    }

    public int Level
    {
      get
      {
        return _level;
      }
      set
      {
        __isset.level = true;
        this._level = value;
      }
    }

    public int Xp
    {
      get
      {
        return _xp;
      }
      set
      {
        __isset.xp = true;
        this._xp = value;
      }
    }

    public int Rank
    {
      get
      {
        return _rank;
      }
      set
      {
        __isset.rank = true;
        this._rank = value;
      }
    }

    public string CountryCode
    {
      get
      {
        return _countryCode;
      }
      set
      {
        __isset.countryCode = true;
        this._countryCode = value;
      }
    }

    public int DailyRewardIteration
    {
      get
      {
        return _dailyRewardIteration;
      }
      set
      {
        __isset.dailyRewardIteration = true;
        this._dailyRewardIteration = value;
      }
    }

    public int DailyRewardLastCollected
    {
      get
      {
        return _dailyRewardLastCollected;
      }
      set
      {
        __isset.dailyRewardLastCollected = true;
        this._dailyRewardLastCollected = value;
      }
    }

    public int LikesReceivedTotal
    {
      get
      {
        return _likesReceivedTotal;
      }
      set
      {
        __isset.likesReceivedTotal = true;
        this._likesReceivedTotal = value;
      }
    }

    public int LikesReceivedSinceLastLoad
    {
      get
      {
        return _likesReceivedSinceLastLoad;
      }
      set
      {
        __isset.likesReceivedSinceLastLoad = true;
        this._likesReceivedSinceLastLoad = value;
      }
    }

    /// <summary>
    /// An unset bool reads as false, the same as one set to false; only the flag tells the two
    /// apart for Write.
    /// </summary>
    public bool DidILikeThisCity
    {
      get
      {
        return _didILikeThisCity;
      }
      set
      {
        __isset.didILikeThisCity = true;
        this._didILikeThisCity = value;
      }
    }

    public int LeaguePoints
    {
      get
      {
        return _leaguePoints;
      }
      set
      {
        __isset.leaguePoints = true;
        this._leaguePoints = value;
      }
    }

    public int CurrentLeague
    {
      get
      {
        return _currentLeague;
      }
      set
      {
        __isset.currentLeague = true;
        this._currentLeague = value;
      }
    }

    public string CurrentEventName
    {
      get
      {
        return _currentEventName;
      }
      set
      {
        __isset.currentEventName = true;
        this._currentEventName = value;
      }
    }

    public int PromotionGroup
    {
      get
      {
        return _promotionGroup;
      }
      set
      {
        __isset.promotionGroup = true;
        this._promotionGroup = value;
      }
    }

    public bool UsedInvitationCode
    {
      get
      {
        return _usedInvitationCode;
      }
      set
      {
        __isset.usedInvitationCode = true;
        this._usedInvitationCode = value;
      }
    }

    public int InvitationCode
    {
      get
      {
        return _invitationCode;
      }
      set
      {
        __isset.invitationCode = true;
        this._invitationCode = value;
      }
    }

    public int RemovedExtension
    {
      get
      {
        return _removedExtension;
      }
      set
      {
        __isset.removedExtension = true;
        this._removedExtension = value;
      }
    }

    /// <summary>
    /// The getter returns the dictionary itself, so entries added through it after assignment are
    /// included in the next Write as long as the flag is raised.
    /// </summary>
    public Dictionary<int, int> Storage
    {
      get
      {
        return _storage;
      }
      set
      {
        __isset.storage = true;
        this._storage = value;
      }
    }

    public List<OrderData> Orders
    {
      get
      {
        return _orders;
      }
      set
      {
        __isset.orders = true;
        this._orders = value;
      }
    }

    public long LastSequenceNumber
    {
      get
      {
        return _lastSequenceNumber;
      }
      set
      {
        __isset.lastSequenceNumber = true;
        this._lastSequenceNumber = value;
      }
    }

    public List<string> PurchasedSingleUseBundles
    {
      get
      {
        return _purchasedSingleUseBundles;
      }
      set
      {
        __isset.purchasedSingleUseBundles = true;
        this._purchasedSingleUseBundles = value;
      }
    }

    public long UncollectedCoopRewardPoint
    {
      get
      {
        return _uncollectedCoopRewardPoint;
      }
      set
      {
        __isset.uncollectedCoopRewardPoint = true;
        this._uncollectedCoopRewardPoint = value;
      }
    }

    public ProfileSettingsData SettingsData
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

    public List<BuildingData> Buildings
    {
      get
      {
        return _buildings;
      }
      set
      {
        __isset.buildings = true;
        this._buildings = value;
      }
    }

    public List<PortData> Ports
    {
      get
      {
        return _ports;
      }
      set
      {
        __isset.ports = true;
        this._ports = value;
      }
    }

    public List<FactoryData> Factories
    {
      get
      {
        return _factories;
      }
      set
      {
        __isset.factories = true;
        this._factories = value;
      }
    }


    /// <summary>
    /// One flag per property, 29 in all. It is a public struct field, so a caller can clear one in
    /// place, e.g. __isset.money = false, which drops Money from the next Write while Money still
    /// holds its number.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool id;
      public bool name;
      public bool pearl;
      public bool money;
      public bool level;
      public bool xp;
      public bool rank;
      public bool countryCode;
      public bool dailyRewardIteration;
      public bool dailyRewardLastCollected;
      public bool likesReceivedTotal;
      public bool likesReceivedSinceLastLoad;
      public bool didILikeThisCity;
      public bool leaguePoints;
      public bool currentLeague;
      public bool currentEventName;
      public bool promotionGroup;
      public bool usedInvitationCode;
      public bool invitationCode;
      public bool removedExtension;
      public bool storage;
      public bool orders;
      public bool lastSequenceNumber;
      public bool purchasedSingleUseBundles;
      public bool uncollectedCoopRewardPoint;
      public bool settingsData;
      public bool buildings;
      public bool ports;
      public bool factories;
    }

    /// <summary>
    /// Every flag starts false and every reference field null, so a new instance writes only the
    /// struct frame and stop marker.
    /// </summary>
    public LoadData() {
    }

    public void Read (TProtocol iprot)
    {
      // Paired with the decrement in finally so the protocol's depth count is restored on every
      // exit, including a throw from a nested element's Read.
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          // The loop runs until the stop marker, so fields may arrive in any order and fields
          // absent from the stream leave their properties untouched.
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          // Each case requires the expected wire type before reading; otherwise the field's bytes
          // are skipped.
          switch (field.ID)
          {
            case 500:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // An empty string is a present value here and raises the Name flag like any other
            // string.
            case 501:
              if (field.Type == TType.String) {
                Name = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 502:
              if (field.Type == TType.I32) {
                Pearl = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 503:
              if (field.Type == TType.I32) {
                Money = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 504:
              if (field.Type == TType.I32) {
                Level = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 505:
              if (field.Type == TType.I32) {
                Xp = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 506:
              if (field.Type == TType.I32) {
                Rank = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 507:
              if (field.Type == TType.String) {
                CountryCode = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 508:
              if (field.Type == TType.I32) {
                DailyRewardIteration = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 509:
              if (field.Type == TType.I32) {
                DailyRewardLastCollected = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 510:
              if (field.Type == TType.I32) {
                LikesReceivedTotal = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 511:
              if (field.Type == TType.I32) {
                LikesReceivedSinceLastLoad = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 512:
              // Fields 512 and 517 are accepted only as Bool; the same value sent as an I32 would
              // be skipped.
              if (field.Type == TType.Bool) {
                DidILikeThisCity = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 513:
              if (field.Type == TType.I32) {
                LeaguePoints = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 514:
              if (field.Type == TType.I32) {
                CurrentLeague = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 515:
              if (field.Type == TType.String) {
                CurrentEventName = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 516:
              if (field.Type == TType.I32) {
                PromotionGroup = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 517:
              if (field.Type == TType.Bool) {
                UsedInvitationCode = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 518:
              if (field.Type == TType.I32) {
                InvitationCode = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 519:
              if (field.Type == TType.I32) {
                RemovedExtension = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 520:
              // The map replaces any existing Storage outright; pairs from an earlier Read or
              // assignment are not merged.
              if (field.Type == TType.Map) {
                {
                  Storage = new Dictionary<int, int>();
                  // Only the count from the map header is used; keys and values are then read as
                  // I32.
                  TMap _map0 = iprot.ReadMapBegin();
                  // A count of 0 leaves an empty, non-null dictionary with its flag raised, which
                  // Write will send back as an empty map.
                  for( int _i1 = 0; _i1 < _map0.Count; ++_i1)
                  {
                    int _key2;
                    int _val3;
                    _key2 = iprot.ReadI32();
                    _val3 = iprot.ReadI32();
                    // Indexer assignment lets a repeated key overwrite: pairs (7,1) then (7,3)
                    // leave Storage[7] = 3 and one entry, not two.
                    Storage[_key2] = _val3;
                  }
                  iprot.ReadMapEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 521:
              if (field.Type == TType.List) {
                {
                  // A fresh list replaces any previous Orders, so a second Read does not append to
                  // the first.
                  Orders = new List<OrderData>();
                  // The list header supplies the element count; a count of 0 still yields an empty
                  // list with the Orders flag set.
                  TList _list4 = iprot.ReadListBegin();
                  for( int _i5 = 0; _i5 < _list4.Count; ++_i5)
                  {
                    OrderData _elem6;
                    _elem6 = new OrderData();
                    // Each element reads its own struct from the same protocol, consuming its
                    // bytes through its own stop marker before the next element starts.
                    _elem6.Read(iprot);
                    Orders.Add(_elem6);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 522:
              if (field.Type == TType.I64) {
                LastSequenceNumber = iprot.ReadI64();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 523:
              if (field.Type == TType.List) {
                {
                  // Strings are appended in wire order and duplicates are kept, unlike repeated
                  // keys in Storage.
                  PurchasedSingleUseBundles = new List<string>();
                  TList _list7 = iprot.ReadListBegin();
                  for( int _i8 = 0; _i8 < _list7.Count; ++_i8)
                  {
                    string _elem9;
                    _elem9 = iprot.ReadString();
                    PurchasedSingleUseBundles.Add(_elem9);
                  }
                  // ReadListEnd closes the list framing before ReadFieldEnd closes the field.
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 524:
              if (field.Type == TType.I64) {
                UncollectedCoopRewardPoint = iprot.ReadI64();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 525:
              if (field.Type == TType.Struct) {
                // A new instance is created before reading, so any SettingsData object held
                // elsewhere is not changed; the property simply points to the new one.
                SettingsData = new ProfileSettingsData();
                SettingsData.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 526:
              if (field.Type == TType.List) {
                {
                  // Buildings, Ports and Factories follow the same pattern as Orders: a new list,
                  // one nested Read per element, then the list end.
                  Buildings = new List<BuildingData>();
                  TList _list13 = iprot.ReadListBegin();
                  for( int _i14 = 0; _i14 < _list13.Count; ++_i14)
                  {
                    BuildingData _elem15;
                    _elem15 = new BuildingData();
                    _elem15.Read(iprot);
                    Buildings.Add(_elem15);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 527:
              if (field.Type == TType.List) {
                {
                  Ports = new List<PortData>();
                  TList _list16 = iprot.ReadListBegin();
                  for( int _i17 = 0; _i17 < _list16.Count; ++_i17)
                  {
                    PortData _elem18;
                    _elem18 = new PortData();
                    _elem18.Read(iprot);
                    Ports.Add(_elem18);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 528:
              if (field.Type == TType.List) {
                {
                  Factories = new List<FactoryData>();
                  TList _list21 = iprot.ReadListBegin();
                  for( int _i22 = 0; _i22 < _list21.Count; ++_i22)
                  {
                    FactoryData _elem23;
                    _elem23 = new FactoryData();
                    _elem23.Read(iprot);
                    Factories.Add(_elem23);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // IDs outside 500 to 528 are skipped whole, nested containers included, so extra
            // fields in the stream do not stop the read.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // ReadFieldEnd closes every field, handled or skipped, before the next header is read.
          iprot.ReadFieldEnd();
        }
        // ReadStructEnd closes the frame opened by ReadStructBegin once the stop marker has ended
        // the loop.
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Fields are written in ascending ID order, 500 to 528, each only when its flag is raised;
    /// strings, collections and SettingsData also need a non-null value.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("LoadData");
        oprot.WriteStructBegin(struc);
        // One TField is reused; Name, Type and ID are overwritten before each WriteFieldBegin.
        TField field = new TField();
        // Id is a value type, so its flag alone decides whether it is written.
        if (__isset.id) {
          field.Name = "id";
          field.Type = TType.I64;
          field.ID = 500;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(Id);
          oprot.WriteFieldEnd();
        }
        if (Name != null && __isset.name) {
          field.Name = "name";
          field.Type = TType.String;
          field.ID = 501;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Name);
          oprot.WriteFieldEnd();
        }
        if (__isset.pearl) {
          field.Name = "pearl";
          field.Type = TType.I32;
          field.ID = 502;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Pearl);
          oprot.WriteFieldEnd();
        }
        if (__isset.money) {
          field.Name = "money";
          field.Type = TType.I32;
          field.ID = 503;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Money);
          oprot.WriteFieldEnd();
        }
        if (__isset.level) {
          field.Name = "level";
          field.Type = TType.I32;
          field.ID = 504;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Level);
          oprot.WriteFieldEnd();
        }
        if (__isset.xp) {
          field.Name = "xp";
          field.Type = TType.I32;
          field.ID = 505;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Xp);
          oprot.WriteFieldEnd();
        }
        if (__isset.rank) {
          field.Name = "rank";
          field.Type = TType.I32;
          field.ID = 506;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Rank);
          oprot.WriteFieldEnd();
        }
        // CountryCode, like every string field here, needs a non-null value in addition to its
        // flag.
        if (CountryCode != null && __isset.countryCode) {
          field.Name = "countryCode";
          field.Type = TType.String;
          field.ID = 507;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(CountryCode);
          oprot.WriteFieldEnd();
        }
        if (__isset.dailyRewardIteration) {
          field.Name = "dailyRewardIteration";
          field.Type = TType.I32;
          field.ID = 508;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(DailyRewardIteration);
          oprot.WriteFieldEnd();
        }
        if (__isset.dailyRewardLastCollected) {
          field.Name = "dailyRewardLastCollected";
          field.Type = TType.I32;
          field.ID = 509;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(DailyRewardLastCollected);
          oprot.WriteFieldEnd();
        }
        if (__isset.likesReceivedTotal) {
          field.Name = "likesReceivedTotal";
          field.Type = TType.I32;
          field.ID = 510;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(LikesReceivedTotal);
          oprot.WriteFieldEnd();
        }
        if (__isset.likesReceivedSinceLastLoad) {
          field.Name = "likesReceivedSinceLastLoad";
          field.Type = TType.I32;
          field.ID = 511;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(LikesReceivedSinceLastLoad);
          oprot.WriteFieldEnd();
        }
        // Bools go out under field type Bool with WriteBool, matching the Bool check in Read's
        // case 512.
        if (__isset.didILikeThisCity) {
          field.Name = "didILikeThisCity";
          field.Type = TType.Bool;
          field.ID = 512;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(DidILikeThisCity);
          oprot.WriteFieldEnd();
        }
        if (__isset.leaguePoints) {
          field.Name = "leaguePoints";
          field.Type = TType.I32;
          field.ID = 513;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(LeaguePoints);
          oprot.WriteFieldEnd();
        }
        if (__isset.currentLeague) {
          field.Name = "currentLeague";
          field.Type = TType.I32;
          field.ID = 514;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(CurrentLeague);
          oprot.WriteFieldEnd();
        }
        if (CurrentEventName != null && __isset.currentEventName) {
          field.Name = "currentEventName";
          field.Type = TType.String;
          field.ID = 515;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(CurrentEventName);
          oprot.WriteFieldEnd();
        }
        if (__isset.promotionGroup) {
          field.Name = "promotionGroup";
          field.Type = TType.I32;
          field.ID = 516;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(PromotionGroup);
          oprot.WriteFieldEnd();
        }
        if (__isset.usedInvitationCode) {
          field.Name = "usedInvitationCode";
          field.Type = TType.Bool;
          field.ID = 517;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(UsedInvitationCode);
          oprot.WriteFieldEnd();
        }
        if (__isset.invitationCode) {
          field.Name = "invitationCode";
          field.Type = TType.I32;
          field.ID = 518;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(InvitationCode);
          oprot.WriteFieldEnd();
        }
        if (__isset.removedExtension) {
          field.Name = "removedExtension";
          field.Type = TType.I32;
          field.ID = 519;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(RemovedExtension);
          oprot.WriteFieldEnd();
        }
        // An empty dictionary passes this test and is written as a map of 0 pairs.
        if (Storage != null && __isset.storage) {
          field.Name = "storage";
          field.Type = TType.Map;
          field.ID = 520;
          oprot.WriteFieldBegin(field);
          {
            // The header declares I32 keys, I32 values and the pair count, so the loop must emit
            // exactly Count pairs: 3 entries give a header of 3 followed by six I32 values
            // alternating key and value.
            oprot.WriteMapBegin(new TMap(TType.I32, TType.I32, Storage.Count));
            // Pairs are emitted in the dictionary's enumeration order, with each value looked up
            // by its key.
            foreach (int _iter10 in Storage.Keys)
            {
              oprot.WriteI32(_iter10);
              oprot.WriteI32(Storage[_iter10]);
            }
            oprot.WriteMapEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (Orders != null && __isset.orders) {
          field.Name = "orders";
          field.Type = TType.List;
          field.ID = 521;
          oprot.WriteFieldBegin(field);
          {
            // The element type is Struct, so a reader expects each element to be a complete nested
            // struct ending in its own stop marker.
            oprot.WriteListBegin(new TList(TType.Struct, Orders.Count));
            foreach (OrderData _iter11 in Orders)
            {
              // Each element writes itself to the same protocol, directly after the list header or
              // the previous element.
              _iter11.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // LastSequenceNumber is 64-bit and goes out with WriteI64, matching its I64 case in Read.
        if (__isset.lastSequenceNumber) {
          field.Name = "lastSequenceNumber";
          field.Type = TType.I64;
          field.ID = 522;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(LastSequenceNumber);
          oprot.WriteFieldEnd();
        }
        if (PurchasedSingleUseBundles != null && __isset.purchasedSingleUseBundles) {
          field.Name = "purchasedSingleUseBundles";
          field.Type = TType.List;
          field.ID = 523;
          oprot.WriteFieldBegin(field);
          {
            // The count is taken before the loop, so the list must stay unchanged while it is
            // being written; a foreach over a modified List throws.
            oprot.WriteListBegin(new TList(TType.String, PurchasedSingleUseBundles.Count));
            foreach (string _iter12 in PurchasedSingleUseBundles)
            {
              oprot.WriteString(_iter12);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (__isset.uncollectedCoopRewardPoint) {
          field.Name = "uncollectedCoopRewardPoint";
          field.Type = TType.I64;
          field.ID = 524;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(UncollectedCoopRewardPoint);
          oprot.WriteFieldEnd();
        }
        // SettingsData needs a non-null instance as well as its flag.
        if (SettingsData != null && __isset.settingsData) {
          field.Name = "settingsData";
          field.Type = TType.Struct;
          field.ID = 525;
          oprot.WriteFieldBegin(field);
          // The nested struct writes its own frame and stop marker inside this field.
          SettingsData.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (Buildings != null && __isset.buildings) {
          field.Name = "buildings";
          field.Type = TType.List;
          field.ID = 526;
          oprot.WriteFieldBegin(field);
          {
            // Buildings, Ports and Factories mirror Orders: a Struct-typed list header with the
            // element count, then each element's own Write.
            oprot.WriteListBegin(new TList(TType.Struct, Buildings.Count));
            foreach (BuildingData _iter19 in Buildings)
            {
              _iter19.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (Ports != null && __isset.ports) {
          field.Name = "ports";
          field.Type = TType.List;
          field.ID = 527;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, Ports.Count));
            foreach (PortData _iter20 in Ports)
            {
              _iter20.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // Factories is the last field, ID 528, written just before the stop marker.
        if (Factories != null && __isset.factories) {
          field.Name = "factories";
          field.Type = TType.List;
          field.ID = 528;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, Factories.Count));
            foreach (FactoryData _iter24 in Factories)
            {
              _iter24.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // The stop marker ends the field list; Read's loop relies on it to exit.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        // Runs even if a nested Write throws, keeping the protocol's depth count balanced.
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Appends ", Name: value" for each present field in ID order, starting right after the opening
    /// parenthesis, e.g. only Level 12 and Money 300 set gives "LoadData(, Money: 300, Level: 12)".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("LoadData(");
      if (__isset.id) {
        __sb.Append(", Id: ");
        __sb.Append(Id);
      }
      if (Name != null && __isset.name) {
        __sb.Append(", Name: ");
        __sb.Append(Name);
      }
      if (__isset.pearl) {
        __sb.Append(", Pearl: ");
        __sb.Append(Pearl);
      }
      if (__isset.money) {
        __sb.Append(", Money: ");
        __sb.Append(Money);
      }
      if (__isset.level) {
        __sb.Append(", Level: ");
        __sb.Append(Level);
      }
      if (__isset.xp) {
        __sb.Append(", Xp: ");
        __sb.Append(Xp);
      }
      if (__isset.rank) {
        __sb.Append(", Rank: ");
        __sb.Append(Rank);
      }
      if (CountryCode != null && __isset.countryCode) {
        __sb.Append(", CountryCode: ");
        __sb.Append(CountryCode);
      }
      if (__isset.dailyRewardIteration) {
        __sb.Append(", DailyRewardIteration: ");
        __sb.Append(DailyRewardIteration);
      }
      if (__isset.dailyRewardLastCollected) {
        __sb.Append(", DailyRewardLastCollected: ");
        __sb.Append(DailyRewardLastCollected);
      }
      if (__isset.likesReceivedTotal) {
        __sb.Append(", LikesReceivedTotal: ");
        __sb.Append(LikesReceivedTotal);
      }
      if (__isset.likesReceivedSinceLastLoad) {
        __sb.Append(", LikesReceivedSinceLastLoad: ");
        __sb.Append(LikesReceivedSinceLastLoad);
      }
      if (__isset.didILikeThisCity) {
        __sb.Append(", DidILikeThisCity: ");
        __sb.Append(DidILikeThisCity);
      }
      if (__isset.leaguePoints) {
        __sb.Append(", LeaguePoints: ");
        __sb.Append(LeaguePoints);
      }
      if (__isset.currentLeague) {
        __sb.Append(", CurrentLeague: ");
        __sb.Append(CurrentLeague);
      }
      if (CurrentEventName != null && __isset.currentEventName) {
        __sb.Append(", CurrentEventName: ");
        __sb.Append(CurrentEventName);
      }
      if (__isset.promotionGroup) {
        __sb.Append(", PromotionGroup: ");
        __sb.Append(PromotionGroup);
      }
      if (__isset.usedInvitationCode) {
        __sb.Append(", UsedInvitationCode: ");
        __sb.Append(UsedInvitationCode);
      }
      if (__isset.invitationCode) {
        __sb.Append(", InvitationCode: ");
        __sb.Append(InvitationCode);
      }
      if (__isset.removedExtension) {
        __sb.Append(", RemovedExtension: ");
        __sb.Append(RemovedExtension);
      }
      // Collections are appended as objects, so their own ToString supplies the text; for
      // Dictionary and List that is the type name, not the entries.
      if (Storage != null && __isset.storage) {
        __sb.Append(", Storage: ");
        __sb.Append(Storage);
      }
      if (Orders != null && __isset.orders) {
        __sb.Append(", Orders: ");
        __sb.Append(Orders);
      }
      if (__isset.lastSequenceNumber) {
        __sb.Append(", LastSequenceNumber: ");
        __sb.Append(LastSequenceNumber);
      }
      if (PurchasedSingleUseBundles != null && __isset.purchasedSingleUseBundles) {
        __sb.Append(", PurchasedSingleUseBundles: ");
        __sb.Append(PurchasedSingleUseBundles);
      }
      if (__isset.uncollectedCoopRewardPoint) {
        __sb.Append(", UncollectedCoopRewardPoint: ");
        __sb.Append(UncollectedCoopRewardPoint);
      }
      if (SettingsData != null && __isset.settingsData) {
        __sb.Append(", SettingsData: ");
        // The nested struct contributes its own ToString text, so its fields follow the same
        // presence rules inside.
        __sb.Append(SettingsData== null ? "<null>" : SettingsData.ToString());
      }
      if (Buildings != null && __isset.buildings) {
        __sb.Append(", Buildings: ");
        __sb.Append(Buildings);
      }
      if (Ports != null && __isset.ports) {
        __sb.Append(", Ports: ");
        __sb.Append(Ports);
      }
      if (Factories != null && __isset.factories) {
        __sb.Append(", Factories: ");
        __sb.Append(Factories);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
