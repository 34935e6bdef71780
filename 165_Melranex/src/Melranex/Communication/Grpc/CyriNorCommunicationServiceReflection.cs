/*
 * Builds a protobuf file descriptor once per process from an embedded base64 serialized
 * descriptor, linking it to the descriptor from GrpcCommonReflection so references into that file
 * resolve. Callers read it through Descriptor, which the static constructor fills before its first
 * use.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Melranex.Communication.Grpc {

  public static class CyriNorCommunicationServiceReflection {
    #region Descriptor
    /// <summary>
    /// Returns the cached instance and never rebuilds it.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first member access. If the base64 text is malformed, FromBase64String
    /// throws, and every later access then fails with TypeInitializationException.
    /// </summary>
    static CyriNorCommunicationServiceReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
              "CjFHcnBjL05vcmRTZWN1cml0eUNlbnRlckNvbW11bmljYXRpb25TZXJ2aWNl",
              "LnByb3RvEiZOb3JkU2VjdXJpdHlDZW50ZXJDb21tdW5pY2F0aW9uU2Vydmlj",
              "ZRoVR3JwYy9HcnBjQ29tbW9uLnByb3RvMt0GCiZOb3JkU2VjdXJpdHlDZW50",
              "ZXJDb21tdW5pY2F0aW9uU2VydmljZRJxCgxVcGRhdGVzRm91bmQSLy5ub3Jk",
              "LmNvbW11bmljYXRpb24uaXBjLmNvbW1vbi5FbmNyeXB0ZWRSZXF1ZXN0GjAu",
              "bm9yZC5jb21tdW5pY2F0aW9uLmlwYy5jb21tb24uRW5jcnlwdGVkUmVzcG9u",
              "c2USdgoRVXBkYXRlc0Rvd25sb2FkZWQSLy5ub3JkLmNvbW11bmljYXRpb24u",
              "aXBjLmNvbW1vbi5FbmNyeXB0ZWRSZXF1ZXN0GjAubm9yZC5jb21tdW5pY2F0",
              "aW9uLmlwYy5jb21tb24uRW5jcnlwdGVkUmVzcG9uc2USbwoOTm9VcGRhdGVz",
              "Rm91bmQSLy5ub3JkLmNvbW11bmljYXRpb24uaXBjLmNvbW1vbi5FbmNyeXB0",
              "ZWRSZXF1ZXN0Giwubm9yZC5jb21tdW5pY2F0aW9uLmlwYy5jb21tb24uRW1w",
              "dHlSZXNwb25zZRJxChBVcGRhdGVzSW5zdGFsbGVkEi8ubm9yZC5jb21tdW5p",
              "Y2F0aW9uLmlwYy5jb21tb24uRW5jcnlwdGVkUmVxdWVzdBosLm5vcmQuY29t",
              "bXVuaWNhdGlvbi5pcGMuY29tbW9uLkVtcHR5UmVzcG9uc2USdAoTQXBwU2h1",
              "dGRvd25SZXF1aXJlZBIvLm5vcmQuY29tbXVuaWNhdGlvbi5pcGMuY29tbW9u",
              "LkVuY3J5cHRlZFJlcXVlc3QaLC5ub3JkLmNvbW11bmljYXRpb24uaXBjLmNv",
              "bW1vbi5FbXB0eVJlc3BvbnNlEnUKFFN5c3RlbVJlYm9vdFJlcXVpcmVkEi8u",
              "bm9yZC5jb21tdW5pY2F0aW9uLmlwYy5jb21tb24uRW5jcnlwdGVkUmVxdWVz",
              "dBosLm5vcmQuY29tbXVuaWNhdGlvbi5pcGMuY29tbW9uLkVtcHR5UmVzcG9u",
              "c2USdwoWVXBkYXRlc0ZhaWxlZFRvSW5zdGFsbBIvLm5vcmQuY29tbXVuaWNh",
              "dGlvbi5pcGMuY29tbW9uLkVuY3J5cHRlZFJlcXVlc3QaLC5ub3JkLmNvbW11",
              "bmljYXRpb24uaXBjLmNvbW1vbi5FbXB0eVJlc3BvbnNlQhqqAhdOb3JkLkNv",
              "bW11bmljYXRpb24uR3JwY1AAYgZwcm90bzM="));
      // Reading GrpcCommonReflection.Descriptor here runs that class's static initialization
      // first, so the dependency exists before this file is linked. GeneratedClrTypeInfo with
      // three nulls attaches no generated CLR message, enum or extension types to this descriptor.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Melranex.Communication.Ipc.Grpc.GrpcCommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion

  }

}

#endregion Designer generated code
#pragma warning restore 1591, 0612, 3021
