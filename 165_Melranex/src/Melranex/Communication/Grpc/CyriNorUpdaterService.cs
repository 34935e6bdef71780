#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Melranex.Communication.Grpc {
  public static class CyriNorUpdaterService
  {
    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)	{
      #if !GRPC_DISABLE_PROTOBUF_BUFFER_SERIALIZATION
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        context.Complete();
        return;
      }
      #endif
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>	{
      #if !GRPC_DISABLE_PROTOBUF_BUFFER_SERIALIZATION
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      #endif
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    #region Descriptor
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      get { return global::Melranex.Communication.Grpc.CyriNorUpdaterServiceReflection.Descriptor.Services[0]; }
    }
    #endregion
    #region Client and server stubs

    static readonly string __ServiceName = "CyriNorUpdaterService";

    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest> __Marshaller_melranex_communication_ipc_common_EncryptedRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Melranex.Communication.Ipc.Grpc.EncryptedRequest.Parser));
    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> __Marshaller_melranex_communication_ipc_common_EmptyResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Melranex.Communication.Ipc.Grpc.EmptyResponse.Parser));
    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyRequest> __Marshaller_melranex_communication_ipc_common_ECDHPublicKeyRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyRequest.Parser));
    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyResponse> __Marshaller_melranex_communication_ipc_common_ECDHPublicKeyResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyResponse.Parser));

    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse> __Method_Heartbeat = new grpc::Method<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Heartbeat",
        __Marshaller_melranex_communication_ipc_common_EncryptedRequest,
        __Marshaller_melranex_communication_ipc_common_EmptyResponse);

    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyRequest, global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyResponse> __Method_ExchangeSessionKeys = new grpc::Method<global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyRequest, global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ExchangeSessionKeys",
        __Marshaller_melranex_communication_ipc_common_ECDHPublicKeyRequest,
        __Marshaller_melranex_communication_ipc_common_ECDHPublicKeyResponse);

    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse> __Method_InstallProduct = new grpc::Method<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "InstallProduct",
        __Marshaller_melranex_communication_ipc_common_EncryptedRequest,
        __Marshaller_melranex_communication_ipc_common_EmptyResponse);

    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse> __Method_RegisterBrareVanProduct = new grpc::Method<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RegisterBrareVanProduct",
        __Marshaller_melranex_communication_ipc_common_EncryptedRequest,
        __Marshaller_melranex_communication_ipc_common_EmptyResponse);

    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse> __Method_InstallExtension = new grpc::Method<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "InstallExtension",
        __Marshaller_melranex_communication_ipc_common_EncryptedRequest,
        __Marshaller_melranex_communication_ipc_common_EmptyResponse);

    /// <summary>Base class for server-side implementations of CyriNorUpdaterService</summary>
    [grpc::BindServiceMethod(typeof(CyriNorUpdaterService), "BindService")]
    public abstract class CyriNorUpdaterServiceBase
    {
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> Heartbeat(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyResponse> ExchangeSessionKeys(global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> InstallProduct(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> RegisterBrareVanProduct(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> InstallExtension(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for CyriNorUpdaterService</summary>
    public class CyriNorUpdaterServiceClient : grpc::ClientBase<CyriNorUpdaterServiceClient>
    {
      /// <summary>Creates a new client for CyriNorUpdaterService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public CyriNorUpdaterServiceClient(grpc::ChannelBase channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for CyriNorUpdaterService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public CyriNorUpdaterServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected CyriNorUpdaterServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected CyriNorUpdaterServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Melranex.Communication.Ipc.Grpc.EmptyResponse Heartbeat(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return Heartbeat(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Melranex.Communication.Ipc.Grpc.EmptyResponse Heartbeat(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_Heartbeat, null, options, request);
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> HeartbeatAsync(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return HeartbeatAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> HeartbeatAsync(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_Heartbeat, null, options, request);
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyResponse ExchangeSessionKeys(global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ExchangeSessionKeys(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyResponse ExchangeSessionKeys(global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_ExchangeSessionKeys, null, options, request);
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyResponse> ExchangeSessionKeysAsync(global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ExchangeSessionKeysAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyResponse> ExchangeSessionKeysAsync(global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_ExchangeSessionKeys, null, options, request);
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Melranex.Communication.Ipc.Grpc.EmptyResponse InstallProduct(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return InstallProduct(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Melranex.Communication.Ipc.Grpc.EmptyResponse InstallProduct(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_InstallProduct, null, options, request);
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> InstallProductAsync(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return InstallProductAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> InstallProductAsync(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_InstallProduct, null, options, request);
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Melranex.Communication.Ipc.Grpc.EmptyResponse RegisterBrareVanProduct(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RegisterBrareVanProduct(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Melranex.Communication.Ipc.Grpc.EmptyResponse RegisterBrareVanProduct(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_RegisterBrareVanProduct, null, options, request);
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> RegisterBrareVanProductAsync(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RegisterBrareVanProductAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> RegisterBrareVanProductAsync(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_RegisterBrareVanProduct, null, options, request);
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Melranex.Communication.Ipc.Grpc.EmptyResponse InstallExtension(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return InstallExtension(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::Melranex.Communication.Ipc.Grpc.EmptyResponse InstallExtension(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_InstallExtension, null, options, request);
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> InstallExtensionAsync(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return InstallExtensionAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::Melranex.Communication.Ipc.Grpc.EmptyResponse> InstallExtensionAsync(global::Melranex.Communication.Ipc.Grpc.EncryptedRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_InstallExtension, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected override CyriNorUpdaterServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        return new CyriNorUpdaterServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    public static grpc::ServerServiceDefinition BindService(CyriNorUpdaterServiceBase serviceImpl)
    {
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_Heartbeat, serviceImpl.Heartbeat)
          .AddMethod(__Method_ExchangeSessionKeys, serviceImpl.ExchangeSessionKeys)
          .AddMethod(__Method_InstallProduct, serviceImpl.InstallProduct)
          .AddMethod(__Method_RegisterBrareVanProduct, serviceImpl.RegisterBrareVanProduct)
          .AddMethod(__Method_InstallExtension, serviceImpl.InstallExtension).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    public static void BindService(grpc::ServiceBinderBase serviceBinder, CyriNorUpdaterServiceBase serviceImpl)
    {
      serviceBinder.AddMethod(__Method_Heartbeat, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse>(serviceImpl.Heartbeat));
      serviceBinder.AddMethod(__Method_ExchangeSessionKeys, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyRequest, global::Melranex.Communication.Ipc.Grpc.ECDHPublicKeyResponse>(serviceImpl.ExchangeSessionKeys));
      serviceBinder.AddMethod(__Method_InstallProduct, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse>(serviceImpl.InstallProduct));
      serviceBinder.AddMethod(__Method_RegisterBrareVanProduct, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse>(serviceImpl.RegisterBrareVanProduct));
      serviceBinder.AddMethod(__Method_InstallExtension, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Melranex.Communication.Ipc.Grpc.EncryptedRequest, global::Melranex.Communication.Ipc.Grpc.EmptyResponse>(serviceImpl.InstallExtension));
    }

    [System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static class __Helper_MessageCache<T>
    {
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    #endregion
  }
}
#endregion
