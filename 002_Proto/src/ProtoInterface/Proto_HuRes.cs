/*
 * Defines the Proto_HuRes protobuf message and the reflection holder that builds its descriptor.
 * ProtoHuResReflection's static constructor decodes embedded descriptor bytes and links them to
 * the descriptors for Proto_HuItems and Proto_MsgResInfo. It then registers Proto_HuRes with its
 * parser and eight property names, and Proto_HuRes.Descriptor reads the first message type from
 * that result. The message holds five repeated fields (one of Proto_HuItems enum values, four of
 * sint32), a sint32 HuUserIndex, an optional Proto_MsgResInfo and a sint64 TimeTick. WriteTo,
 * CalculateSize and the stream MergeFrom must stay in step field by field, each repeated field
 * using its static codec both to write and to read.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Proto.ProtoInterface {

  /// <summary>Holder for reflection information generated from Tcp/TcpRess/GameEnd/Proto_HuRes.proto</summary>
  public static class ProtoHuResReflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned once in the static constructor, which runs before any read of Descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static ProtoHuResReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiVUY3AvVGNwUmVzcy9HYW1lRW5kL1Byb3RvX0h1UmVzLnByb3RvGhlFbnVt",
            "cy9Qcm90b19IdUl0ZW1zLnByb3RvGhZQcm90b19Nc2dSZXNJbmZvLnByb3Rv",
            "IsIBCgtQcm90b19IdVJlcxIfCgdIdUl0ZW1zGAEgAygOMg4uUHJvdG9fSHVJ",
            "dGVtcxIPCgdIdUdvYWxzGAIgAygREhMKC0h1VXNlckluZGV4GAMgASgREg8K",
            "B05vcm1hbHMYBCADKBESEQoJVW5Ob3JtYWxzGAUgAygREg8KB1VzZVRpbWUY",
            "BiADKBESJQoKTXNnUmVzSW5mbxgHIAEoCzIRLlByb3RvX01zZ1Jlc0luZm8S",
            "EAoIVGltZVRpY2sYCCABKBJCF6oCFFByb3RvLlByb3RvSW50ZXJmYWNlYgZw",
            "cm90bzM="));
      // Reading the two dependency descriptors runs their static constructors first, so the enum
      // and sub-message types exist when this file's fields are linked to them.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Proto.ProtoInterface.ProtoHuItemsReflection.Descriptor, global::Proto.ProtoInterface.ProtoMsgResInfoReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Proto.ProtoInterface.Proto_HuRes), global::Proto.ProtoInterface.Proto_HuRes.Parser, new[]{ "HuItems", "HuGoals", "HuUserIndex", "Normals", "UnNormals", "UseTime", "MsgResInfo", "TimeTick" }, null, null, null, null)
          }));
    }
    #endregion

  }
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class Proto_HuRes : pb::IMessage<Proto_HuRes> {
    private static readonly pb::MessageParser<Proto_HuRes> _parser = new pb::MessageParser<Proto_HuRes>(() => new Proto_HuRes());
    /// <summary>
    /// Null until an unrecognised tag is read or merged in; every method below treats null as
    /// empty.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<Proto_HuRes> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Proto.ProtoInterface.ProtoHuResReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Proto_HuRes() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Proto_HuRes(Proto_HuRes other) : this() {
      // Each repeated field is cloned into a new list, so adding to or clearing a list on the copy
      // leaves the source's list untouched; the elements are enum and int values, so copying the
      // list copies them too.
      huItems_ = other.huItems_.Clone();
      huGoals_ = other.huGoals_.Clone();
      huUserIndex_ = other.huUserIndex_;
      normals_ = other.normals_.Clone();
      unNormals_ = other.unNormals_.Clone();
      useTime_ = other.useTime_.Clone();
      // The sub-message is cloned rather than shared; a null MsgResInfo stays null.
      msgResInfo_ = other.msgResInfo_ != null ? other.msgResInfo_.Clone() : null;
      timeTick_ = other.timeTick_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Proto_HuRes Clone() {
      return new Proto_HuRes(this);
    }

    /// <summary>Field number for the "HuItems" field.</summary>
    public const int HuItemsFieldNumber = 1;
    /// <summary>
    /// Tag 10 is (1 &lt;&lt; 3) | 2, the packed length-delimited form. The lambdas convert between
    /// the enum and its int wire value, and a C# cast accepts ints with no named member, so such
    /// values still round-trip as plain numbers.
    /// </summary>
    private static readonly pb::FieldCodec<global::Proto.ProtoInterface.Proto_HuItems> _repeated_huItems_codec
        = pb::FieldCodec.ForEnum(10, x => (int) x, x => (global::Proto.ProtoInterface.Proto_HuItems) x);
    /// <summary>
    /// Readonly and initialised here, so never null: callers change its contents through HuItems
    /// rather than replacing it, which lets Equals and MergeFrom call methods on it without a null
    /// check.
    /// </summary>
    private readonly pbc::RepeatedField<global::Proto.ProtoInterface.Proto_HuItems> huItems_ = new pbc::RepeatedField<global::Proto.ProtoInterface.Proto_HuItems>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<global::Proto.ProtoInterface.Proto_HuItems> HuItems {
      get { return huItems_; }
    }

    /// <summary>Field number for the "HuGoals" field.</summary>
    public const int HuGoalsFieldNumber = 2;
    /// <summary>
    /// ForSInt32 zigzag-encodes each element, e.g. -3 is written as 5 and 3 as 6, so small negative
    /// numbers stay short; 18 is (2 &lt;&lt; 3) | 2, the packed form.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_huGoals_codec
        = pb::FieldCodec.ForSInt32(18);
    private readonly pbc::RepeatedField<int> huGoals_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<int> HuGoals {
      get { return huGoals_; }
    }

    /// <summary>Field number for the "HuUserIndex" field.</summary>
    public const int HuUserIndexFieldNumber = 3;
    private int huUserIndex_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int HuUserIndex {
      get { return huUserIndex_; }
      set {
        huUserIndex_ = value;
      }
    }

    /// <summary>Field number for the "Normals" field.</summary>
    public const int NormalsFieldNumber = 4;
    /// <summary>
    /// Tags 34, 42 and 50 for Normals, UnNormals and UseTime follow the same rule, (field &lt;&lt;
    /// 3) | 2, for fields 4, 5 and 6.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_normals_codec
        = pb::FieldCodec.ForSInt32(34);
    private readonly pbc::RepeatedField<int> normals_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<int> Normals {
      get { return normals_; }
    }

    /// <summary>Field number for the "UnNormals" field.</summary>
    public const int UnNormalsFieldNumber = 5;
    private static readonly pb::FieldCodec<int> _repeated_unNormals_codec
        = pb::FieldCodec.ForSInt32(42);
    private readonly pbc::RepeatedField<int> unNormals_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<int> UnNormals {
      get { return unNormals_; }
    }

    /// <summary>Field number for the "UseTime" field.</summary>
    public const int UseTimeFieldNumber = 6;
    private static readonly pb::FieldCodec<int> _repeated_useTime_codec
        = pb::FieldCodec.ForSInt32(50);
    private readonly pbc::RepeatedField<int> useTime_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<int> UseTime {
      get { return useTime_; }
    }

    /// <summary>Field number for the "MsgResInfo" field.</summary>
    public const int MsgResInfoFieldNumber = 7;
    private global::Proto.ProtoInterface.Proto_MsgResInfo msgResInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Proto.ProtoInterface.Proto_MsgResInfo MsgResInfo {
      get { return msgResInfo_; }
      set {
        msgResInfo_ = value;
      }
    }

    /// <summary>Field number for the "TimeTick" field.</summary>
    public const int TimeTickFieldNumber = 8;
    private long timeTick_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public long TimeTick {
      get { return timeTick_; }
      set {
        timeTick_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as Proto_HuRes);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(Proto_HuRes other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // RepeatedField.Equals compares element by element in order, so the same values in a
      // different order make the messages unequal.
      if(!huItems_.Equals(other.huItems_)) return false;
      if(!huGoals_.Equals(other.huGoals_)) return false;
      if (HuUserIndex != other.HuUserIndex) return false;
      if(!normals_.Equals(other.normals_)) return false;
      if(!unNormals_.Equals(other.unNormals_)) return false;
      if(!useTime_.Equals(other.useTime_)) return false;
      if (!object.Equals(MsgResInfo, other.MsgResInfo)) return false;
      if (TimeTick != other.TimeTick) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // Repeated fields are hashed even when empty, while scalars and the sub-message count only
      // when non-default, matching how they are written so that equal messages hash alike.
      hash ^= huItems_.GetHashCode();
      hash ^= huGoals_.GetHashCode();
      if (HuUserIndex != 0) hash ^= HuUserIndex.GetHashCode();
      hash ^= normals_.GetHashCode();
      hash ^= unNormals_.GetHashCode();
      hash ^= useTime_.GetHashCode();
      if (msgResInfo_ != null) hash ^= MsgResInfo.GetHashCode();
      if (TimeTick != 0L) hash ^= TimeTick.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      // For these packed codecs RepeatedField.WriteTo writes nothing for an empty list, and
      // otherwise one tag, the byte length, then all elements.
      huItems_.WriteTo(output, _repeated_huItems_codec);
      huGoals_.WriteTo(output, _repeated_huGoals_codec);
      if (HuUserIndex != 0) {
        // 24 is (3 << 3) | 0, a single varint; an index of 0 is skipped, so 0 and unset read back
        // the same.
        output.WriteRawTag(24);
        output.WriteSInt32(HuUserIndex);
      }
      normals_.WriteTo(output, _repeated_normals_codec);
      unNormals_.WriteTo(output, _repeated_unNormals_codec);
      useTime_.WriteTo(output, _repeated_useTime_codec);
      if (msgResInfo_ != null) {
        // 58 is (7 << 3) | 2 for the length-delimited sub-message; the 64 below is (8 << 3) | 0
        // for the zigzag varint TimeTick.
        output.WriteRawTag(58);
        output.WriteMessage(MsgResInfo);
      }
      if (TimeTick != 0L) {
        output.WriteRawTag(64);
        output.WriteSInt64(TimeTick);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      // The codec makes CalculateSize count the same tag, length prefix and elements that WriteTo
      // emits, so a change to one method needs the same change to the other.
      size += huItems_.CalculateSize(_repeated_huItems_codec);
      size += huGoals_.CalculateSize(_repeated_huGoals_codec);
      if (HuUserIndex != 0) {
        // One byte for tag 24, which is below 128, plus the zigzag varint, e.g. -2 is written as 3
        // and takes one byte.
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(HuUserIndex);
      }
      size += normals_.CalculateSize(_repeated_normals_codec);
      size += unNormals_.CalculateSize(_repeated_unNormals_codec);
      size += useTime_.CalculateSize(_repeated_useTime_codec);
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

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(Proto_HuRes other) {
      if (other == null) {
        return;
      }
      // Repeated fields are appended, not replaced: merging a message whose HuGoals is [4] into
      // one holding [1, 2] leaves [1, 2, 4].
      huItems_.Add(other.huItems_);
      huGoals_.Add(other.huGoals_);
      // Only a non-zero index overwrites, so merging cannot reset HuUserIndex to 0; TimeTick below
      // follows the same rule.
      if (other.HuUserIndex != 0) {
        HuUserIndex = other.HuUserIndex;
      }
      normals_.Add(other.normals_);
      unNormals_.Add(other.unNormals_);
      useTime_.Add(other.useTime_);
      // Merges into the existing sub-message rather than replacing it, creating one first if this
      // message has none.
      if (other.msgResInfo_ != null) {
        if (msgResInfo_ == null) {
          MsgResInfo = new global::Proto.ProtoInterface.Proto_MsgResInfo();
        }
        MsgResInfo.MergeFrom(other.MsgResInfo);
      }
      if (other.TimeTick != 0L) {
        TimeTick = other.TimeTick;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop; fields may arrive in any
      // order and more than once.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised tags are stored rather than dropped, so WriteTo writes those fields
            // back out.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // Each repeated field accepts both its packed tag (wire type 2) and its unpacked tag
          // (wire type 0): for HuItems, 10 is (1 << 3) | 2 and 8 is (1 << 3) | 0. AddEntriesFrom
          // reads either a whole packed run or one element and appends in both cases, so a sender
          // may use either form.
          case 10:
          case 8: {
            huItems_.AddEntriesFrom(input, _repeated_huItems_codec);
            break;
          }
          case 18:
          case 16: {
            huGoals_.AddEntriesFrom(input, _repeated_huGoals_codec);
            break;
          }
          // A repeated tag 24 overwrites, so the last HuUserIndex in the stream wins.
          case 24: {
            HuUserIndex = input.ReadSInt32();
            break;
          }
          case 34:
          case 32: {
            normals_.AddEntriesFrom(input, _repeated_normals_codec);
            break;
          }
          case 42:
          case 40: {
            unNormals_.AddEntriesFrom(input, _repeated_unNormals_codec);
            break;
          }
          case 50:
          case 48: {
            useTime_.AddEntriesFrom(input, _repeated_useTime_codec);
            break;
          }
          // Repeated occurrences of field 7 merge into the same sub-message instead of replacing
          // it.
          case 58: {
            if (msgResInfo_ == null) {
              MsgResInfo = new global::Proto.ProtoInterface.Proto_MsgResInfo();
            }
            input.ReadMessage(MsgResInfo);
            break;
          }
          case 64: {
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
