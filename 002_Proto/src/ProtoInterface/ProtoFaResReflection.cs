/*
 * Builds and exposes the protobuf file descriptor for the Proto_FaRes message, so reflection-based
 * features such as JSON formatting can find its fields by name. The static constructor decodes
 * embedded descriptor bytes and links them to the Proto_MsgResInfo descriptor that the message
 * depends on. It then registers Proto_FaRes with its parser and seven property names.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Proto.ProtoInterface {

  /// <summary>Holder for reflection information generated from Tcp/TcpRess/GameEnd/Proto_FaRes.proto</summary>
  public static class ProtoFaResReflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor, which the runtime runs before the first read of
    /// Descriptor, so callers of Descriptor do not see it unset.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static ProtoFaResReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiZUY3AvVGNwUmVzcy9HYW1lUGxheS9Qcm90b19GYVJlcy5wcm90bxoWUHJv",
            "dG9fTXNnUmVzSW5mby5wcm90byKdAQoLUHJvdG9fRmFSZXMSEQoJVXNlcklu",
            "ZGV4GAEgASgREg8KB0dldEl0ZW0YAiABKBESCwoDR0hIGAMgASgIEg8KB0Zh",
            "SW5kZXgYBCABKBESEwoLSW5zZXJ0SW5kZXgYBSABKBESJQoKTXNnUmVzSW5m",
            "bxgGIAEoCzIRLlByb3RvX01zZ1Jlc0luZm8SEAoIVGltZVRpY2sYByABKBJC",
            "F6oCFFByb3RvLlByb3RvSW50ZXJmYWNlYgZwcm90bzM="));
      // Reading ProtoMsgResInfoReflection.Descriptor here runs that class's static constructor
      // first, so the dependency exists before this file's fields are linked to it.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Proto.ProtoInterface.ProtoMsgResInfoReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Proto.ProtoInterface.Proto_FaRes), global::Proto.ProtoInterface.Proto_FaRes.Parser, new[]{ "UserIndex", "GetItem", "GHH", "FaIndex", "InsertIndex", "MsgResInfo", "TimeTick" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
