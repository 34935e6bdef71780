using Autofac;
using BrareVan.Communication.Ipc.Discovery.Discovery;
using BrareVan.Communication.Ipc.Routing.Client;

namespace BrareVan.Communication.Ipc.Discovery.Autofac;

/// <summary>Autofac registration for discovery.</summary>
public class ClientBuilder
{
    /// <summary>
    /// One container builder and one router are kept, and every Add call registers against them.
    /// </summary>
    private readonly ContainerBuilder _builder;
    private readonly MelranexGrpcClientRouter _client;

    /// <summary>Required default constructor.</summary>
    /// <param name="builder">Autofac container builder to associate with.</param>
    /// <param name="client">Client to register discovery with.</param>
    public ClientBuilder(ContainerBuilder builder, MelranexGrpcClientRouter client)
    {
        _builder = builder;
        _client = client;
    }

    /// <summary>
    /// Registers a client of the associated router as the interface.
    /// </summary>
    /// <typeparam name="T">Interface to register as.</typeparam>
    /// <param name="bubbleServerException">Whether client should bubble exceptions.</param>
    public ClientBuilder Add<T>(bool bubbleServerException = true) where T : class
    {
        // The registration is lazy and singleton, so the proxy is built on the first resolve and
        // then shared. Exceptions bubble by default here, while the static GetClientOf defaults to
        // not bubbling.
        _builder.Register(_ => _client.GetWrappedLike<T>(bubbleServerException)).As<T>().SingleInstance();
        return this;
    }

    /// <summary>
    /// Registers discovered clients as named client to communicate with the capability.
    /// Client with the PipeName {baseName}_{interfaceName).
    /// </summary>
    /// <typeparam name="T">Interface to register as. Postfix for discovery should be the name of the interface.</typeparam>
    /// <param name="baseName">Base name for discovery. Client of specific channels should be
    /// BaseName_InterfaceName.</param>
    /// <param name="bubbleServerException">Whether client should bubble exceptions.</param>
    public ClientBuilder AddNamed<T>(string baseName, bool bubbleServerException = true) where T : class
    {
        // The pipe name is built as {baseName}_{typeof(T).Name}. A later registration of the same
        // T replaces an earlier one when resolving.
        _builder.Register(_ => PipeDiscoveryExtensions.GetClientOf<T>(baseName, bubbleServerException)).As<T>()
            .SingleInstance();
        return this;
    }
}
