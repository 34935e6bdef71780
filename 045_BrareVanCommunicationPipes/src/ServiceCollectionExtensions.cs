/*
 * Registers the named-pipe messaging services in a Microsoft dependency-injection container. These
 * are the shared encryption and read/write services, the server side with its request handlers and
 * the NamedPipeServer they feed, and the client side with its stream pool, lookup and message
 * sources. AddPipes chains the internal registrations, and trust services come from
 * AddPipeDefaultTrust or from the caller. ThrowMaybe rejects empty settings while services are
 * added. The settings factories check for trust services only when first resolved, so trust may be
 * registered before or after AddPipes.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Post;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.PipeTypes.Trust;

namespace BrareVan.Communication.Pipes;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Fails before any provider is built when the client has no pipe names to watch: an empty
    /// array throws, and otherwise the same collection is returned so the call can sit in a chain.
    /// </summary>
    internal static IServiceCollection ThrowMaybe(this IServiceCollection services, PipeClientSettings settings)
    {
        if (settings.PipeNamesObserved.Length == 0)
        {
            throw new PipeMisconfiguredException("PipeNamesObserved must not be empty.");
        }

        return services;
    }

    /// <summary>
    /// Same early check for the server: a null or empty BaseName of the public name throws
    /// PipeMisconfiguredException.
    /// </summary>
    internal static IServiceCollection ThrowMaybe(this IServiceCollection services, PipeServerSettings settings)
    {
        if (string.IsNullOrEmpty(settings.ServerNamePublic.BaseName))
        {
            throw new PipeMisconfiguredException("ServerNamePublic must not be empty.");
        }

        return services;
    }

    /// <summary>
    /// All four are singletons, so one key store and one cipher instance are shared by every user
    /// of the private and public read/write services in the provider.
    /// </summary>
    internal static IServiceCollection AddPipeReadWriteInternal(this IServiceCollection services)
    {
        return services.AddSingleton<IKeyStorage, SecureKeyStorage>()
                .AddSingleton<IMessageCipher, SodiumMessageCipher>()
                .AddSingleton<IPrivateReadWrite, PrivateReadWrite>()
                .AddSingleton<IPublicReadWrite, PublicReadWrite>();
    }

    public static IServiceCollection AddPipeDefaultTrust(this IServiceCollection services)
    {
        // One DefaultProcessTrust singleton serves both IProcessTrust and IProcessInfo. Resolving
        // either interface gives the same instance and the same state. Off Windows the same-user
        // stand-in takes its place.
        if (!OperatingSystem.IsWindows())
        {
            // Both branches register the same CertificateHashStorage; only the concrete type
            // behind IProcessTrust and IProcessInfo differs.
            return services.AddSingleton<ICertificateHashStorage, CertificateHashStorage>()
                .AddSingleton<SameUserProcessTrust>()
                .AddSingleton<IProcessTrust>(s => s.GetRequiredService<SameUserProcessTrust>())
                .AddSingleton<IProcessInfo>(s => s.GetRequiredService<SameUserProcessTrust>());
        }

        return services.AddSingleton<ICertificateHashStorage, CertificateHashStorage>()
                .AddSingleton<DefaultProcessTrust>()
                .AddSingleton<IProcessTrust>(s => s.GetRequiredService<DefaultProcessTrust>())
                .AddSingleton<IProcessInfo>(s => s.GetRequiredService<DefaultProcessTrust>());
    }

    /// <summary>
    /// Resolves both trust interfaces and throws if either is unregistered; it is called from the
    /// settings factories, so the check runs when settings are first resolved rather than when
    /// services are added.
    /// </summary>
    private static IServiceProvider RequireTrustImplementation(this IServiceProvider provider)
    {
        if (provider.GetService<IProcessTrust>() == null || provider.GetService<IProcessInfo>() == null)
        {
            throw new PipeMisconfiguredException("'IProcessTrust' and 'IProcessInfo' must be registered manually, providing your own implementation.");
        }

        return provider;
    }

    /// <summary>
    /// Each handler is registered once as its concrete type and then forwarded by factories to its
    /// interfaces, so each interface resolves to that one shared instance. The repeated
    /// IServeRequest registrations accumulate: resolving IEnumerable of it yields every handler in
    /// registration order, including any added later, such as CacheControlTarget in AddPipes, as
    /// long as it is added before the provider is built.
    /// </summary>
    internal static IServiceCollection AddPipeServerInternal(
           this IServiceCollection services,
           PipeServerSettings settings)
    {
        // NamedPipeServer is created by the server stream pool from the public name and timeouts,
        // with IServeCancellation resolved to the CancelTarget singleton and the full handler
        // list. Unlike the other targets, CancelTarget is not offered as IProvideServerInfo, and
        // ServeServerInformation is registered only as a handler.
        return services.ThrowMaybe(settings).AddSingleton<PipeServerSettings>(p =>
        {
            // Throws when trust services are missing, so any service that needs these settings
            // hits this check on its first resolution.
            p.RequireTrustImplementation();
            return settings;
        })
                     .AddSingleton<IPipeAllow>(s =>
                     {
                         // Built from the captured settings, not from the resolved
                         // PipeServerSettings, so this factory does not run the trust check.
                         return new PipeAllow(settings.AllowedReadWrite);
                     })

                     .AddSingleton<IServerStreamPool, ServerStreamPool>()

                     // Requests
                     .AddSingleton<ServeTypeMethodCall>()
                         //   Extracting from provider
                         .AddSingleton<IServeRequest<IpcRequest, IpcResponse>>(s => s.GetRequiredService<ServeTypeMethodCall>())
                         .AddSingleton<IProvideServerInfo>(s => s.GetRequiredService<ServeTypeMethodCall>())
                     .AddSingleton<ServeCommandTarget>()
                     .AddSingleton<ICommandTarget>(s => s.GetRequiredService<ServeCommandTarget>())
                         .AddSingleton<IServeRequest<IpcRequest, IpcResponse>>(s => s.GetRequiredService<ServeCommandTarget>())
                         .AddSingleton<IProvideServerInfo>(s => s.GetRequiredService<ServeCommandTarget>())
                     .AddSingleton<ServeEventTarget>()
                     .AddSingleton<IEventTarget>(s => s.GetRequiredService<ServeEventTarget>())
                         .AddSingleton<IServeRequest<IpcRequest, IpcResponse>>(s => s.GetRequiredService<ServeEventTarget>())
                         .AddSingleton<IProvideServerInfo>(s => s.GetRequiredService<ServeEventTarget>())
                     .AddSingleton<ServeQueryTarget>()
                     .AddSingleton<IQueryTarget>(s => s.GetRequiredService<ServeQueryTarget>())
                         .AddSingleton<IServeRequest<IpcRequest, IpcResponse>>(s => s.GetRequiredService<ServeQueryTarget>())
                         .AddSingleton<IProvideServerInfo>(s => s.GetRequiredService<ServeQueryTarget>())
                     .AddSingleton<PostTarget>()
                     .AddSingleton<IPostTarget>(s => s.GetRequiredService<PostTarget>())
                         .AddSingleton<IServeRequest<IpcRequest, IpcResponse>>(s => s.GetRequiredService<PostTarget>())
                         .AddSingleton<IProvideServerInfo>(s => s.GetRequiredService<PostTarget>())
                     .AddSingleton<CancelTarget>()
                     .AddSingleton<IServeCancellation>(s => s.GetRequiredService<CancelTarget>())
                         .AddSingleton<IServeRequest<IpcRequest, IpcResponse>>(s => s.GetRequiredService<CancelTarget>())
                     .AddSingleton<IServeRequest<IpcRequest, IpcResponse>, ServeServerInformation>()

                     .AddSingleton<NamedPipeServer>(s => s.GetRequiredService<IServerStreamPool>()
                                                          .GetPipeServer(settings.ServerNamePublic, settings.ServeTimeout, settings.Timeouts,
                                                                         s.GetRequiredService<IServeCancellation>(),
                                                                         s.GetRequiredService<IEnumerable<IServeRequest<IpcRequest, IpcResponse>>>()));
    }

    private static IServiceCollection AddPipeClientInternal(this IServiceCollection services, PipeClientSettings settings)
    {
        return services.ThrowMaybe(settings).AddSingleton<PipeClientSettings>(p =>
        {
            // Same deferred trust check as for the server settings.
            p.RequireTrustImplementation();
            return settings;
        })
                     .AddSingleton<IClientStreamPool, ClientStreamPool>(s =>
                     {
                         // Constructed by hand to pass settings.Timeouts, which the container does
                         // not hold; resolution fails if no ILoggerFactory is registered, because
                         // GetRequiredService throws for a missing service.
                         return new ClientStreamPool(s.GetRequiredService<IKeyStorage>(), s.GetRequiredService<IProcessInfo>(),
                                                     s.GetRequiredService<IPublicReadWrite>(), s.GetRequiredService<IPrivateReadWrite>(), s.GetRequiredService<ILoggerFactory>(), settings.Timeouts);
                     })
                     .AddSingleton<IPipeLookup>(s =>
                     {
                         // The observed pipe names come from the captured settings, which
                         // ThrowMaybe has already checked to be non-empty.
                         return new PipeLookup(settings.PipeNamesObserved);
                     })
                     .AddSingleton<IPipeDiscovery, PipeDiscovery>()
                     .AddSingleton<IEventSource, EventSource>()
                     .AddSingleton<IQuerySource, QuerySource>()
                     .AddSingleton<ICommandSource, CommandSource>()
                     .AddSingleton<IPostSource, PostSource>()
                     .AddSingleton<IServerInfoDataCache, ServerInfoDataCache>();
    }

    /// <summary>
    /// Does not register trust services: call AddPipeDefaultTrust or register IProcessTrust and
    /// IProcessInfo yourself, or resolving either settings type throws.
    /// </summary>
    public static IServiceCollection AddPipes(this IServiceCollection services,
                                              PipeServerSettings settingsServer,
                                              PipeClientSettings settingsClient)
    {
        // Client settings go through WithServer with the server settings before validation, so
        // ThrowMaybe checks the combined value; CacheControlTarget joins the server's handler list
        // because all IServeRequest registrations are collected when the provider resolves them.
        return services.AddPipeReadWriteInternal()
                     .AddPipeServerInternal(settingsServer)
                     .AddPipeClientInternal(settingsClient.WithServer(settingsServer))

                     .AddSingleton<IServeRequest<IpcRequest, IpcResponse>, CacheControlTarget>()
                         .AddSingleton<ICacheControlSource, CacheControlSource>()

                     .AddSingleton<IQuery, PipeQuery>()
                     .AddSingleton<PipeHost>();
    }
}
