/*
 * Wires up named-pipe client pools, server pools, servers and the event, post and query endpoints
 * that run over them. One process-wide set of read/write handlers, key storage, certificate hash
 * storage and process trust is built when the class is first used, and every pool created from a
 * logger factory alone shares it. Overloads taking an IServiceProvider resolve those parts from
 * the container instead and keep one pool per logger factory. Every server builder except
 * GetPipeServerWithEventTarget goes through GetDefaultPipeServer, which appends a
 * server-information endpoint before asking the pool for the server.
 */
namespace BrareVan.Communication.Pipes.Factory;

using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Communication.Pipes.Server;
using BrareVan.ErrorDrain;

public static class PipeFactory
{
    /// <summary>
    /// Caches are keyed by logger factory instance; nothing in this class removes entries, so a
    /// pool built here stays for the life of the process.
    /// </summary>
    private static readonly ConcurrentDictionary<ILoggerFactory, ClientStreamPool> _clientStreamPoolProviderSet = new ConcurrentDictionary<ILoggerFactory, ClientStreamPool>();
    private static readonly ConcurrentDictionary<ILoggerFactory, ServerStreamPool> _serverStreamPoolProviderSet = new ConcurrentDictionary<ILoggerFactory, ServerStreamPool>();

    /// <summary>
    /// Static initializers run in textual order, so this must stay above DefaultCertHashStorage;
    /// swapped, that property would read a default struct and get null.
    /// </summary>
    private static ReadWriteAndStorage DefaultReadWriteAndStorage { get; } = GetReadWriteAndStorage();

    public static ICertificateHashStorage DefaultCertHashStorage { get; } = DefaultReadWriteAndStorage.CertHashStorage;

    /// <summary>
    /// The trust object fills both the ProcessTrust and ProcessInfo slots, and the key storage
    /// given to the private reader/writer is also exposed on its own, so pools built from this
    /// bundle share the same instances.
    /// </summary>
    private static ReadWriteAndStorage GetReadWriteAndStorage()
    {
        var certificateHashStorage = new CertificateHashStorage();
        // Off Windows the same-user stand-in replaces the signature-based trust.
        PipeTypes.Trust.IProcessTrust defaultProcessTrust = OperatingSystem.IsWindows() ? new DefaultProcessTrust(certificateHashStorage) : new SameUserProcessTrust();
        var secureKeyStorage = new SecureKeyStorage(defaultProcessTrust);
        // The ProcessInfo cast needs both trust types to implement IProcessInfo; if one does not,
        // the static initializer throws and the whole class fails to initialize.
        return new ReadWriteAndStorage(
            PublicReadWrite: new PublicReadWrite(),
            PrivateReadWrite: new PrivateReadWrite(secureKeyStorage, new SodiumMessageCipher()),
            CertHashStorage: certificateHashStorage,
            ProcessTrust: defaultProcessTrust,
            ProcessInfo: (PipeTypes.Trust.IProcessInfo)defaultProcessTrust,
            KeyStorage: secureKeyStorage);
    }

    /// <summary>
    /// Only the service provider from the first call for a given logger factory is used; later
    /// calls with another provider get the cached pool. Under concurrent first calls the factory
    /// lambda may run more than once, but only one pool is kept.
    /// </summary>
    public static IClientStreamPool GetPipeClientStreamPool(this IServiceProvider serviceProvider, ILoggerFactory loggerFactory)
    {
        return _clientStreamPoolProviderSet.GetOrAdd(
            loggerFactory,
            (ILoggerFactory logFac) => new ClientStreamPool(
                serviceProvider.GetRequiredService<IKeyStorage>(),
                serviceProvider.GetRequiredService<PipeTypes.Trust.IProcessInfo>(),
                serviceProvider.GetRequiredService<IPublicReadWrite>(),
                serviceProvider.GetRequiredService<IPrivateReadWrite>(),
                logFac,
                PipeTimeouts.DefaultClient));
    }

    /// <summary>
    /// Same caching as the client pool, with the allow policy taken from the container rather than
    /// built from a SID list.
    /// </summary>
    public static IServerStreamPool GetPipeServerStreamPool(this IServiceProvider serviceProvider, ILoggerFactory loggerFactory)
    {
        return _serverStreamPoolProviderSet.GetOrAdd(
            loggerFactory,
            (ILoggerFactory logFac) => new ServerStreamPool(
                serviceProvider.GetRequiredService<IPipeAllow>(),
                serviceProvider.GetRequiredService<IKeyStorage>(),
                serviceProvider.GetRequiredService<PipeTypes.Trust.IProcessInfo>(),
                serviceProvider.GetRequiredService<IPublicReadWrite>(),
                serviceProvider.GetRequiredService<IPrivateReadWrite>(),
                logFac));
    }

