/*
 * Builds a protobuf file descriptor once, from serialized descriptor bytes held as a Base64
 * string, and exposes it through a read-only static property. The descriptor is built with the
 * common descriptor from GrpcCommonReflection as its one dependency. Reading that dependency first
 * means its type is initialised before this descriptor is assembled.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning restore 1591

namespace Melranex.Communication.Grpc {

  public static class ProductCommunicationServiceReflection {

    #region Descriptor
    /// <summary>File descriptor for GrpcService/ProductCommunicationService.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The first access runs the static constructor. If building the descriptor throws there,
      // this access raises a TypeInitializationException instead of returning a value.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor, which the runtime runs once before the type is
    /// first used.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static ProductCommunicationServiceReflection() {
      // The fragments are joined into one string before decoding. A malformed string makes
      // FromBase64String throw a FormatException.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiZHcnBjL1Byb2R1Y3RDb21tdW5pY2F0aW9uU2VydmljZS5wcm90bxIbUHJv",
            "ZHVjdENvbW11bmljYXRpb25TZXJ2aWNlGhVHcnBjL0dycGNDb21tb24ucHJv",
            "dG8yzAcKG1Byb2R1Y3RDb21tdW5pY2F0aW9uU2VydmljZRJxCgxVcGRhdGVz",
            "Rm91bmQSLy5ub3JkLmNvbW11bmljYXRpb24uaXBjLmNvbW1vbi5FbmNyeXB0",
            "ZWRSZXF1ZXN0GjAubm9yZC5jb21tdW5pY2F0aW9uLmlwYy5jb21tb24uRW5j",
            "cnlwdGVkUmVzcG9uc2USdgoRVXBkYXRlc0Rvd25sb2FkZWQSLy5ub3JkLmNv",
            "bW11bmljYXRpb24uaXBjLmNvbW1vbi5FbmNyeXB0ZWRSZXF1ZXN0GjAubm9y",
            "ZC5jb21tdW5pY2F0aW9uLmlwYy5jb21tb24uRW5jcnlwdGVkUmVzcG9uc2US",
            "bwoOTm9VcGRhdGVzRm91bmQSLy5ub3JkLmNvbW11bmljYXRpb24uaXBjLmNv",
            "bW1vbi5FbmNyeXB0ZWRSZXF1ZXN0Giwubm9yZC5jb21tdW5pY2F0aW9uLmlw",
            "Yy5jb21tb24uRW1wdHlSZXNwb25zZRJxChBVcGRhdGVzSW5zdGFsbGVkEi8u",
            "bm9yZC5jb21tdW5pY2F0aW9uLmlwYy5jb21tb24uRW5jcnlwdGVkUmVxdWVz",
            "dBosLm5vcmQuY29tbXVuaWNhdGlvbi5pcGMuY29tbW9uLkVtcHR5UmVzcG9u",
            "c2USdAoTQXBwU2h1dGRvd25SZXF1aXJlZBIvLm5vcmQuY29tbXVuaWNhdGlv",
            "bi5pcGMuY29tbW9uLkVuY3J5cHRlZFJlcXVlc3QaLC5ub3JkLmNvbW11bmlj",
            "YXRpb24uaXBjLmNvbW1vbi5FbXB0eVJlc3BvbnNlEnUKFFN5c3RlbVJlYm9v",
            "dFJlcXVpcmVkEi8ubm9yZC5jb21tdW5pY2F0aW9uLmlwYy5jb21tb24uRW5j",
            "cnlwdGVkUmVxdWVzdBosLm5vcmQuY29tbXVuaWNhdGlvbi5pcGMuY29tbW9u",
            "LkVtcHR5UmVzcG9uc2USdwoWVXBkYXRlc0ZhaWxlZFRvSW5zdGFsbBIvLm5v",
            "cmQuY29tbXVuaWNhdGlvbi5pcGMuY29tbW9uLkVuY3J5cHRlZFJlcXVlc3Qa",
            "LC5ub3JkLmNvbW11bmljYXRpb24uaXBjLmNvbW1vbi5FbXB0eVJlc3BvbnNl",
            "EngKF1VwZGF0ZXNGYWlsZWRUb0Rvd25sb2FkEi8ubm9yZC5jb21tdW5pY2F0",
            "aW9uLmlwYy5jb21tb24uRW5jcnlwdGVkUmVxdWVzdBosLm5vcmQuY29tbXVu",
            "aWNhdGlvbi5pcGMuY29tbW9uLkVtcHR5UmVzcG9uc2VCGqoCF05vcmQuQ29t",
            "bXVuaWNhdGlvbi5HcnBjUABiBnByb3RvMw=="));
      // The dependency array passes the descriptor of the imported common file so its types can be
      // resolved. The three null arguments register no CLR enum, extension or message types for
      // this file.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Melranex.Communication.Ipc.Grpc.GrpcCommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion

  }
}
#endregion Designer generated code
