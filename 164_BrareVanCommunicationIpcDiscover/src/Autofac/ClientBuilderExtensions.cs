using Autofac;
using BrareVan.Communication.Ipc.Discovery.Discovery;
using BrareVan.Communication.Ipc.Routing.Client;

namespace BrareVan.Communication.Ipc.Discovery.Autofac;

/// <summary>Discovery registration extension methods.</summary>
public static class ClientBuilderExtensions
{
    /// <summary>Registers clients associated with the <see cref="MelranexGrpcClientRouter"/>.</summary>
    /// <param name="builder">Autofac container builder.</param>
    /// <param name="client">Client to register discovery with.</param>
    public static ClientBuilder WithClient(this ContainerBuilder builder, MelranexGrpcClientRouter client)
    {
        // Returns a new builder on every call, so chains that use different routers do not share
        // any state.
        return new ClientBuilder(builder, client);
    }
}