    public static IEventSource GetEventSource(this IServiceProvider serviceProvider, ILoggerFactory loggerFactory, params PipePublicName[] targetPipes)
    {
        // With no target pipes the lookup comes from the container; with any names, only those
        // pipes are used.
        IPipeLookup pipeLookup = targetPipes.Length == 0 ? serviceProvider.GetRequiredService<IPipeLookup>() : new PipeLookup(targetPipes);
        var clientPipePool = serviceProvider.GetPipeClientStreamPool(loggerFactory);
        // Each event source gets its own server-info cache, filled through the shared, cached
        // client pool.
        var serverInfoDataCache = new ServerInfoDataCache(new PipeClientSettings(), clientPipePool, loggerFactory.CreateLogger<ServerInfoDataCache>());
        return new EventSource(
            pipeLookup,
            clientPipePool,
            serverInfoDataCache,
            loggerFactory.CreateLogger<EventSource>());
    }

    /// <summary>
    /// Unlike the service-provider overload, this builds a new client pool on every call, backed by
    /// the shared default storage.
    /// </summary>
    internal static IEventSource GetEventSource(this ILoggerFactory loggerFactory, params PipePublicName[] pipes)
    {
        var clientPipePool = loggerFactory.GetPipeClientStreamPool();
        PipeLookup pipeLookup = new PipeLookup(pipes);
        var serverInfoDataCache = new ServerInfoDataCache(new PipeClientSettings(), clientPipePool, loggerFactory.CreateLogger<ServerInfoDataCache>());
        return new EventSource(
            pipeLookup,
            clientPipePool,
            serverInfoDataCache,
            loggerFactory.CreateLogger<EventSource>());
    }
    internal static BrareVan.Communication.Pipes.Server.NamedPipeServer GetPipeServerWithEventTarget(this IServiceProvider serviceProvider, ILoggerFactory loggerFactory, PipePublicName name)
    {
        var eventTargetImpl = new ServeEventTarget(loggerFactory.CreateLogger<ServeEventTarget>());
        // The information endpoint reports only the event target, not the cancel target.
        var infoTargetImpl = new ServeServerInformation([eventTargetImpl]);
        // The cancel target is passed both as the cancellation handler and among the served
        // endpoints.
        var serverImpl = new CancelTarget(loggerFactory.CreateLogger<CancelTarget>());
        var pipePool = serviceProvider.GetPipeServerStreamPool(loggerFactory);
        // This calls the pool directly, so GetDefaultPipeServer does not append a second
        // information endpoint.
        return pipePool.GetPipeServer(name, PipeStreamConfig.ServerServeDefaultTimeout, PipeTimeouts.DefaultServer, serverImpl, [eventTargetImpl, infoTargetImpl, serverImpl]);
    }

    #region obsolete method
    [Obsolete("use Events, Commands or Queries instead.")]
    public static BrareVan.Communication.Pipes.Server.NamedPipeServer GetPipeServer(
        this ILoggerFactory loggerFactory,
        PipePublicName name,
        params IServeAny[] serveImplementations)
    {
        // All given implementations are wrapped in one method-call request handler, and the call
        // goes through the internal overload, which builds a fresh server pool with an empty SID
        // list.
        return loggerFactory.GetPipeServer(
            name,
            (IServeCancellation)new CancelTarget(loggerFactory.CreateLogger<CancelTarget>()),
            new ServeTypeMethodCall(serveImplementations, loggerFactory.CreateLogger<ServeTypeMethodCall>()));
    }

    #endregion
    /// <summary>
    /// Not cached: each call creates a new server pool over the default shared storage, with the
    /// allow policy built from the given SIDs.
    /// </summary>
    internal static IServerStreamPool GetPipeServerStreamPool(this ILoggerFactory loggerFactory, System.Security.Principal.SecurityIdentifier[] allowedReadWrite)
    {
        return new ServerStreamPool(
            new PipeAllow(allowedReadWrite),
            DefaultReadWriteAndStorage.KeyStorage,
            DefaultReadWriteAndStorage.ProcessInfo,
            DefaultReadWriteAndStorage.PublicReadWrite,
            DefaultReadWriteAndStorage.PrivateReadWrite,
            loggerFactory);
    }

