/*
 * Holds a request record with a product, current and maximum values, a creation time and an owning
 * player record. It also has an optional id, collection time and collected flag, and moves across
 * a Thrift protocol. Read accepts fields in any order, skips unknown IDs and mistyped values, and
 * reads the owner as a nested PlayerRecord. It throws INVALID_DATA when any of the five required
 * fields is missing. Write always emits the required fields and emits optional ones only when
 * their __isset flags are true; ToString mirrors that choice.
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
  public class DonationRequest : TBase
  {
    /// <summary>
    /// Backing fields for the three optional members. Each property setter raises the matching
    /// __isset flag before storing the value.
    /// </summary>
    private long _id;
    private int _collectedAt;
    private bool _isCollected;

    public long Id
    {
      get
      {
        return _id;
      }
      set
      {
        // Assigning Id, even to 0, marks it present, so Write includes field 870.
        __isset.id = true;
        this._id = value;
      }
    }

    public int Product { get; set; }

    public int CurrentValue { get; set; }

    public int MaxValue { get; set; }

    public int CreatedAt { get; set; }

    public int CollectedAt
    {
      get
      {
        return _collectedAt;
      }
      set
      {
        __isset.collectedAt = true;
        this._collectedAt = value;
      }
    }

    public bool IsCollected
    {
      get
      {
        return _isCollected;
      }
      set
      {
        __isset.isCollected = true;
        this._isCollected = value;
      }
    }

    /// <summary>
    /// Required nested struct. Write calls Owner.Write directly, so Owner must be assigned before
    /// writing.
    /// </summary>
    public PlayerRecord Owner { get; set; }


    /// <summary>
    /// Flags exist only for id, collectedAt and isCollected. The remaining members are required and
    /// have no flag.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool id;
      public bool collectedAt;
      public bool isCollected;
    }

    public DonationRequest() {
    }

    /// <summary>
    /// Sets the required members only. Id, CollectedAt and IsCollected stay unflagged, so Write
    /// leaves them out.
    /// </summary>
    public DonationRequest(int product, int currentValue, int maxValue, int createdAt, PlayerRecord owner) : this() {
      this.Product = product;
      this.CurrentValue = currentValue;
      this.MaxValue = maxValue;
      this.CreatedAt = createdAt;
      this.Owner = owner;
    }

    public void Read (TProtocol iprot)
    {
      // Depth is counted on the protocol, and the Owner read below adds its own level. The finally
      // block keeps the count balanced when an exception escapes.
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_product = false;
        bool isset_currentValue = false;
        bool isset_maxValue = false;
        bool isset_createdAt = false;
        bool isset_owner = false;
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          // Dispatch is by field ID, so wire order does not matter. Handling 877 before 876 in
          // this switch has no effect on the result.
          switch (field.ID)
          {
            case 870:
              if (field.Type == TType.I64) {
                Id = iprot.ReadI64();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 871:
              if (field.Type == TType.I32) {
                Product = iprot.ReadI32();
                isset_product = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 872:
              if (field.Type == TType.I32) {
                CurrentValue = iprot.ReadI32();
                isset_currentValue = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 873:
              if (field.Type == TType.I32) {
                MaxValue = iprot.ReadI32();
                isset_maxValue = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 874:
              if (field.Type == TType.I32) {
                CreatedAt = iprot.ReadI32();
                isset_createdAt = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 875:
              if (field.Type == TType.I32) {
                // Optional fields set no local flag. The property setter records their presence in
                // __isset instead.
                CollectedAt = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 877:
              if (field.Type == TType.Bool) {
                IsCollected = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 876:
              if (field.Type == TType.Struct) {
                // A new PlayerRecord is built for each occurrence and reads its whole struct from
                // the same protocol. Its fields are therefore consumed before this loop continues.
                Owner = new PlayerRecord();
                Owner.Read(iprot);
                isset_owner = true;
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
        // These checks run only after the stop field. A field that arrived with the wrong type
        // counts as missing, because its flag was never set.
        if (!isset_product)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_currentValue)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_maxValue)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_createdAt)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_owner)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Fields go out in ascending ID order, 870 to 877. Optional ones sit at their own IDs rather
    /// than grouped at the end, so isCollected follows owner.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("DonationRequest");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Id is optional, so field 870 is written only when flagged. A reader of an unflagged
        // record leaves Id at 0 with its flag false.
        if (__isset.id) {
          field.Name = "id";
          field.Type = TType.I64;
          field.ID = 870;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(Id);
          oprot.WriteFieldEnd();
        }
        field.Name = "product";
        field.Type = TType.I32;
        field.ID = 871;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Product);
        oprot.WriteFieldEnd();
        field.Name = "currentValue";
        field.Type = TType.I32;
        field.ID = 872;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(CurrentValue);
        oprot.WriteFieldEnd();
        field.Name = "maxValue";
        field.Type = TType.I32;
        field.ID = 873;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(MaxValue);
        oprot.WriteFieldEnd();
        field.Name = "createdAt";
        field.Type = TType.I32;
        field.ID = 874;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(CreatedAt);
        oprot.WriteFieldEnd();
        if (__isset.collectedAt) {
          field.Name = "collectedAt";
          field.Type = TType.I32;
          field.ID = 875;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(CollectedAt);
          oprot.WriteFieldEnd();
        }
        field.Name = "owner";
        field.Type = TType.Struct;
        field.ID = 876;
        oprot.WriteFieldBegin(field);
        Owner.Write(oprot);
        oprot.WriteFieldEnd();
        if (__isset.isCollected) {
          field.Name = "isCollected";
          field.Type = TType.Bool;
          field.ID = 877;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(IsCollected);
          oprot.WriteFieldEnd();
        }
        // The stop marker ends the struct so a reader's field loop terminates.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// The __first flag decides whether Product needs a leading separator. With Id flagged the text
    /// starts "DonationRequest(Id: 5, Product: …"; without it, it starts "DonationRequest(Product:
    /// …".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("DonationRequest(");
      bool __first = true;
      if (__isset.id) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Id: ");
        __sb.Append(Id);
      }
      if(!__first) { __sb.Append(", "); }
      __sb.Append("Product: ");
      __sb.Append(Product);
      __sb.Append(", CurrentValue: ");
      __sb.Append(CurrentValue);
      __sb.Append(", MaxValue: ");
      __sb.Append(MaxValue);
      __sb.Append(", CreatedAt: ");
      __sb.Append(CreatedAt);
      if (__isset.collectedAt) {
        __sb.Append(", CollectedAt: ");
        __sb.Append(CollectedAt);
      }
      if (__isset.isCollected) {
        __sb.Append(", IsCollected: ");
        __sb.Append(IsCollected);
      }
      __sb.Append(", Owner: ");
      // A null owner prints as <null> instead of being dereferenced.
      __sb.Append(Owner== null ? "<null>" : Owner.ToString());
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
