/*
 * Builds a protobuf file descriptor once from serialized bytes embedded in the code, and exposes
 * it for reflection-based lookups. The static constructor decodes the bytes, links them against
 * the common descriptor from GrpcCommonReflection, and caches the result in a private field that
 * the Descriptor property returns.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;

namespace Melranex.Communication.Grpc {
  public static class CyriNorUpdaterServiceReflection {

    #region Descriptor
    private static pbr::FileDescriptor descriptor;




    /// <summary>
    /// C# runs the static constructor before the first static member access, so readers get the
    /// built descriptor; if construction throws, access fails with TypeInitializationException.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    #endregion

    static CyriNorUpdaterServiceReflection() {
      // The serialized descriptor is stored as base64 split into concatenated chunks; invalid
      // base64 would throw FormatException here.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CitHcnBjL05vcmRTZWN1cml0eUNlbnRlclVwZGF0ZXJTZXJ2aWNlLnByb3Rv",
            "GhVHcnBjL0dycGNDb21tb24ucHJvdG8y8wQKIE5vcmRTZWN1cml0eUNlbnRl",
            "clVwZGF0ZXJTZXJ2aWNlEmoKCUhlYXJ0YmVhdBIvLm5vcmQuY29tbXVuaWNh",
            "dGlvbi5pcGMuY29tbW9uLkVuY3J5cHRlZFJlcXVlc3QaLC5ub3JkLmNvbW11",
            "bmljYXRpb24uaXBjLmNvbW1vbi5FbXB0eVJlc3BvbnNlEoABChNFeGNoYW5n",
            "ZVNlc3Npb25LZXlzEjMubm9yZC5jb21tdW5pY2F0aW9uLmlwYy5jb21tb24u",
            "RUNESFB1YmxpY0tleVJlcXVlc3QaNC5ub3JkLmNvbW11bmljYXRpb24uaXBj",
            "LmNvbW1vbi5FQ0RIUHVibGljS2V5UmVzcG9uc2USbwoOSW5zdGFsbFByb2R1",
            "Y3QSLy5ub3JkLmNvbW11bmljYXRpb24uaXBjLmNvbW1vbi5FbmNyeXB0ZWRS",
            "ZXF1ZXN0Giwubm9yZC5jb21tdW5pY2F0aW9uLmlwYy5jb21tb24uRW1wdHlS",
            "ZXNwb25zZRJ8ChtSZWdpc3Rlck5vcmRTZWN1cml0eVByb2R1Y3QSLy5ub3Jk",
            "LmNvbW11bmljYXRpb24uaXBjLmNvbW1vbi5FbmNyeXB0ZWRSZXF1ZXN0Giwu",
            "bm9yZC5jb21tdW5pY2F0aW9uLmlwYy5jb21tb24uRW1wdHlSZXNwb25zZRJx",
            "ChBJbnN0YWxsRXh0ZW5zaW9uEi8ubm9yZC5jb21tdW5pY2F0aW9uLmlwYy5j",
            "b21tb24uRW5jcnlwdGVkUmVxdWVzdBosLm5vcmQuY29tbXVuaWNhdGlvbi5p",
            "cGMuY29tbW9uLkVtcHR5UmVzcG9uc2VCGqoCF05vcmQuQ29tbXVuaWNhdGlv",
            "bi5HcnBjUABiBnByb3RvMw=="));
      // The dependency array resolves types defined in the common descriptor, and the three nulls
      // bind no enum, extension or message CLR types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Melranex.Communication.Ipc.Grpc.GrpcCommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }

  }
}
#endregion Designer generated code
