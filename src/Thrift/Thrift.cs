/*
 * Defines three serializable message structures that convert themselves to and from a Thrift
 * TProtocol stream: one network result and two offer records. Each Read loops over incoming field
 * headers until the stop marker. It dispatches on the numeric field ID and skips any field whose
 * ID is unknown or whose wire type does not match. Each Write emits fields in ascending ID order
 * and ends with a stop marker. NetworkResultData treats every field as optional and tracks
 * assignment through its Isset flags, OfferData mixes required and optional fields, and
 * OfferDataList requires all its fields and nests OfferData records.
 */
namespace Thrift {
  using System;
  using System.Collections.Generic;
  using System.Text;
  using Thrift.Protocol;

  /// <summary>
  /// Result payload whose ten fields are all optional. A field counts as present only after its
  /// property setter runs, which flips the matching flag in __isset, and Write and ToString consult
  /// those flags.
  /// </summary>
  [Serializable]
  public class NetworkResultData : TBase
  {
    /// <summary>
    /// Backing fields are reached through the properties below. Assigning a backing field directly
    /// skips the __isset flag, so Write would then omit that value.
    /// </summary>
    private int _rank;
    private List<string> _suggestions;
    private Dictionary<int, int> _reward;
    private GemPack _purchasedGemPack;
    private List<OrderData> _orders;
    private List<PortData> _ports;
    private InboxMessage _serverMessage;
    private int _serverTime;
    private Dictionary<int, int> _unusedRequirements;
    private InboxMessage _giftDialogMessage;

    public int Rank
    {
      get
      {
        return _rank;
      }
      set
      {
        // The flag is set whenever the setter runs, so even an explicitly assigned 0 counts as
        // present and will be written. A Rank never assigned is not written at all.
        __isset.rank = true;
        this._rank = value;
      }
    }

    public List<string> Suggestions
    {
      get
      {
        return _suggestions;
      }
      set
      {
        // Assigning null still sets the flag, but Write and ToString also require a non-null
        // reference, so a null list is omitted rather than written as empty.
        __isset.suggestions = true;
        this._suggestions = value;
      }
    }

    public Dictionary<int, int> Reward
    {
      get
      {
        return _reward;
      }
      set
      {
        __isset.reward = true;
        this._reward = value;
      }
    }

