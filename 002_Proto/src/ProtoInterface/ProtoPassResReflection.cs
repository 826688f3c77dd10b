/*
 * Supplies the protobuf file descriptor for the Proto_PassRes message. The descriptor is built
 * once from an embedded serialized descriptor and linked to the Proto_MsgResInfo descriptor it
 * depends on, so that Proto_PassRes can expose its message metadata for reflection.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Proto.ProtoInterface {

  /// <summary>Holder for reflection information generated from Tcp/TcpRess/GamePlay/Proto_PassRes.proto</summary>
  public static class ProtoPassResReflection {
    #region Descriptor
    /// <summary>File descriptor for Tcp/TcpRess/GamePlay/Proto_PassRes.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The static constructor runs once, before Descriptor is first read, so callers never see the
    /// descriptor unset.
    /// </summary>
    static ProtoPassResReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CihUY3AvVGNwUmVzcy9HYW1lUGxheS9Qcm90b19QYXNzUmVzLnByb3RvGhZQ",
            "cm90b19Nc2dSZXNJbmZvLnByb3RvIn8KDVByb3RvX1Bhc3NSZXMSEQoJQ3Vy",
            "UGxheWVyGAEgAygREg8KB0dldEl0ZW0YAiABKBESEQoJTmV4dFRpbWVyGAMg",
            "ASgSEiUKCk1zZ1Jlc0luZm8YBCABKAsyES5Qcm90b19Nc2dSZXNJbmZvEhAK",
            "CFRpbWVUaWNrGAUgASgSQheqAhRQcm90by5Qcm90b0ludGVyZmFjZWIGcHJv",
            "dG8z"));
      // Reading ProtoMsgResInfoReflection.Descriptor here forces that dependency to be built
      // first. The name list registers the Proto_PassRes properties for reflection and must name
      // properties that exist on that type.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Proto.ProtoInterface.ProtoMsgResInfoReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Proto.ProtoInterface.Proto_PassRes), global::Proto.ProtoInterface.Proto_PassRes.Parser, new[]{ "CurPlayer", "GetItem", "NextTimer", "MsgResInfo", "TimeTick" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
