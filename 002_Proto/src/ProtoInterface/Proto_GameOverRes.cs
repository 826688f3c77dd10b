/*
 * Defines the Proto_GameOverRes protobuf message, which holds an optional Proto_MsgResInfo
 * sub-message and a signed 64-bit TimeTick, and converts it to and from the protobuf binary
 * format. WriteTo and CalculateSize must agree field for field so that the computed length matches
 * the bytes written. Parser creates empty instances and fills them through
 * MergeFrom(CodedInputStream), which keeps unrecognised tags in _unknownFields so WriteTo emits
 * them again. Fields at their default value (null or 0) are not written, sized or hashed.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Proto.ProtoInterface {

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class Proto_GameOverRes : pb::IMessage<Proto_GameOverRes> {
    /// <summary>
    /// One parser for the type; its factory gives each parse a new empty message to merge into.
    /// </summary>
    private static readonly pb::MessageParser<Proto_GameOverRes> _parser = new pb::MessageParser<Proto_GameOverRes>(() => new Proto_GameOverRes());
    /// <summary>
    /// Stays null until an unrecognised tag is read or merged from another message; every method
    /// below treats null as empty.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<Proto_GameOverRes> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Proto.ProtoInterface.ProtoGameOverResReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Proto_GameOverRes() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Proto_GameOverRes(Proto_GameOverRes other) : this() {
      // The sub-message is cloned rather than shared, so the copy does not hold the same
      // MsgResInfo instance as the source.
      msgResInfo_ = other.msgResInfo_ != null ? other.msgResInfo_.Clone() : null;
      timeTick_ = other.timeTick_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Proto_GameOverRes Clone() {
      return new Proto_GameOverRes(this);
    }

    /// <summary>Field number for the "MsgResInfo" field.</summary>
    public const int MsgResInfoFieldNumber = 1;
    private global::Proto.ProtoInterface.Proto_MsgResInfo msgResInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Proto.ProtoInterface.Proto_MsgResInfo MsgResInfo {
      get { return msgResInfo_; }
      set {
        msgResInfo_ = value;
      }
    }

    /// <summary>Field number for the "TimeTick" field.</summary>
    public const int TimeTickFieldNumber = 2;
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
      return Equals(other as Proto_GameOverRes);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(Proto_GameOverRes other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals counts two null sub-messages as equal and otherwise calls MsgResInfo's own
      // Equals, so the comparison is by value, not by reference.
      if (!object.Equals(MsgResInfo, other.MsgResInfo)) return false;
      if (TimeTick != other.TimeTick) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields, so a message whose TimeTick is 0 hashes
      // the same as one where it was never set, which matches Equals.
      int hash = 1;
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
      if (msgResInfo_ != null) {
        // Tag 10 is (field 1 << 3) | wire type 2, a length-delimited embedded message;
        // WriteMessage writes the sub-message's length before its bytes.
        output.WriteRawTag(10);
        output.WriteMessage(MsgResInfo);
      }
      if (TimeTick != 0L) {
        // Tag 16 is (2 << 3) | 0, a varint; SInt64 uses zigzag encoding so small negative ticks
        // stay short, e.g. -1 is written as 1 and 1 as 2.
        output.WriteRawTag(16);
        output.WriteSInt64(TimeTick);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (msgResInfo_ != null) {
        // Each tag costs one byte because both tags are below 128; ComputeMessageSize already
        // includes the length prefix.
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
    public void MergeFrom(Proto_GameOverRes other) {
      if (other == null) {
        return;
      }
      if (other.msgResInfo_ != null) {
        if (msgResInfo_ == null) {
          MsgResInfo = new global::Proto.ProtoInterface.Proto_MsgResInfo();
        }
        // Merges into the existing sub-message instead of replacing it, so fields of the current
        // MsgResInfo that other leaves at default are kept.
        MsgResInfo.MergeFrom(other.MsgResInfo);
      }
      // A zero TimeTick in other cannot be told apart from unset, so it never overwrites a
      // non-zero value here.
      if (other.TimeTick != 0L) {
        TimeTick = other.TimeTick;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. Fields may come in any
      // order or repeat: for TimeTick the last value wins, while repeated MsgResInfo entries merge
      // into one sub-message.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised tags are stored rather than dropped, so those fields survive being
            // parsed and written back out.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            if (msgResInfo_ == null) {
              MsgResInfo = new global::Proto.ProtoInterface.Proto_MsgResInfo();
            }
            input.ReadMessage(MsgResInfo);
            break;
          }
          case 16: {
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