    public GemPack PurchasedGemPack
    {
      get
      {
        return _purchasedGemPack;
      }
      set
      {
        __isset.purchasedGemPack = true;
        this._purchasedGemPack = value;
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

    /// <summary>
    /// ServerMessage and GiftDialogMessage share the InboxMessage type but travel under different
    /// field IDs, 13 and 16.
    /// </summary>
    public InboxMessage ServerMessage
    {
      get
      {
        return _serverMessage;
      }
      set
      {
        __isset.serverMessage = true;
        this._serverMessage = value;
      }
    }

    public int ServerTime
    {
      get
      {
        return _serverTime;
      }
      set
      {
        __isset.serverTime = true;
        this._serverTime = value;
      }
    }

    public Dictionary<int, int> UnusedRequirements
    {
      get
      {
        return _unusedRequirements;
      }
      set
      {
        __isset.unusedRequirements = true;
        this._unusedRequirements = value;
      }
    }

    public InboxMessage GiftDialogMessage
    {
      get
      {
        return _giftDialogMessage;
      }
      set
      {
        __isset.giftDialogMessage = true;
        this._giftDialogMessage = value;
      }
    }


    /// <summary>
    /// Presence flags, one per optional field, all false after construction. They are public, so
    /// clearing one by hand makes Write drop that field while its value stays in memory.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool rank;
      public bool suggestions;
      public bool reward;
      public bool purchasedGemPack;
      public bool orders;
      public bool ports;
      public bool serverMessage;
      public bool serverTime;
      public bool unusedRequirements;
      public bool giftDialogMessage;
    }

    /// <summary>
    /// Leaves every field unset, so Write emits only the stop marker until properties are assigned
    /// or Read runs.
    /// </summary>
    public NetworkResultData() {
    }

    /// <summary>
    /// Fills this instance from the stream by assigning through the properties, so every field that
    /// arrives also gets its presence flag. Fields absent from the input keep whatever value and
    /// flag the object already had. A field that appears twice replaces the earlier one, since each
    /// branch builds a fresh collection or struct.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      // Paired with the decrement in finally so the protocol's depth counter stays balanced even
      // if a nested read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // The stop marker ends the struct. Every header before it carries an ID and wire type
          // that select a branch below.
          if (field.Type == TType.Stop) { 
            break;
          }
          // Case order does not matter. The IDs run from 6 to 16 with no 9, and 12 appears before
          // 10 here while Write emits it after 11.
          switch (field.ID)
          {
            case 6:
              // A known ID with the wrong wire type is skipped rather than rejected, leaving Rank
              // and its flag unchanged.
              if (field.Type == TType.I32) {
                Rank = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 7:
              if (field.Type == TType.List) {
                {
                  // The list is assigned before its elements are read, so if an element read
                  // throws, Suggestions already holds a partial list with its flag set.
                  Suggestions = new List<string>();
                  TList _list52 = iprot.ReadListBegin();
                  // The loop count comes from the list header. A count of 0 yields an empty,
                  // non-null list that Write will emit as an empty list.
                  for( int _i53 = 0; _i53 < _list52.Count; ++_i53)
                  {
                    string _elem54;
                    _elem54 = iprot.ReadString();
                    Suggestions.Add(_elem54);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 8:
              if (field.Type == TType.Map) {
                {
                  Reward = new Dictionary<int, int>();
                  TMap _map55 = iprot.ReadMapBegin();
                  for( int _i56 = 0; _i56 < _map55.Count; ++_i56)
                  {
                    int _key57;
                    int _val58;
                    _key57 = iprot.ReadI32();
                    _val58 = iprot.ReadI32();
                    // Indexer assignment lets a repeated key overwrite the earlier value. For
                    // example, pairs (3,5) then (3,7) leave Reward[3] equal to 7, so the
                    // dictionary can end up with fewer entries than the header count.
                    Reward[_key57] = _val58;
                  }
                  iprot.ReadMapEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 12:
              if (field.Type == TType.Struct) {
                // The nested struct reads its own fields and stop marker from the same stream,
                // raising the depth counter again inside its own Read.
                PurchasedGemPack = new GemPack();
                PurchasedGemPack.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 10:
              if (field.Type == TType.List) {
                {
                  Orders = new List<OrderData>();
                  TList _list59 = iprot.ReadListBegin();
                  for( int _i60 = 0; _i60 < _list59.Count; ++_i60)
                  {
                    OrderData _elem61;
                    // Each element is a fresh OrderData that reads itself in place before being
                    // appended.
                    _elem61 = new OrderData();
                    _elem61.Read(iprot);
                    Orders.Add(_elem61);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 11:
              if (field.Type == TType.List) {
                {
                  Ports = new List<PortData>();
                  TList _list62 = iprot.ReadListBegin();
                  for( int _i63 = 0; _i63 < _list62.Count; ++_i63)
                  {
                    PortData _elem64;
                    _elem64 = new PortData();
                    _elem64.Read(iprot);
                    Ports.Add(_elem64);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 13:
              if (field.Type == TType.Struct) {
                ServerMessage = new InboxMessage();
                ServerMessage.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 14:
              if (field.Type == TType.I32) {
                ServerTime = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 15:
              if (field.Type == TType.Map) {
                {
                  UnusedRequirements = new Dictionary<int, int>();
                  TMap _map65 = iprot.ReadMapBegin();
                  for( int _i66 = 0; _i66 < _map65.Count; ++_i66)
                  {
                    int _key67;
                    int _val68;
                    _key67 = iprot.ReadI32();
                    _val68 = iprot.ReadI32();
                    // Same overwrite rule as Reward: a repeated key keeps only its last value.
                    UnusedRequirements[_key67] = _val68;
                  }
                  iprot.ReadMapEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 16:
              if (field.Type == TType.Struct) {
                GiftDialogMessage = new InboxMessage();
                GiftDialogMessage.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              // Unknown IDs, including 9, are consumed whole by Skip, so input carrying additional
              // fields still parses.
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // Closes every field, including skipped ones, before the next header is read.
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        // Runs on every exit, including exceptions thrown by Skip or by nested reads.
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Emits only fields whose flag is set and, for reference types, whose value is non-null.
    /// Fields go out in ascending ID order, followed by the stop marker that Read looks for.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("NetworkResultData");
        oprot.WriteStructBegin(struc);
        // One TField is reused for every header. Each block overwrites Name, Type and ID before
        // WriteFieldBegin, so all three must be set together.
        TField field = new TField();
        // Value-type fields need only the flag, so a Rank explicitly set to 0 is still written.
        if (__isset.rank) {
          field.Name = "rank";
          field.Type = TType.I32;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Rank);
          oprot.WriteFieldEnd();
        }
        if (Suggestions != null && __isset.suggestions) {
          field.Name = "suggestions";
          field.Type = TType.List;
          field.ID = 7;
          oprot.WriteFieldBegin(field);
          {
            // The header carries the element type and count that Read uses to bound its loop.
            oprot.WriteListBegin(new TList(TType.String, Suggestions.Count));
            foreach (string _iter69 in Suggestions)
            {
              oprot.WriteString(_iter69);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (Reward != null && __isset.reward) {
          field.Name = "reward";
          field.Type = TType.Map;
          field.ID = 8;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteMapBegin(new TMap(TType.I32, TType.I32, Reward.Count));
            // Each key is written immediately before its value, matching the key-then-value reads
            // in Read. Dictionary enumeration order decides the order of pairs on the wire.
            foreach (int _iter70 in Reward.Keys)
            {
              oprot.WriteI32(_iter70);
              oprot.WriteI32(Reward[_iter70]);
            }
            oprot.WriteMapEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (Orders != null && __isset.orders) {
          field.Name = "orders";
          field.Type = TType.List;
          field.ID = 10;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, Orders.Count));
            foreach (OrderData _iter71 in Orders)
            {
              _iter71.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (Ports != null && __isset.ports) {
          field.Name = "ports";
          field.Type = TType.List;
          field.ID = 11;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, Ports.Count));
            foreach (PortData _iter72 in Ports)
            {
              _iter72.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // Placed after Ports so output stays in ascending ID order.
        if (PurchasedGemPack != null && __isset.purchasedGemPack) {
          field.Name = "purchasedGemPack";
          field.Type = TType.Struct;
          field.ID = 12;
          oprot.WriteFieldBegin(field);
          PurchasedGemPack.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (ServerMessage != null && __isset.serverMessage) {
          field.Name = "serverMessage";
          field.Type = TType.Struct;
          field.ID = 13;
          oprot.WriteFieldBegin(field);
          ServerMessage.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // ServerTime, like Rank, needs only its flag because an int cannot be null.
        if (__isset.serverTime) {
          field.Name = "serverTime";
          field.Type = TType.I32;
          field.ID = 14;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ServerTime);
          oprot.WriteFieldEnd();
        }
        if (UnusedRequirements != null && __isset.unusedRequirements) {
          field.Name = "unusedRequirements";
          field.Type = TType.Map;
          field.ID = 15;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteMapBegin(new TMap(TType.I32, TType.I32, UnusedRequirements.Count));
            foreach (int _iter73 in UnusedRequirements.Keys)
            {
              oprot.WriteI32(_iter73);
              oprot.WriteI32(UnusedRequirements[_iter73]);
            }
            oprot.WriteMapEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (GiftDialogMessage != null && __isset.giftDialogMessage) {
          field.Name = "giftDialogMessage";
          field.Type = TType.Struct;
          field.ID = 16;
          oprot.WriteFieldBegin(field);
          GiftDialogMessage.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Without this marker, a reader would take the following bytes as another field header.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Builds text such as NetworkResultData(Rank: 3, ServerTime: 100) from present fields only,
    /// with __first suppressing the separator before the first one. Collections are appended as
    /// objects, so List and Dictionary print their type names rather than their contents.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("NetworkResultData(");
      bool __first = true;
      if (__isset.rank) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Rank: ");
        __sb.Append(Rank);
      }
      if (Suggestions != null && __isset.suggestions) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Suggestions: ");
        __sb.Append(Suggestions);
      }
      if (Reward != null && __isset.reward) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Reward: ");
        __sb.Append(Reward);
      }
      if (PurchasedGemPack != null && __isset.purchasedGemPack) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("PurchasedGemPack: ");
        __sb.Append(PurchasedGemPack== null ? "<null>" : PurchasedGemPack.ToString());
      }
      if (Orders != null && __isset.orders) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Orders: ");
        __sb.Append(Orders);
      }
      if (Ports != null && __isset.ports) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Ports: ");
        __sb.Append(Ports);
      }
      if (ServerMessage != null && __isset.serverMessage) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("ServerMessage: ");
        __sb.Append(ServerMessage== null ? "<null>" : ServerMessage.ToString());
      }
      if (__isset.serverTime) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("ServerTime: ");
        __sb.Append(ServerTime);
      }
      if (UnusedRequirements != null && __isset.unusedRequirements) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("UnusedRequirements: ");
        __sb.Append(UnusedRequirements);
      }
      if (GiftDialogMessage != null && __isset.giftDialogMessage) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("GiftDialogMessage: ");
        __sb.Append(GiftDialogMessage== null ? "<null>" : GiftDialogMessage.ToString());
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

  /// <summary>
  /// Offer record with six required values (Id, Products, Cost, StartTime, Accepted, Collected)
  /// held in auto-properties without flags. It has two optional values, OwnerId and Acceptor,
  /// tracked by __isset. Read enforces the required values and Write always emits them.
  /// </summary>
  [Serializable]
  public class OfferData : TBase
  {
    private long _ownerId;
    private string _acceptor;

    /// <summary>
    /// Id has no presence flag. Only the local isset_id check in Read guarantees that it arrived.
    /// </summary>
    public long Id { get; set; }

    public long OwnerId
    {
      get
      {
        return _ownerId;
      }
      set
      {
        __isset.ownerId = true;
        this._ownerId = value;
      }
    }

    public Dictionary<int, int> Products { get; set; }

    public KeyValue Cost { get; set; }

    public int StartTime { get; set; }

    public bool Accepted { get; set; }

    public bool Collected { get; set; }

    public string Acceptor
    {
      get
      {
        return _acceptor;
      }
      set
      {
        __isset.acceptor = true;
        this._acceptor = value;
      }
    }


    /// <summary>
    /// Only the two optional fields have flags here.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool ownerId;
      public bool acceptor;
    }

    public OfferData() {
    }

    /// <summary>
    /// Sets every required value and chains to the empty constructor. OwnerId and Acceptor stay
    /// unflagged, so Write omits them unless they are assigned afterwards.
    /// </summary>
    public OfferData(long id, Dictionary<int, int> products, KeyValue cost, int startTime, bool accepted, bool collected) : this() {
      this.Id = id;
      this.Products = products;
      this.Cost = cost;
      this.StartTime = startTime;
      this.Accepted = accepted;
      this.Collected = collected;
    }

    /// <summary>
    /// Reads fields 810 to 817, recording the required ones in local flags that live only for this
    /// call. Validation runs after ReadStructEnd, so the whole struct, including its stop marker,
    /// is consumed before any exception.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_id = false;
        bool isset_products = false;
        bool isset_cost = false;
        bool isset_startTime = false;
        bool isset_accepted = false;
        bool isset_collected = false;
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
            case 810:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
                isset_id = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 811:
              if (field.Type == TType.I64) {
                // Goes through the setter, setting __isset.ownerId. A missing OwnerId is not an
                // error.
                OwnerId = iprot.ReadI64();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 812:
              if (field.Type == TType.Map) {
                {
                  Products = new Dictionary<int, int>();
                  TMap _map74 = iprot.ReadMapBegin();
                  for( int _i75 = 0; _i75 < _map74.Count; ++_i75)
                  {
                    int _key76;
                    int _val77;
                    _key76 = iprot.ReadI32();
                    _val77 = iprot.ReadI32();
                    Products[_key76] = _val77;
                  }
                  iprot.ReadMapEnd();
                }
                // An empty map still counts as present, because the flag depends only on the field
                // arriving.
                isset_products = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 813:
              if (field.Type == TType.Struct) {
                Cost = new KeyValue();
                Cost.Read(iprot);
                isset_cost = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 814:
              if (field.Type == TType.I32) {
                StartTime = iprot.ReadI32();
                isset_startTime = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 815:
              if (field.Type == TType.Bool) {
                Accepted = iprot.ReadBool();
                isset_accepted = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 816:
              if (field.Type == TType.Bool) {
                Collected = iprot.ReadBool();
                isset_collected = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 817:
              if (field.Type == TType.String) {
                Acceptor = iprot.ReadString();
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
        // Checks run in declaration order, so a struct lacking both Id and Cost reports the Id
        // failure. The exception carries only INVALID_DATA, not which field is missing, and values
        // already read stay assigned on the object.
        if (!isset_id)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_products)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_cost)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_startTime)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_accepted)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_collected)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Required fields are written unconditionally, so Products and Cost must be non-null before
    /// Write, or dereferencing them throws a NullReferenceException. OwnerId and Acceptor follow
    /// the flag rules.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("OfferData");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "id";
        field.Type = TType.I64;
        field.ID = 810;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(Id);
        oprot.WriteFieldEnd();
        if (__isset.ownerId) {
          field.Name = "ownerId";
          field.Type = TType.I64;
          field.ID = 811;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(OwnerId);
          oprot.WriteFieldEnd();
        }
        field.Name = "products";
        field.Type = TType.Map;
        field.ID = 812;
        oprot.WriteFieldBegin(field);
        {
          // Both key and value are I32, and each key is written immediately before its value.
          oprot.WriteMapBegin(new TMap(TType.I32, TType.I32, Products.Count));
          foreach (int _iter78 in Products.Keys)
          {
            oprot.WriteI32(_iter78);
            oprot.WriteI32(Products[_iter78]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
        field.Name = "cost";
        field.Type = TType.Struct;
        field.ID = 813;
        oprot.WriteFieldBegin(field);
        Cost.Write(oprot);
        oprot.WriteFieldEnd();
        field.Name = "startTime";
        field.Type = TType.I32;
        field.ID = 814;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(StartTime);
        oprot.WriteFieldEnd();
        field.Name = "accepted";
        field.Type = TType.Bool;
        field.ID = 815;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Accepted);
        oprot.WriteFieldEnd();
        field.Name = "collected";
        field.Type = TType.Bool;
        field.ID = 816;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Collected);
        oprot.WriteFieldEnd();
        // Acceptor needs both a non-null value and its flag, so assigning null yields no field
        // 817.
        if (Acceptor != null && __isset.acceptor) {
          field.Name = "acceptor";
          field.Type = TType.String;
          field.ID = 817;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Acceptor);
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
    /// Required values are always printed, and optional ones only when flagged. Every item,
    /// including the first, is preceded by a comma. Products prints as its dictionary type name,
    /// and a missing Cost prints as &lt;null&gt;.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("OfferData(");
      __sb.Append(", Id: ");
      __sb.Append(Id);
      if (__isset.ownerId) {
        __sb.Append(", OwnerId: ");
        __sb.Append(OwnerId);
      }
      __sb.Append(", Products: ");
      __sb.Append(Products);
      __sb.Append(", Cost: ");
      __sb.Append(Cost== null ? "<null>" : Cost.ToString());
      __sb.Append(", StartTime: ");
      __sb.Append(StartTime);
      __sb.Append(", Accepted: ");
      __sb.Append(Accepted);
      __sb.Append(", Collected: ");
      __sb.Append(Collected);
      if (Acceptor != null && __isset.acceptor) {
        __sb.Append(", Acceptor: ");
        __sb.Append(Acceptor);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

  /// <summary>
  /// Holds a list of OfferData plus ArrivalTime and Deadline. All three values are required and
  /// none has a presence flag.
  /// </summary>
  [Serializable]
  public class OfferDataList : TBase
  {

    public List<OfferData> Offers { get; set; }

    public int ArrivalTime { get; set; }

    public int Deadline { get; set; }

    public OfferDataList() {
    }

    /// <summary>
    /// Stores the given list reference as is, so later changes to that list show up in this object.
    /// </summary>
    public OfferDataList(List<OfferData> offers, int arrivalTime, int deadline) : this() {
      this.Offers = offers;
      this.ArrivalTime = arrivalTime;
      this.Deadline = deadline;
    }

    /// <summary>
    /// Each element is read through OfferData.Read, so one offer missing a required field throws
    /// from inside the list loop. The finally blocks at both levels still undo their depth
    /// increments.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_offers = false;
        bool isset_arrivalTime = false;
        bool isset_deadline = false;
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
            case 818:
              if (field.Type == TType.List) {
                {
                  // A new list replaces any earlier one, and an empty list still satisfies the
                  // required check below.
                  Offers = new List<OfferData>();
                  TList _list79 = iprot.ReadListBegin();
                  for( int _i80 = 0; _i80 < _list79.Count; ++_i80)
                  {
                    OfferData _elem81;
                    _elem81 = new OfferData();
                    _elem81.Read(iprot);
                    Offers.Add(_elem81);
                  }
                  iprot.ReadListEnd();
                }
                isset_offers = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 819:
              if (field.Type == TType.I32) {
                ArrivalTime = iprot.ReadI32();
                isset_arrivalTime = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 820:
              if (field.Type == TType.I32) {
                Deadline = iprot.ReadI32();
                isset_deadline = true;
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
        // Validated after the struct is fully consumed, in the order offers, arrivalTime,
        // deadline.
        if (!isset_offers)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_arrivalTime)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_deadline)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Offers must be non-null, since its Count is read unconditionally. Each element then writes
    /// its own struct, including that offer's required fields.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("OfferDataList");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "offers";
        field.Type = TType.List;
        field.ID = 818;
        oprot.WriteFieldBegin(field);
        {
          // Elements are tagged as Struct, matching the OfferData reads in Read.
          oprot.WriteListBegin(new TList(TType.Struct, Offers.Count));
          foreach (OfferData _iter82 in Offers)
          {
            _iter82.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
        field.Name = "arrivalTime";
        field.Type = TType.I32;
        field.ID = 819;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(ArrivalTime);
        oprot.WriteFieldEnd();
        field.Name = "deadline";
        field.Type = TType.I32;
        field.ID = 820;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Deadline);
        oprot.WriteFieldEnd();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Always prints all three values, each preceded by a comma. Offers shows the list's type name
    /// rather than the individual offers.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("OfferDataList(");
      __sb.Append(", Offers: ");
      __sb.Append(Offers);
      __sb.Append(", ArrivalTime: ");
      __sb.Append(ArrivalTime);
      __sb.Append(", Deadline: ");
      __sb.Append(Deadline);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