    internal static BrareVan.Communication.Pipes.Server.NamedPipeServer GetPipeServer(
        this ILoggerFactory loggerFactory,
        PipePublicName name,
        IServeCancellation cancellation,
        params IServeRequest<Common.IpcRequest, Common.IpcResponse>[] servers)
    {
        // An empty SID array is passed, so the allow policy gets no extra identities from this
        // path.
        return loggerFactory.GetPipeServerStreamPool(Array.Empty<System.Security.Principal.SecurityIdentifier>())
            .GetDefaultPipeServer(name, cancellation, servers);
    }

    internal static BrareVan.Communication.Pipes.Server.NamedPipeServer GetDefaultPipeServer(
        this IServerStreamPool pool,
        PipePublicName name,
        IServeCancellation cancellation,
        params IServeRequest<Common.IpcRequest, Common.IpcResponse>[] servers)
    {
        // Supplies the default server timeouts and forwards everything else unchanged.
        return pool.GetDefaultPipeServer(name, PipeTimeouts.DefaultServer, cancellation, servers);
    }

    internal static BrareVan.Communication.Pipes.Server.NamedPipeServer GetDefaultPipeServer(
        this IServerStreamPool pool,
        PipePublicName name,
        PipeTimeouts timeouts,
        IServeCancellation cancellation,
        params IServeRequest<Common.IpcRequest, Common.IpcResponse>[] servers)
    {
        // Only handlers that also implement IProvideServerInfo feed the appended information
        // endpoint. For example, four handlers of which two provide info give a five-entry array,
        // with the info endpoint last listing those two.
        return pool.GetPipeServer(
            name,
            PipeStreamConfig.ServerServeDefaultTimeout,
            timeouts,
            cancellation,
            servers
                .Append(new ServeServerInformation(servers.Select(s => s as IProvideServerInfo).Where(s => s != null).ToArray()!))
                .ToArray());
    }

    /// <summary>
    /// Bundles the default objects so they are created once together and read by the pool builders
    /// below.
    /// </summary>
    private readonly record struct ReadWriteAndStorage(
        IPublicReadWrite PublicReadWrite,
        IPrivateReadWrite PrivateReadWrite,
        ICertificateHashStorage CertHashStorage,
        PipeTypes.Trust.IProcessTrust ProcessTrust,
        PipeTypes.Trust.IProcessInfo ProcessInfo,
        IKeyStorage KeyStorage);

    /// <summary>
    /// Creates a new, uncached client pool on each call, with default client timeouts.
    /// </summary>
    public static IClientStreamPool GetPipeClientStreamPool(this ILoggerFactory loggerFactory)
    {
        return loggerFactory.GetPipeClientStreamPool(PipeTimeouts.DefaultClient);
    }

    internal static IClientStreamPool GetPipeClientStreamPool(this ILoggerFactory loggerFactory, PipeTimeouts timeouts)
    {
        return new ClientStreamPool(
            DefaultReadWriteAndStorage.KeyStorage,
            DefaultReadWriteAndStorage.ProcessInfo,
            DefaultReadWriteAndStorage.PublicReadWrite,
            DefaultReadWriteAndStorage.PrivateReadWrite,
            loggerFactory,
            timeouts);
    }

    [Obsolete("use Events, Commands or Queries instead.")]
    public static T GetPipeClient<T>(
        this ILoggerFactory loggerFactory,
        PipePublicName name,
        System.Threading.CancellationToken token)
        where T : class
    {
        // The pool built here is not kept by this method; only the client it returns reaches the
        // caller.
        return loggerFactory.GetPipeClientStreamPool().GetClient<T>(name, token);
    }

    internal static BrareVan.Communication.Pipes.Post.IPostSource GetPostSource(
        this ILoggerFactory loggerFactory,
        PipePublicName[] pipeNamesObserved)
    {
        // Builds a fresh client pool and hands it to the overload below.
        return loggerFactory.GetPostSource(loggerFactory.GetPipeClientStreamPool(), pipeNamesObserved);
    }

    internal static BrareVan.Communication.Pipes.Post.IPostSource GetPostSource(
        this ILoggerFactory loggerFactory,
        IClientStreamPool pool,
        PipePublicName[] pipeNamesObserved)
    {
        // The lookup covers exactly the observed names, and the new cache is tied to the given
        // pool.
        PipeLookup pipeLoookup = new PipeLookup(pipeNamesObserved);
        var serverInfoDataCache = new ServerInfoDataCache(new PipeClientSettings(), pool, loggerFactory.CreateLogger<ServerInfoDataCache>());
        return new BrareVan.Communication.Pipes.Post.PostSource(pipeLoookup, pool, serverInfoDataCache, loggerFactory.CreateLogger<BrareVan.Communication.Pipes.Post.PostSource>());
    }

