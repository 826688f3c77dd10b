/*
 * Defines the protobuf descriptor holder for the Proto_GangRes message and the message class
 * itself. The message carries ten fields: five int32 values, the GangType enum, a bool, two int64
 * values and a nested Proto_MsgResInfo. ProtoGangResReflection builds its descriptor once from
 * embedded bytes, after the Proto_GangType and Proto_MsgResInfo descriptors, and
 * Proto_GangRes.Descriptor reads message type 0 from it. The class writes only non-default fields
 * in field-number order and sizes them the same way in CalculateSize. MergeFrom reads tags back
 * until the input ends, keeping unknown tags in _unknownFields so they are re-emitted.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Proto.ProtoInterface {

  /// <summary>Holder for reflection information generated from Tcp/TcpRess/GamePlay/Proto_GangRes.proto</summary>
  public static class ProtoGangResReflection {
    #region Descriptor
    /// <summary>File descriptor for Tcp/TcpRess/GamePlay/Proto_GangRes.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first read of Descriptor; listing the two dependency descriptors in
    /// the array makes their own static initialisation run first.
    /// </summary>
    static ProtoGangResReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CihUY3AvVGNwUmVzcy9HYW1lUGxheS9Qcm90b19HYW5nUmVzLnByb3RvGhpF",
            "bnVtcy9Qcm90b19HYW5nVHlwZS5wcm90bxoWUHJvdG9fTXNnUmVzSW5mby5w",
            "cm90byLqAQoNUHJvdG9fR2FuZ1JlcxIRCglVc2VySW5kZXgYASABKBESIQoI",
            "R2FuZ1R5cGUYAiABKA4yDy5Qcm90b19HYW5nVHlwZRILCgNHSEgYAyABKAgS",
            "EgoKR2FuSXRlbU51bRgEIAEoERIPCgdHZXRJdGVtGAUgASgREhAKCEdhbklu",
            "ZGV4GAYgASgREhMKC0luc2VydEluZGV4GAcgASgREhEKCU5leHRUaW1lchgI",
            "IAEoEhIlCgpNc2dSZXNJbmZvGAkgASgLMhEuUHJvdG9fTXNnUmVzSW5mbxIQ",
            "CghUaW1lVGljaxgKIAEoEkIXqgIUUHJvdG8uUHJvdG9JbnRlcmZhY2ViBnBy",
            "b3RvMw=="));
      // Registers Proto_GangRes with its parser and the names of its ten properties, in
      // field-number order 1 to 10, which reflection uses to bind fields to properties.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Proto.ProtoInterface.ProtoGangTypeReflection.Descriptor, global::Proto.ProtoInterface.ProtoMsgResInfoReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Proto.ProtoInterface.Proto_GangRes), global::Proto.ProtoInterface.Proto_GangRes.Parser, new[]{ "UserIndex", "GangType", "GHH", "GanItemNum", "GetItem", "GanIndex", "InsertIndex", "NextTimer", "MsgResInfo", "TimeTick" }, null, null, null)
          }));
    }
    #endregion

  }
  #region Messages
  /// <summary>
  /// The setters do no validation: any int, bool, enum value or null may be stored.
  /// </summary>
  public sealed class Proto_GangRes : pb::IMessage<Proto_GangRes> {
    /// <summary>
    /// One parser is shared by all callers; its factory yields a fresh empty message for each
    /// parse, which MergeFrom then fills.
    /// </summary>
    private static readonly pb::MessageParser<Proto_GangRes> _parser = new pb::MessageParser<Proto_GangRes>(() => new Proto_GangRes());
    /// <summary>
    /// Null until an unrecognised tag is read or merged; it is kept so WriteTo can emit it again,
    /// and it is counted in Equals, GetHashCode and CalculateSize.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Proto_GangRes> Parser { get { return _parser; } }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 picks the one message type registered in ProtoGangResReflection; reading it runs
      // that class's static constructor on first use.
      get { return global::Proto.ProtoInterface.ProtoGangResReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Proto_GangRes() {
    }

    /// <summary>
    /// Enum, bool and numeric fields are copied by value, MsgResInfo is deep-cloned and the
    /// unknown-field set is cloned, so changing the copy's nested message never changes this one.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Proto_GangRes(Proto_GangRes other) : this() {
      userIndex_ = other.userIndex_;
      gangType_ = other.gangType_;
      gHH_ = other.gHH_;
      ganItemNum_ = other.ganItemNum_;
      getItem_ = other.getItem_;
      ganIndex_ = other.ganIndex_;
      insertIndex_ = other.insertIndex_;
      nextTimer_ = other.nextTimer_;
      MsgResInfo = other.msgResInfo_ != null ? other.MsgResInfo.Clone() : null;
      timeTick_ = other.timeTick_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Proto_GangRes Clone() {
      return new Proto_GangRes(this);
    }

    /// <summary>Field number for the "UserIndex" field.</summary>
    public const int UserIndexFieldNumber = 1;
    private int userIndex_;
    /// <summary>
    /// 判断谁可以杠
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int UserIndex {
      get { return userIndex_; }
      set {
        userIndex_ = value;
      }
    }

    /// <summary>Field number for the "GangType" field.</summary>
    public const int GangTypeFieldNumber = 2;
    /// <summary>
    /// UnKnow is this field's default and is treated like 0 for the other fields: it is not
    /// written, not hashed and never merged over an existing value.
    /// </summary>
    private global::Proto.ProtoInterface.Proto_GangType gangType_ = global::Proto.ProtoInterface.Proto_GangType.UnKnow;
    /// <summary>
    /// 杠的类型
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Proto.ProtoInterface.Proto_GangType GangType {
      get { return gangType_; }
      set {
        gangType_ = value;
      }
    }

    /// <summary>Field number for the "GHH" field.</summary>
    public const int GHHFieldNumber = 3;
    private bool gHH_;
    /// <summary>
    /// 如果为true可以杠，false标明只可以胡或者什么也不做
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool GHH {
      get { return gHH_; }
      set {
        gHH_ = value;
      }
    }

    /// <summary>Field number for the "GanItemNum" field.</summary>
    public const int GanItemNumFieldNumber = 4;
    private int ganItemNum_;
    /// <summary>
    /// 杠的牌
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int GanItemNum {
      get { return ganItemNum_; }
      set {
        ganItemNum_ = value;
      }
    }

    /// <summary>Field number for the "GetItem" field.</summary>
    public const int GetItemFieldNumber = 5;
    private int getItem_;
    /// <summary>
    /// 杠了谁
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int GetItem {
      get { return getItem_; }
      set {
        getItem_ = value;
      }
    }

    /// <summary>Field number for the "GanIndex" field.</summary>
    public const int GanIndexFieldNumber = 6;
    private int ganIndex_;
    /// <summary>
    /// 杠的那个哪个位置
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int GanIndex {
      get { return ganIndex_; }
      set {
        ganIndex_ = value;
      }
    }

    /// <summary>Field number for the "InsertIndex" field.</summary>
    public const int InsertIndexFieldNumber = 7;
    private int insertIndex_;
    /// <summary>
    /// 哪个位置杠
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int InsertIndex {
      get { return insertIndex_; }
      set {
        insertIndex_ = value;
      }
    }

    /// <summary>Field number for the "NextTimer" field.</summary>
    public const int NextTimerFieldNumber = 8;
    /// <summary>
    /// Field 8 is a signed 64-bit value, zigzag-encoded on the wire so that negative values stay
    /// short.
    /// </summary>
    private long nextTimer_;
    /// <summary>
    /// 下一步时间
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long NextTimer {
      get { return nextTimer_; }
      set {
        nextTimer_ = value;
      }
    }

    /// <summary>Field number for the "MsgResInfo" field.</summary>
    public const int MsgResInfoFieldNumber = 9;
    /// <summary>
    /// Null means absent; an empty but non-null message still counts as set and is written with tag
    /// 74 and a zero length.
    /// </summary>
    private global::Proto.ProtoInterface.Proto_MsgResInfo msgResInfo_;
    /// <summary>
    /// 如果杠有accountinfo则添加
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Proto.ProtoInterface.Proto_MsgResInfo MsgResInfo {
      get { return msgResInfo_; }
      set {
        msgResInfo_ = value;
      }
    }

    /// <summary>Field number for the "TimeTick" field.</summary>
    public const int TimeTickFieldNumber = 10;
    /// <summary>
    /// Field 10 is a 64-bit value sent with tag 80 (10 shifted left three bits, wire type 0); 80
    /// still fits in one tag byte.
    /// </summary>
    private long timeTick_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long TimeTick {
      get { return timeTick_; }
      set {
        timeTick_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Proto_GangRes);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Proto_GangRes other) {
      // Compares every field, the nested message by value through object.Equals, and finally the
      // unknown fields, so two messages that differ only in unrecognised data are not equal.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (UserIndex != other.UserIndex) return false;
      if (GangType != other.GangType) return false;
      if (GHH != other.GHH) return false;
      if (GanItemNum != other.GanItemNum) return false;
      if (GetItem != other.GetItem) return false;
      if (GanIndex != other.GanIndex) return false;
      if (InsertIndex != other.InsertIndex) return false;
      if (NextTimer != other.NextTimer) return false;
      if (!object.Equals(MsgResInfo, other.MsgResInfo)) return false;
      if (TimeTick != other.TimeTick) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // XOR of the hashes of the non-default fields only, seeded with 1; for example, GanIndex 2
      // with every other field at its default gives 1 ^ 2 = 3.
      int hash = 1;
      if (UserIndex != 0) hash ^= UserIndex.GetHashCode();
      if (GangType != global::Proto.ProtoInterface.Proto_GangType.UnKnow) hash ^= GangType.GetHashCode();
      if (GHH != false) hash ^= GHH.GetHashCode();
      if (GanItemNum != 0) hash ^= GanItemNum.GetHashCode();
      if (GetItem != 0) hash ^= GetItem.GetHashCode();
      if (GanIndex != 0) hash ^= GanIndex.GetHashCode();
      if (InsertIndex != 0) hash ^= InsertIndex.GetHashCode();
      if (NextTimer != 0L) hash ^= NextTimer.GetHashCode();
      if (msgResInfo_ != null) hash ^= MsgResInfo.GetHashCode();
      if (TimeTick != 0L) hash ^= TimeTick.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Renders the message as diagnostic JSON text through JsonFormatter.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Tag 8 is field 1, wire type 0. Fields are written in ascending field number and each one
      // at its default is omitted, so an all-default message writes nothing but any unknown
      // fields.
      if (UserIndex != 0) {
        output.WriteRawTag(8);
        output.WriteSInt32(UserIndex);
      }
      if (GangType != global::Proto.ProtoInterface.Proto_GangType.UnKnow) {
        output.WriteRawTag(16);
        // Enums are written as a plain varint of their int value, not zigzag; tag 16 is field 2,
        // wire type 0.
        output.WriteEnum((int) GangType);
      }
      if (GHH != false) {
        output.WriteRawTag(24);
        output.WriteBool(GHH);
      }
      if (GanItemNum != 0) {
        output.WriteRawTag(32);
        output.WriteSInt32(GanItemNum);
      }
      if (GetItem != 0) {
        output.WriteRawTag(40);
        output.WriteSInt32(GetItem);
      }
      if (GanIndex != 0) {
        // Tag 48 is field 6 with wire type 0; GanIndex 3 is zigzag-encoded as 6 and takes one
        // byte.
        output.WriteRawTag(48);
        output.WriteSInt32(GanIndex);
      }
      if (InsertIndex != 0) {
        output.WriteRawTag(56);
        output.WriteSInt32(InsertIndex);
      }
      if (NextTimer != 0L) {
        output.WriteRawTag(64);
        output.WriteSInt64(NextTimer);
      }
      if (msgResInfo_ != null) {
        // Tag 74 is field 9 with wire type 2 (length-delimited), so the nested body is prefixed
        // with its byte length.
        output.WriteRawTag(74);
        output.WriteMessage(MsgResInfo);
      }
      if (TimeTick != 0L) {
        output.WriteRawTag(80);
        output.WriteSInt64(TimeTick);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must sum to exactly what WriteTo emits; each leading 1 is the one-byte tag. For GanIndex 3
      // and NextTimer -1, zigzag maps them to 6 and 1, so the total is (1 + 1) + (1 + 1) = 4.
      int size = 0;
      if (UserIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(UserIndex);
      }
      if (GangType != global::Proto.ProtoInterface.Proto_GangType.UnKnow) {
        // ComputeEnumSize sizes the plain int varint that WriteEnum writes.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) GangType);
      }
      if (GHH != false) {
        size += 1 + 1;
      }
      if (GanItemNum != 0) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(GanItemNum);
      }
      if (GetItem != 0) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(GetItem);
      }
      if (GanIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(GanIndex);
      }
      if (InsertIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(InsertIndex);
      }
      if (NextTimer != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeSInt64Size(NextTimer);
      }
      if (msgResInfo_ != null) {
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

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Proto_GangRes other) {
      // A null source leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Only non-default source values overwrite, so merging can never clear a field to 0, false
      // or UnKnow.
      if (other.UserIndex != 0) {
        UserIndex = other.UserIndex;
      }
      if (other.GangType != global::Proto.ProtoInterface.Proto_GangType.UnKnow) {
        GangType = other.GangType;
      }
      if (other.GHH != false) {
        GHH = other.GHH;
      }
      if (other.GanItemNum != 0) {
        GanItemNum = other.GanItemNum;
      }
      if (other.GetItem != 0) {
        GetItem = other.GetItem;
      }
      if (other.GanIndex != 0) {
        GanIndex = other.GanIndex;
      }
      if (other.InsertIndex != 0) {
        InsertIndex = other.InsertIndex;
      }
      if (other.NextTimer != 0L) {
        NextTimer = other.NextTimer;
      }
      // The nested message is merged into this one, created empty first if absent, rather than
      // being replaced by other's instance.
      if (other.msgResInfo_ != null) {
        if (msgResInfo_ == null) {
          msgResInfo_ = new global::Proto.ProtoInterface.Proto_MsgResInfo();
        }
        MsgResInfo.MergeFrom(other.MsgResInfo);
      }
      if (other.TimeTick != 0L) {
        TimeTick = other.TimeTick;
      }
      // Unknown fields from both sides are combined, not replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag yields 0 at the end of the input or the current limit, which ends the loop; scalar
      // fields seen twice keep the last value.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Tags not matched below, including a known field number with an unexpected wire type,
            // are kept for re-emission rather than lost.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            UserIndex = input.ReadSInt32();
            break;
          }
          case 16: {
            // The cast does not check the number, so a value not named in Proto_GangType is stored
            // as is and later written back unchanged.
            GangType = (global::Proto.ProtoInterface.Proto_GangType) input.ReadEnum();
            break;
          }
          case 24: {
            GHH = input.ReadBool();
            break;
          }
          case 32: {
            GanItemNum = input.ReadSInt32();
            break;
          }
          case 40: {
            GetItem = input.ReadSInt32();
            break;
          }
          case 48: {
            GanIndex = input.ReadSInt32();
            break;
          }
          case 56: {
            InsertIndex = input.ReadSInt32();
            break;
          }
          case 64: {
            NextTimer = input.ReadSInt64();
            break;
          }
          case 74: {
            // Each occurrence of field 9 merges into the same nested instance, so repeated copies
            // combine instead of replacing each other.
            if (msgResInfo_ == null) {
              msgResInfo_ = new global::Proto.ProtoInterface.Proto_MsgResInfo();
            }
            input.ReadMessage(msgResInfo_);
            break;
          }
          case 80: {
            // Tag 80 carries field 10, read as a zigzag 64-bit value.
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
