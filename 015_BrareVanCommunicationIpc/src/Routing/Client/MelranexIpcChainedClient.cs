using BrareVan.Communication.Ipc.Chaining.Routing.Client;
using BrareVan.Communication.Ipc.Chaining.Transport;

namespace BrareVan.Communication.Ipc.Routing.Client;

/// <summary>A chained routing client over the pipe transport of <paramref name="channel"/>.</summary>
public class MelranexIpcChainedClient(string channel) : ChainableRoutingIpcClient(new GrpcTransportClient(channel), channel);