    /// <summary>
    /// Returns the client pool and server together with the query parts, so the caller holds every
    /// object the environment created.
    /// </summary>
    internal readonly record struct QueryEnvironment(
        Client.IClientStreamPool ClientPipePool,
        BrareVan.Communication.Pipes.Server.NamedPipeServer Server,
        IQuerySource Source,
        IQueryTarget Target,
        IQuery Query)
    {
    }

    internal static QueryEnvironment GetQueryEnvironment(
            this ILoggerFactory loggerFactory,
            PipePublicName serverName,
            PipePublicName[] pipeNamesObserved)
    {
        // One lookup, pool and cache are shared by the post source, query source and cache-control
        // source built below.
        PipeLookup pipeLookup = new PipeLookup(pipeNamesObserved);
        // The settings carry the server's own public name and are shared by the cache-control
        // source and the query object.
        PipeServerSettings serverSettings = new PipeServerSettings()
        {
            ServerNamePublic = serverName
        };
        IClientStreamPool pipePool = loggerFactory.GetPipeClientStreamPool();
        var serverInfoDataCache = new ServerInfoDataCache(new PipeClientSettings(), pipePool, loggerFactory.CreateLogger<ServerInfoDataCache>());
        var postSource = new BrareVan.Communication.Pipes.Post.PostSource(pipeLookup, pipePool, serverInfoDataCache, loggerFactory.CreateLogger<BrareVan.Communication.Pipes.Post.PostSource>());
        var querySource = new QuerySource(pipeLookup, pipePool, serverInfoDataCache, loggerFactory.CreateLogger<QuerySource>());
        var cacheControlSource = new CacheControlSource(pipeLookup, pipePool, serverSettings, loggerFactory.CreateLogger<CacheControlSource>());
        // The cache-control target is given the same cache instance that the post and query
        // sources were built with.
        var cacheControlTarget = new CacheControlTarget(serverInfoDataCache);
        var postTarget = new BrareVan.Communication.Pipes.Post.PostTarget(loggerFactory.CreateLogger<BrareVan.Communication.Pipes.Post.PostTarget>());
        var queryTarget = new ServeQueryTarget(loggerFactory.CreateLogger<ServeQueryTarget>());
        var cancellation = new CancelTarget(loggerFactory.CreateLogger<CancelTarget>());
        // The cancel target serves twice: as the cancellation handler and as one of the request
        // handlers.
        var server = loggerFactory.GetPipeServer(
            serverName,
            (IServeCancellation)cancellation,
            postTarget,
            cancellation,
            queryTarget,
            cacheControlTarget);
        // The query object pairs the outgoing post source with the post and query targets served
        // by this server.
        PipeQuery pipeQuery = new PipeQuery(
            postSource,
            postTarget,
            queryTarget,
            serverSettings,
            cacheControlSource,
            loggerFactory.CreateLogger<PipeQuery>());
        return new QueryEnvironment(pipePool, server, querySource, queryTarget, pipeQuery);
    }

    /// <summary>
    /// A standalone query source with its own new pool and cache, not shared with any other source.
    /// </summary>
    internal static IQuerySource GetQuerySource(
            this ILoggerFactory loggerFactory,
            PipePublicName[] pipeNamesObserved)
    {
        PipeLookup pipeLookup = new PipeLookup(pipeNamesObserved);
        IClientStreamPool pipePool = loggerFactory.GetPipeClientStreamPool();
        var serverInfoDataCache = new ServerInfoDataCache(new PipeClientSettings(), pipePool, loggerFactory.CreateLogger<ServerInfoDataCache>());
        return new QuerySource(pipeLookup, pipePool, serverInfoDataCache, loggerFactory.CreateLogger<QuerySource>());
    }

    internal static (BrareVan.Communication.Pipes.Server.NamedPipeServer, IQueryTarget) GetQueryTargetServer(
            this ILoggerFactory loggerFactory,
            PipePublicName serverName)
    {
        // Builds a minimal server exposing only the query target and cancellation, and returns the
        // target so the caller can use it alongside the server.
        var queryTarget = new ServeQueryTarget(loggerFactory.CreateLogger<ServeQueryTarget>());
        var cancellation = new CancelTarget(loggerFactory.CreateLogger<CancelTarget>());
        var server = loggerFactory.GetPipeServer(
            serverName,
            (IServeCancellation)cancellation,
            queryTarget,
            cancellation);
        return (server, queryTarget);
    }
}
