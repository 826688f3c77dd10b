/*
 * Defines two Protocol Buffers message classes: Proto_GroupInfo, which holds a group's id, its
 * config message, its owner and two lists of Proto_User, and Proto_HuInfo, which holds settlement
 * results as enum and signed-integer lists plus single sint32 values. Both classes follow the same
 * cycle. A static MessageParser makes an empty instance, MergeFrom(CodedInputStream) fills it tag
 * by tag, and WriteTo emits the fields in field-number order. CalculateSize predicts exactly the
 * bytes WriteTo emits. Default values (0, empty string, null message, empty list) are left off the
 * wire, and unrecognised tags are kept in _unknownFields so they survive a read-then-write. Clone,
 * Equals, GetHashCode and both MergeFrom overloads each walk the same field set, so a new field
 * has to be added to every one of them.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Proto.ProtoInterface {

#region Messages
/// <summary>
///*群的信息</summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class Proto_GroupInfo : pb::IMessage<Proto_GroupInfo> {
  /// <summary>
  /// The parser's factory produces an empty Proto_GroupInfo, and parsing merges the input into that
  /// fresh instance, so any field absent from the bytes keeps its default.
  /// </summary>
  private static readonly pb::MessageParser<Proto_GroupInfo> _parser = new pb::MessageParser<Proto_GroupInfo>(() => new Proto_GroupInfo());
  /// <summary>
  /// Stays null until MergeFrom meets a tag it has no case for. This is why WriteTo, CalculateSize
  /// and GetHashCode test it for null before use.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<Proto_GroupInfo> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0 selects the first message type declared in the ProtoGroupInfoReflection file
    // descriptor.
    get { return global::Proto.ProtoInterface.ProtoGroupInfoReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public Proto_GroupInfo() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public Proto_GroupInfo(Proto_GroupInfo other) : this() {
    groupId_ = other.groupId_;
    // Tests the source field for null before calling Clone, because calling Clone on a null
    // reference would throw. An unset ConstInfo stays null in the copy.
    ConstInfo = other.constInfo_ != null ? other.ConstInfo.Clone() : null;
    ownerId_ = other.ownerId_;
    ownerName_ = other.ownerName_;
    // Replaces the empty list created by the field initialiser with a Clone of the source list, so
    // the copy and the original do not share one list object.
    users_ = other.users_.Clone();
    askingUsers_ = other.askingUsers_.Clone();
    // Carries over unread fields, so the copy writes the same extra bytes as the original.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public Proto_GroupInfo Clone() {
    return new Proto_GroupInfo(this);
  }

  /// <summary>Field number for the "GroupId" field.</summary>
  public const int GroupIdFieldNumber = 1;
  /// <summary>
  /// Zero is the default and is never written. After a round trip, a GroupId of 0 cannot be told
  /// apart from one that was never set.
  /// </summary>
  private ulong groupId_;
  /// <summary>
  ///*群编号
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ulong GroupId {
    get { return groupId_; }
    set {
      groupId_ = value;
    }
  }

  /// <summary>Field number for the "ConstInfo" field.</summary>
  public const int ConstInfoFieldNumber = 2;
  /// <summary>
  /// Null means unset. WriteTo and CalculateSize skip it, and both MergeFrom overloads create an
  /// instance only when data for field 2 arrives.
  /// </summary>
  private global::Proto.ProtoInterface.Proto_GroupConstInfo constInfo_;
  /// <summary>
  ///*群配置信息
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Proto.ProtoInterface.Proto_GroupConstInfo ConstInfo {
    get { return constInfo_; }
    set {
      constInfo_ = value;
    }
  }

  /// <summary>Field number for the "OwnerId" field.</summary>
  public const int OwnerIdFieldNumber = 3;
  private ulong ownerId_;
  /// <summary>
  ///*所属玩家编号
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ulong OwnerId {
    get { return ownerId_; }
    set {
      ownerId_ = value;
    }
  }

  /// <summary>Field number for the "OwnerName" field.</summary>
  public const int OwnerNameFieldNumber = 4;
  /// <summary>
  /// Starts as an empty string, and the setter refuses null, so the Length checks elsewhere read it
  /// without a null test.
  /// </summary>
  private string ownerName_ = "";
  /// <summary>
  ///*所属玩家名
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string OwnerName {
    get { return ownerName_; }
    set {
      // Null is refused here. To clear the name, assign an empty string, which also keeps field 4
      // off the wire.
      ownerName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "Users" field.</summary>
  public const int UsersFieldNumber = 5;
  /// <summary>
  /// Tag 42 is field 5 shifted left by 3, OR wire type 2 (length-delimited). Each Proto_User
  /// becomes its own tag, length and body record, and Proto_User.Parser reads each one back.
  /// </summary>
  private static readonly pb::FieldCodec<global::Proto.ProtoInterface.Proto_User> _repeated_users_codec
      = pb::FieldCodec.ForMessage(42, global::Proto.ProtoInterface.Proto_User.Parser);
  /// <summary>
  /// Readonly and exposed through a getter only. Callers can add or remove users but can never
  /// replace the list or set it to null.
  /// </summary>
  private readonly pbc::RepeatedField<global::Proto.ProtoInterface.Proto_User> users_ = new pbc::RepeatedField<global::Proto.ProtoInterface.Proto_User>();
  /// <summary>
  ///*群用户列表
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<global::Proto.ProtoInterface.Proto_User> Users {
    get { return users_; }
  }

  /// <summary>Field number for the "AskingUsers" field.</summary>
  public const int AskingUsersFieldNumber = 6;
  /// <summary>
  /// Same scheme for field 6: 6 &lt;&lt; 3 | 2 gives 50.
  /// </summary>
  private static readonly pb::FieldCodec<global::Proto.ProtoInterface.Proto_User> _repeated_askingUsers_codec
      = pb::FieldCodec.ForMessage(50, global::Proto.ProtoInterface.Proto_User.Parser);
  private readonly pbc::RepeatedField<global::Proto.ProtoInterface.Proto_User> askingUsers_ = new pbc::RepeatedField<global::Proto.ProtoInterface.Proto_User>();
  /// <summary>
  ///*记录请求加入的玩家
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<global::Proto.ProtoInterface.Proto_User> AskingUsers {
    get { return askingUsers_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    // The as-cast turns any object that is not a Proto_GroupInfo into null, and the typed overload
    // answers null with false.
    return Equals(other as Proto_GroupInfo);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(Proto_GroupInfo other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (GroupId != other.GroupId) return false;
    // The static object.Equals treats two nulls as equal and one null as unequal before it calls
    // the config's own Equals.
    if (!object.Equals(ConstInfo, other.ConstInfo)) return false;
    if (OwnerId != other.OwnerId) return false;
    if (OwnerName != other.OwnerName) return false;
    // List equality compares the elements in order. The same users in a different order make two
    // messages unequal.
    if(!users_.Equals(other.users_)) return false;
    if(!askingUsers_.Equals(other.askingUsers_)) return false;
    // Unknown fields take part in equality. Two messages with the same known fields but different
    // unread data compare unequal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    // Each field's hash is XOR-combined into the result, and default scalars and a null config are
    // skipped. Equal messages therefore get equal hashes, as Equals requires.
    int hash = 1;
    if (GroupId != 0UL) hash ^= GroupId.GetHashCode();
    if (constInfo_ != null) hash ^= ConstInfo.GetHashCode();
    if (OwnerId != 0UL) hash ^= OwnerId.GetHashCode();
    if (OwnerName.Length != 0) hash ^= OwnerName.GetHashCode();
    hash ^= users_.GetHashCode();
    hash ^= askingUsers_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    // Produces JSON text of the current field values through the library's diagnostic formatter.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    // Tag 8 is 1 << 3 | 0, a varint. Fields go out in ascending field-number order.
    if (GroupId != 0UL) {
      output.WriteRawTag(8);
      output.WriteUInt64(GroupId);
    }
    if (constInfo_ != null) {
      // Tag 18 is 2 << 3 | 2. WriteMessage writes the config's byte length and then its body.
      output.WriteRawTag(18);
      output.WriteMessage(ConstInfo);
    }
    if (OwnerId != 0UL) {
      // Tag 24 is 3 << 3 | 0, a varint.
      output.WriteRawTag(24);
      output.WriteUInt64(OwnerId);
    }
    if (OwnerName.Length != 0) {
      // Tag 34 is 4 << 3 | 2. The string is written as its UTF-8 byte length followed by the
      // bytes.
      output.WriteRawTag(34);
      output.WriteString(OwnerName);
    }
    // An empty list writes nothing. Each user gets its own tag-42 record, and each asking user
    // gets its own tag-50 record.
    users_.WriteTo(output, _repeated_users_codec);
    askingUsers_.WriteTo(output, _repeated_askingUsers_codec);
    if (_unknownFields != null) {
      // Unread fields are appended after the known ones.
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    // This total has to match WriteTo byte for byte, since it is the length a containing message
    // writes in front of this one. For example, GroupId 300 alone gives 1 tag byte plus a 2-byte
    // varint, 3 in all.
    int size = 0;
    if (GroupId != 0UL) {
      // The 1 is the tag byte. Field numbers 1 to 15 with any wire type fit in a single tag byte.
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(GroupId);
    }
    if (constInfo_ != null) {
      // ComputeMessageSize counts the nested config's length prefix as well as its body.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ConstInfo);
    }
    if (OwnerId != 0UL) {
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(OwnerId);
    }
    if (OwnerName.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(OwnerName);
    }
    size += users_.CalculateSize(_repeated_users_codec);
    size += askingUsers_.CalculateSize(_repeated_askingUsers_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(Proto_GroupInfo other) {
    // Merging null leaves this message unchanged.
    if (other == null) {
      return;
    }
    // Only non-zero values overwrite. If this.GroupId is 7 and other.GroupId is 0, the result
    // keeps 7, so a merge can never reset a field to its default.
    if (other.GroupId != 0UL) {
      GroupId = other.GroupId;
    }
    if (other.constInfo_ != null) {
      // An empty config is created first so that the nested merge combines the two configs field
      // by field instead of swapping in other's object.
      if (constInfo_ == null) {
        constInfo_ = new global::Proto.ProtoInterface.Proto_GroupConstInfo();
      }
      ConstInfo.MergeFrom(other.ConstInfo);
    }
    if (other.OwnerId != 0UL) {
      OwnerId = other.OwnerId;
    }
    if (other.OwnerName.Length != 0) {
      OwnerName = other.OwnerName;
    }
    // The lists concatenate. Merging 3 users into 2 gives 5, and duplicates are kept.
    users_.Add(other.users_);
    askingUsers_.Add(other.askingUsers_);
    // Combines both sets of unread fields, so neither side's extra data is lost.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or at the end of a length-limited nested message,
    // which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // A tag with no case is stored rather than dropped. This includes a known field number
            // with an unexpected wire type, such as tag 9 (field 1, wire type 1).
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            GroupId = input.ReadUInt64();
            break;
          }
          case 18: {
            if (constInfo_ == null) {
              constInfo_ = new global::Proto.ProtoInterface.Proto_GroupConstInfo();
            }
            // A second occurrence of field 2 merges into the same config instead of replacing it,
            // so later values win field by field.
            input.ReadMessage(constInfo_);
            break;
          }
          case 24: {
            OwnerId = input.ReadUInt64();
            break;
          }
          case 34: {
            // Goes through the setter, so the non-null rule holds for parsed data too.
            OwnerName = input.ReadString();
            break;
          }
          case 42: {
            // Each tag-42 record appends one user in the order it arrives, even when the records
            // are spread among other fields.
            users_.AddEntriesFrom(input, _repeated_users_codec);
            break;
          }
          case 50: {
            askingUsers_.AddEntriesFrom(input, _repeated_askingUsers_codec);
            break;
          }
        }
    }
  }
}

/// <summary>
///*结算的信息
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class Proto_HuInfo : pb::IMessage<Proto_HuInfo> {
  /// <summary>
  /// Same parser pattern: parsing starts from an empty Proto_HuInfo.
  /// </summary>
  private static readonly pb::MessageParser<Proto_HuInfo> _parser = new pb::MessageParser<Proto_HuInfo>(() => new Proto_HuInfo());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<Proto_HuInfo> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Resolved from the first message type in the ProtoHuInfoReflection descriptor.
    get { return global::Proto.ProtoInterface.ProtoHuInfoReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public Proto_HuInfo() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public Proto_HuInfo(Proto_HuInfo other) : this() {
    // Each list gets its own Clone, while the five int values are copied directly.
    huItems_ = other.huItems_.Clone();
    huGoals_ = other.huGoals_.Clone();
    normals_ = other.normals_.Clone();
    unNormals_ = other.unNormals_.Clone();
    huUserIndex_ = other.huUserIndex_;
    dealer_ = other.dealer_;
    huTimes_ = other.huTimes_;
    rascal_ = other.rascal_;
    playTime_ = other.playTime_;
    useTime_ = other.useTime_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public Proto_HuInfo Clone() {
    return new Proto_HuInfo(this);
  }

  /// <summary>Field number for the "HuItems" field.</summary>
  public const int HuItemsFieldNumber = 1;
  /// <summary>
  /// Tag 10 (1 &lt;&lt; 3 | 2) makes the enum list packed: one tag, one length, then each value's
  /// int as a varint. The casts convert between enum and int, so ints that Proto_HuItems does not
  /// name still pass through.
  /// </summary>
  private static readonly pb::FieldCodec<global::Proto.ProtoInterface.Proto_HuItems> _repeated_huItems_codec
      = pb::FieldCodec.ForEnum(10, x => (int) x, x => (global::Proto.ProtoInterface.Proto_HuItems) x);
  private readonly pbc::RepeatedField<global::Proto.ProtoInterface.Proto_HuItems> huItems_ = new pbc::RepeatedField<global::Proto.ProtoInterface.Proto_HuItems>();
  /// <summary>
  ///*胡牌方式
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<global::Proto.ProtoInterface.Proto_HuItems> HuItems {
    get { return huItems_; }
  }

  /// <summary>Field number for the "HuGoals" field.</summary>
  public const int HuGoalsFieldNumber = 2;
  /// <summary>
  /// Packed sint32 list under tag 18 (2 &lt;&lt; 3 | 2). ZigZag maps -1 to 1, 1 to 2 and -2 to 3,
  /// so small negative values still take one byte each.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_huGoals_codec
      = pb::FieldCodec.ForSInt32(18);
  private readonly pbc::RepeatedField<int> huGoals_ = new pbc::RepeatedField<int>();
  /// <summary>
  ///*每个明堂讯的番数
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<int> HuGoals {
    get { return huGoals_; }
  }

  /// <summary>Field number for the "normals" field.</summary>
  public const int NormalsFieldNumber = 3;
  /// <summary>
  /// Packed ZigZag list for field 3 under tag 26.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_normals_codec
      = pb::FieldCodec.ForSInt32(26);
  private readonly pbc::RepeatedField<int> normals_ = new pbc::RepeatedField<int>();
  /// <summary>
  ///*自摸的每个玩家
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<int> Normals {
    get { return normals_; }
  }

  /// <summary>Field number for the "UnNormals" field.</summary>
  public const int UnNormalsFieldNumber = 4;
  /// <summary>
  /// Packed ZigZag list for field 4 under tag 34.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_unNormals_codec
      = pb::FieldCodec.ForSInt32(34);
  private readonly pbc::RepeatedField<int> unNormals_ = new pbc::RepeatedField<int>();
  /// <summary>
  ///*被自摸的每个玩家
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<int> UnNormals {
    get { return unNormals_; }
  }

  /// <summary>Field number for the "HuUserIndex" field.</summary>
  public const int HuUserIndexFieldNumber = 5;
  /// <summary>
  /// Zero is the default and is never written, so an index of 0 cannot be told apart from an unset
  /// one when the message is read.
  /// </summary>
  private int huUserIndex_;
  /// <summary>
  ///*胡牌玩家 自摸的时候数据在Normals里面
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int HuUserIndex {
    get { return huUserIndex_; }
    set {
      huUserIndex_ = value;
    }
  }

  /// <summary>Field number for the "Dealer" field.</summary>
  public const int DealerFieldNumber = 6;
  private int dealer_;
  /// <summary>
  ///*点炮玩家
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int Dealer {
    get { return dealer_; }
    set {
      dealer_ = value;
    }
  }

  /// <summary>Field number for the "HuTimes" field.</summary>
  public const int HuTimesFieldNumber = 7;
  private int huTimes_;
  /// <summary>
  ///*胡牌的次序 (1，2，3)
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int HuTimes {
    get { return huTimes_; }
    set {
      huTimes_ = value;
    }
  }

  /// <summary>Field number for the "Rascal" field.</summary>
  public const int RascalFieldNumber = 8;
  private int rascal_;
  /// <summary>
  ///*计算雀数
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int Rascal {
    get { return rascal_; }
    set {
      rascal_ = value;
    }
  }

  /// <summary>Field number for the "PlayTime" field.</summary>
  public const int PlayTimeFieldNumber = 9;
  private int playTime_;
  /// <summary>
  ///*打局时间
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int PlayTime {
    get { return playTime_; }
    set {
      playTime_ = value;
    }
  }

  /// <summary>Field number for the "UseTime" field.</summary>
  public const int UseTimeFieldNumber = 10;
  /// <summary>
  /// Packed ZigZag list for field 10: 10 &lt;&lt; 3 | 2 gives 82.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_useTime_codec
      = pb::FieldCodec.ForSInt32(82);
  private readonly pbc::RepeatedField<int> useTime_ = new pbc::RepeatedField<int>();
  /// <summary>
  ///*每个玩家局时间
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<int> UseTime {
    get { return useTime_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as Proto_HuInfo);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(Proto_HuInfo other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Each list is compared element by element in order, so reordered lists make two messages
    // unequal.
    if(!huItems_.Equals(other.huItems_)) return false;
    if(!huGoals_.Equals(other.huGoals_)) return false;
    if(!normals_.Equals(other.normals_)) return false;
    if(!unNormals_.Equals(other.unNormals_)) return false;
    if (HuUserIndex != other.HuUserIndex) return false;
    if (Dealer != other.Dealer) return false;
    if (HuTimes != other.HuTimes) return false;
    if (Rascal != other.Rascal) return false;
    if (PlayTime != other.PlayTime) return false;
    if(!useTime_.Equals(other.useTime_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // The lists are hashed even when empty, while the scalars join only when they are non-zero,
    // matching the rules WriteTo uses for what is present.
    hash ^= huItems_.GetHashCode();
    hash ^= huGoals_.GetHashCode();
    hash ^= normals_.GetHashCode();
    hash ^= unNormals_.GetHashCode();
    if (HuUserIndex != 0) hash ^= HuUserIndex.GetHashCode();
    if (Dealer != 0) hash ^= Dealer.GetHashCode();
    if (HuTimes != 0) hash ^= HuTimes.GetHashCode();
    if (Rascal != 0) hash ^= Rascal.GetHashCode();
    if (PlayTime != 0) hash ^= PlayTime.GetHashCode();
    hash ^= useTime_.GetHashCode();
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
    // Writes lists 1 to 4, then scalars 5 to 9, then list 10, keeping ascending field-number
    // order.
    huItems_.WriteTo(output, _repeated_huItems_codec);
    huGoals_.WriteTo(output, _repeated_huGoals_codec);
    normals_.WriteTo(output, _repeated_normals_codec);
    unNormals_.WriteTo(output, _repeated_unNormals_codec);
    if (HuUserIndex != 0) {
      // Tag 40 is 5 << 3 | 0, and WriteSInt32 ZigZag-encodes the value. A Dealer of -1 becomes tag
      // 48 followed by the single byte 1.
      output.WriteRawTag(40);
      output.WriteSInt32(HuUserIndex);
    }
    if (Dealer != 0) {
      output.WriteRawTag(48);
      output.WriteSInt32(Dealer);
    }
    if (HuTimes != 0) {
      output.WriteRawTag(56);
      output.WriteSInt32(HuTimes);
    }
    if (Rascal != 0) {
      output.WriteRawTag(64);
      output.WriteSInt32(Rascal);
    }
    if (PlayTime != 0) {
      output.WriteRawTag(72);
      output.WriteSInt32(PlayTime);
    }
    useTime_.WriteTo(output, _repeated_useTime_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    size += huItems_.CalculateSize(_repeated_huItems_codec);
    size += huGoals_.CalculateSize(_repeated_huGoals_codec);
    size += normals_.CalculateSize(_repeated_normals_codec);
    size += unNormals_.CalculateSize(_repeated_unNormals_codec);
    if (HuUserIndex != 0) {
      // The size comes from the ZigZag value. For example, Rascal -64 maps to 127, which is 1
      // byte, for 2 in all, while -65 maps to 129, which is 2 bytes, for 3 in all.
      size += 1 + pb::CodedOutputStream.ComputeSInt32Size(HuUserIndex);
    }
    if (Dealer != 0) {
      size += 1 + pb::CodedOutputStream.ComputeSInt32Size(Dealer);
    }
    if (HuTimes != 0) {
      size += 1 + pb::CodedOutputStream.ComputeSInt32Size(HuTimes);
    }
    if (Rascal != 0) {
      size += 1 + pb::CodedOutputStream.ComputeSInt32Size(Rascal);
    }
    if (PlayTime != 0) {
      size += 1 + pb::CodedOutputStream.ComputeSInt32Size(PlayTime);
    }
    size += useTime_.CalculateSize(_repeated_useTime_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(Proto_HuInfo other) {
    if (other == null) {
      return;
    }
    // All four lists append other's entries after the existing ones.
    huItems_.Add(other.huItems_);
    huGoals_.Add(other.huGoals_);
    normals_.Add(other.normals_);
    unNormals_.Add(other.unNormals_);
    // Only non-zero values overwrite, so merging can never reset HuUserIndex, Dealer, HuTimes,
    // Rascal or PlayTime to 0.
    if (other.HuUserIndex != 0) {
      HuUserIndex = other.HuUserIndex;
    }
    if (other.Dealer != 0) {
      Dealer = other.Dealer;
    }
    if (other.HuTimes != 0) {
      HuTimes = other.HuTimes;
    }
    if (other.Rascal != 0) {
      Rascal = other.Rascal;
    }
    if (other.PlayTime != 0) {
      PlayTime = other.PlayTime;
    }
    useTime_.Add(other.useTime_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // Accepts both the packed tag 10 and the one-value-per-tag form 8. AddEntriesFrom reads
          // the wire type from the tag, so data written in either form is read.
          case 10:
          case 8: {
            huItems_.AddEntriesFrom(input, _repeated_huItems_codec);
            break;
          }
          case 18:
          // 16 is the unpacked form and 18 the packed form of field 2. The same pairing holds for
          // fields 3 and 4 below.
          case 16: {
            huGoals_.AddEntriesFrom(input, _repeated_huGoals_codec);
            break;
          }
          case 26:
          case 24: {
            normals_.AddEntriesFrom(input, _repeated_normals_codec);
            break;
          }
          case 34:
          case 32: {
            unNormals_.AddEntriesFrom(input, _repeated_unNormals_codec);
            break;
          }
          case 40: {
            // ReadSInt32 undoes the ZigZag encoding, so negative indexes read back as written.
            HuUserIndex = input.ReadSInt32();
            break;
          }
          case 48: {
            Dealer = input.ReadSInt32();
            break;
          }
          case 56: {
            HuTimes = input.ReadSInt32();
            break;
          }
          case 64: {
            Rascal = input.ReadSInt32();
            break;
          }
          case 72: {
            PlayTime = input.ReadSInt32();
            break;
          }
          case 82:
          // 80 is the unpacked form and 82 the packed form of field 10. Both forms append to
          // UseTime.
          case 80: {
            useTime_.AddEntriesFrom(input, _repeated_useTime_codec);
            break;
          }
        }
    }
  }
}

#endregion

}

#endregion Designer generated code
