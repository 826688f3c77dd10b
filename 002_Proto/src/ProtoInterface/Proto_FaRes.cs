/*
 * Holds one protobuf message with six scalar fields and one nested Proto_MsgResInfo, and converts
 * it to and from the protobuf binary format. WriteTo emits only fields that differ from their
 * default (0, false or null), in ascending field-number order. CalculateSize must add up the same
 * bytes so a caller can size a buffer before writing. MergeFrom(CodedInputStream) reads tags until
 * the input ends; scalars keep the last value read and nested data is merged in place. Tags it
 * does not know are kept in _unknownFields and written back out. Clone, Equals and GetHashCode
 * treat the nested message by value.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Proto.ProtoInterface {

  #region Messages
  public sealed class Proto_FaRes : pb::IMessage<Proto_FaRes> {
    /// <summary>
    /// One parser is shared by all callers; its factory makes an empty instance for each parse,
    /// which MergeFrom then fills from the input.
    /// </summary>
    private static readonly pb::MessageParser<Proto_FaRes> _parser = new pb::MessageParser<Proto_FaRes>(() => new Proto_FaRes());
    /// <summary>
    /// Stays null until an unrecognised tag is read or merged in; Equals, GetHashCode, WriteTo and
    /// CalculateSize all include it when present.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Proto_FaRes> Parser { get { return _parser; } }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 selects the first message type of the descriptor held by ProtoFaResReflection.
      get { return global::Proto.ProtoInterface.ProtoFaResReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Proto_FaRes() {
    }

    /// <summary>
    /// Copies the scalars and the unknown-field set and clones MsgResInfo, so editing the copy's
    /// nested message never changes the source; a null nested message stays null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Proto_FaRes(Proto_FaRes other) : this() {
      userIndex_ = other.userIndex_;
      getItem_ = other.getItem_;
      gHH_ = other.gHH_;
      faIndex_ = other.faIndex_;
      insertIndex_ = other.insertIndex_;
      MsgResInfo = other.msgResInfo_ != null ? other.MsgResInfo.Clone() : null;
      timeTick_ = other.timeTick_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Proto_FaRes Clone() {
      return new Proto_FaRes(this);
    }

    /// <summary>Field number for the "UserIndex" field.</summary>
    public const int UserIndexFieldNumber = 1;
    private int userIndex_;
    /// <summary>
    /// 谁进行放的操作
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int UserIndex {
      get { return userIndex_; }
      set {
        userIndex_ = value;
      }
    }

    /// <summary>Field number for the "GetItem" field.</summary>
    public const int GetItemFieldNumber = 2;
    private int getItem_;
    /// <summary>
    /// 放了谁的
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int GetItem {
      get { return getItem_; }
      set {
        getItem_ = value;
      }
    }

    /// <summary>Field number for the "GHH" field.</summary>
    public const int GHHFieldNumber = 3;
    private bool gHH_;
    /// <summary>
    /// 表示是不是杠是胡，一样的原理
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool GHH {
      get { return gHH_; }
      set {
        gHH_ = value;
      }
    }

    /// <summary>Field number for the "FaIndex" field.</summary>
    public const int FaIndexFieldNumber = 4;
    private int faIndex_;
    /// <summary>
    /// 放了哪个牌
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int FaIndex {
      get { return faIndex_; }
      set {
        faIndex_ = value;
      }
    }

    /// <summary>Field number for the "InsertIndex" field.</summary>
    public const int InsertIndexFieldNumber = 5;
    private int insertIndex_;
    /// <summary>
    /// 在玩家手描哪个地方插入
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int InsertIndex {
      get { return insertIndex_; }
      set {
        insertIndex_ = value;
      }
    }

    /// <summary>Field number for the "MsgResInfo" field.</summary>
    public const int MsgResInfoFieldNumber = 6;
    /// <summary>
    /// Null means the field is absent; unlike the scalar fields, an empty nested message is still
    /// written, hashed and compared as present.
    /// </summary>
    private global::Proto.ProtoInterface.Proto_MsgResInfo msgResInfo_;
    /// <summary>
    /// 如果算分了，就会有一个td这个
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Proto.ProtoInterface.Proto_MsgResInfo MsgResInfo {
      get { return msgResInfo_; }
      set {
        msgResInfo_ = value;
      }
    }

    /// <summary>Field number for the "TimeTick" field.</summary>
    public const int TimeTickFieldNumber = 7;
    private long timeTick_;
    /// <summary>
    /// 计时器时间
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long TimeTick {
      get { return timeTick_; }
      set {
        timeTick_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Proto_FaRes);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Proto_FaRes other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (UserIndex != other.UserIndex) return false;
      if (GetItem != other.GetItem) return false;
      if (GHH != other.GHH) return false;
      if (FaIndex != other.FaIndex) return false;
      if (InsertIndex != other.InsertIndex) return false;
      // object.Equals treats two nulls as equal, and a null against an empty Proto_MsgResInfo as
      // different.
      if (!object.Equals(MsgResInfo, other.MsgResInfo)) return false;
      if (TimeTick != other.TimeTick) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields, so defaults leave the hash unchanged and
      // equal instances hash alike; for example, UserIndex 0 and GetItem 3 give 1 ^ 3 = 2.
      int hash = 1;
      if (UserIndex != 0) hash ^= UserIndex.GetHashCode();
      if (GetItem != 0) hash ^= GetItem.GetHashCode();
      if (GHH != false) hash ^= GHH.GetHashCode();
      if (FaIndex != 0) hash ^= FaIndex.GetHashCode();
      if (InsertIndex != 0) hash ^= InsertIndex.GetHashCode();
      if (msgResInfo_ != null) hash ^= MsgResInfo.GetHashCode();
      if (TimeTick != 0L) hash ^= TimeTick.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Each raw tag is the field number shifted left three bits, OR the wire type: 8 is field 1
      // with wire type 0 (varint). SInt32 uses zigzag encoding, so -1 goes out as 1 and 1 as 2,
      // which keeps small negative values to one byte.
      if (UserIndex != 0) {
        output.WriteRawTag(8);
        output.WriteSInt32(UserIndex);
      }
      if (GetItem != 0) {
        output.WriteRawTag(16);
        output.WriteSInt32(GetItem);
      }
      if (GHH != false) {
        output.WriteRawTag(24);
        output.WriteBool(GHH);
      }
      if (FaIndex != 0) {
        output.WriteRawTag(32);
        output.WriteSInt32(FaIndex);
      }
      if (InsertIndex != 0) {
        output.WriteRawTag(40);
        output.WriteSInt32(InsertIndex);
      }
      if (msgResInfo_ != null) {
        // Tag 50 is field 6 with wire type 2 (length-delimited); WriteMessage writes the nested
        // message's length before its bytes.
        output.WriteRawTag(50);
        output.WriteMessage(MsgResInfo);
      }
      if (TimeTick != 0L) {
        output.WriteRawTag(56);
        output.WriteSInt64(TimeTick);
      }
      // Unknown fields go last, after the known ones, so data this class cannot interpret survives
      // a round trip.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must count exactly the bytes WriteTo emits; every tag here is one byte because all field
      // numbers are below 16. For UserIndex -1, zigzag gives 1, so one value byte plus one tag
      // byte makes 2.
      int size = 0;
      if (UserIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(UserIndex);
      }
      if (GetItem != 0) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(GetItem);
      }
      if (GHH != false) {
        // A bool varint is always a single byte, so no size computation is needed.
        size += 1 + 1;
      }
      if (FaIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(FaIndex);
      }
      if (InsertIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(InsertIndex);
      }
      if (msgResInfo_ != null) {
        // ComputeMessageSize includes the length prefix as well as the nested message body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MsgResInfo);
      }
      if (TimeTick != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeSInt64Size(TimeTick);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Copies only non-default values from other, so merging can never reset a field to 0 or false;
    /// a null other is ignored.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Proto_FaRes other) {
      if (other == null) {
        return;
      }
      if (other.UserIndex != 0) {
        UserIndex = other.UserIndex;
      }
      if (other.GetItem != 0) {
        GetItem = other.GetItem;
      }
      if (other.GHH != false) {
        GHH = other.GHH;
      }
      if (other.FaIndex != 0) {
        FaIndex = other.FaIndex;
      }
      if (other.InsertIndex != 0) {
        InsertIndex = other.InsertIndex;
      }
      if (other.msgResInfo_ != null) {
        if (msgResInfo_ == null) {
          // The nested message is merged field by field into a local instance rather than sharing
          // other's object.
          msgResInfo_ = new global::Proto.ProtoInterface.Proto_MsgResInfo();
        }
        MsgResInfo.MergeFrom(other.MsgResInfo);
      }
      if (other.TimeTick != 0L) {
        TimeTick = other.TimeTick;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or the current length limit, which ends the
      // loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed below, including a known field number with a different wire type,
            // is stored rather than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // When a field appears more than once in the input, the last value read wins.
            UserIndex = input.ReadSInt32();
            break;
          }
          case 16: {
            GetItem = input.ReadSInt32();
            break;
          }
          case 24: {
            GHH = input.ReadBool();
            break;
          }
          case 32: {
            FaIndex = input.ReadSInt32();
            break;
          }
          case 40: {
            InsertIndex = input.ReadSInt32();
            break;
          }
          case 50: {
            // Repeated occurrences of field 6 keep merging into the same nested instance instead
            // of replacing it.
            if (msgResInfo_ == null) {
              msgResInfo_ = new global::Proto.ProtoInterface.Proto_MsgResInfo();
            }
            input.ReadMessage(msgResInfo_);
            break;
          }
          case 56: {
            TimeTick = input.ReadSInt64();
            break;
          }
        }
      }
    }
  }

  #endregion
}

#endregion Designer generated code
