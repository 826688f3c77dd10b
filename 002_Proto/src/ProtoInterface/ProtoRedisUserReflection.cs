/*
 * Builds the protobuf file descriptor for the Proto_RedisUser message in the same way. The static
 * constructor converts the embedded Base64 text to descriptor bytes and resolves them against
 * ProtoGenderReflection.Descriptor, the one file it depends on, so that dependency is initialized
 * first.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

namespace Proto.ProtoInterface {

  /// <summary>Holder for reflection information generated from Entities/Proto_RedisUser.proto</summary>
  public static class ProtoRedisUserReflection {
    #region Descriptor
    /// <summary>
    /// Assigned once by the static constructor. Descriptor only reads it, so every caller shares
    /// the same value.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    #endregion
    #region Static class constructor
    static ProtoRedisUserReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
          "Ch5FbnRpdGllcy9Qcm90b19SZWRpc1VzZXIucHJvdG8aGEVudW1zL1Byb3Rv",
          "X0dlbmRlci5wcm90byKOAQoPUHJvdG9fUmVkaXNVc2VyEg0KBVRva2VuGAEg",
          "ASgJEhUKDU93bmVyR3JvdXBJZHMYAiADKAQSFAoMSm9pbkdyb3VwSWRzGAMg",
          "AygEEg4KBlVzZXJJZBgEIAEoBBIQCghVc2VyTmFtZRgFIAEoCRIdCgZHZW5k",
          "ZXIYBiABKA4yDS5Qcm90b19HZW5kZXJCF6oCFFByb3RvLlByb3RvSW50ZXJm",
          "YWNlYgZwcm90bzM="));
      // The two leading nulls mean no file-level enums or extensions are registered here. The six
      // names bind to Proto_RedisUser properties in the descriptor's field order, and Parser is
      // supplied for deserialization.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Proto.ProtoInterface.ProtoGenderReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Proto.ProtoInterface.Proto_RedisUser), global::Proto.ProtoInterface.Proto_RedisUser.Parser, new[]{ "Token", "OwnerGroupIds", "JoinGroupIds", "UserId", "UserName", "Gender" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion
