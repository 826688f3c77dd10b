/*
 * Builds the protobuf file descriptor for the Proto_HuInfo message once and exposes it through
 * Descriptor. The static constructor turns embedded Base64 text into serialized descriptor bytes,
 * then links them with the descriptor of the file they import. It reads
 * ProtoHuItemsReflection.Descriptor first, which forces that dependency to initialize before this
 * one.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

namespace Proto.ProtoInterface {

  /// <summary>Holder for reflection information generated from Entities/Proto_HuInfo.proto</summary>
  public static class ProtoHuInfoReflection {
    #region Descriptor
    /// <summary>
    /// Set only by the static constructor. C# runs that constructor before any static member is
    /// first used, so readers of Descriptor see it already assigned.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    #endregion
    #region Static class constructor
    static ProtoHuInfoReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
          "ChtFbnRpdGllcy9Qcm90b19IdUluZm8ucHJvdG8aGUVudW1zL1Byb3RvX0h1",
          "SXRlbXMucHJvdG8izQEKDFByb3RvX0h1SW5mbxIfCgdIdUl0ZW1zGAEgAygO",
          "Mg4uUHJvdG9fSHVJdGVtcxIPCgdIdUdvYWxzGAIgAygREg8KB05vcm1hbHMY",
          "AyADKBESEQoJVW5Ob3JtYWxzGAQgAygREhMKC0h1VXNlckluZGV4GAUgASgR",
          "Eg4KBkRlYWxlchgGIAEoERIPCgdIdVRpbWVzGAcgASgREg4KBlJhc2NhbBgI",
          "IAEoERIQCghQbGF5VGltZRgJIAEoERIPCgdVc2VUaW1lGAogAygRQheqAhRQ",
          "cm90by5Qcm90b0ludGVyZmFjZWIGcHJvdG8z"));
      // The property names are matched by position to the fields the descriptor declares.
      // Reordering or renaming them without regenerating breaks reflection over Proto_HuInfo.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Proto.ProtoInterface.ProtoHuItemsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Proto.ProtoInterface.Proto_HuInfo), global::Proto.ProtoInterface.Proto_HuInfo.Parser, new[]{ "HuItems", "HuGoals", "Normals", "UnNormals", "HuUserIndex", "Dealer", "HuTimes", "Rascal", "PlayTime", "UseTime" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion
