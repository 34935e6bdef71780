using Impromptu = BrareVan.Communication.Ipc.Routing.Client.Impromptu;
using IActLikeProxy = BrareVan.Communication.Ipc.Routing.Client.IActLikeProxy;

namespace BrareVan.Communication.Ipc.Discovery.Discovery;

using System;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Annotations.Logging;
using BrareVan.Communication.Ipc.Annotations.Utilities;
using BrareVan.Communication.Ipc.Discovery.Internal;
using BrareVan.Communication.Ipc.Routing.Client;
using BrareVan.Communication.Ipc.Routing.Server;
using BrareVan.Communication.Ipc.Routing.Utils;

/// <summary>
/// Provides base and extension methods for using <see cref="IpcClient"/> and <see cref="IpcServer"/>.
/// </summary>
public static class PipeDiscoveryExtensions
{
    /// <summary>
    /// Runs as async void so callers can drop the task, and any exception is caught and logged as
    /// an error instead of escaping to the synchronization context.
    /// </summary>
    internal static async void SafeIgnore(this Task task)
    {
        try
        {
            // ConfigureAwait(false) keeps the rest of the method and the logging from going back
            // to the caller's context.
            await task.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            IpcLogger.GetLogger(typeof(PipeDiscovery)).Error($"Unsafe ignore: {ex.Message}");
        }
    }


    /// <summary> Returns whether the channel exists with the specified <paramref name="clientImpl"/> base name.</summary>
    /// <param name="clientImpl">A result of discovery (Should be result of the extension method below; Never
    /// instantiate <see cref="MelranexGrpcClientRouter"/> yourself.)</param>
    /// <typeparam name="T">The base interface the client should have its service implementation.</typeparam>
    /// <exception cref="ArgumentNullException">Client is null (Note that unlike the method name this works on the
    /// discovery result).</exception>
    public static bool IpcChannelExists<T>(this T clientImpl) where T : class
    {
        // Only a proxy built by this class unwraps to a router client; any other object gives null
        // here, so the answer is false.
        var ipcClient = clientImpl.UnwrapToIpcClient();
        return ipcClient is not null  && ClientUtilities.ClientChannelExists(ipcClient);
    }

    public static string? IpcChannelName<T>(this T clientImpl) where T : class =>
        ClientUtilities.GetClientChannelName(clientImpl.UnwrapToIpcClient());

    /// <summary>
    /// Returns null when the value is not an ImpromptuInterface proxy. Returns the proxy itself
    /// when it does not wrap a WrappedClient of the same T, and returns the inner IpcClient when it
    /// does.
    /// </summary>
    private static T? UnwrapToIpcClient<T>(this T clientImpl) where T : class
    {
        if (clientImpl is not IActLikeProxy proxy)
        {
            return null;
        }

        if (proxy.Original is not WrappedClient<T> wrapped)
        {
            return clientImpl;
        }

        return wrapped.IpcClient;
    }

    /// <summary>Returns a client of given <paramref name="baseName"/>.</summary>
    /// <param name="baseName">The base name for the discovery (Can be queried after having
    /// <see cref="IPipeDiscovery.InitialSetup"/> called.</param>
    /// <param name="bubbleServerException">Whether the discovery client should propagate server exceptions as they
    /// were thrown.</param>
    /// <typeparam name="T">The base interface the client should have its service implementation.</typeparam>
    public static T GetClientOf<T>(string baseName, bool bubbleServerException = false) where T : class =>
        GetClientNamed<T>(PipeNameOf<T>(baseName), bubbleServerException);

    /// <summary>
    /// The server name and the identifier both get the same pipe name, for example "Svc_IFoo". The
    /// cast throws InvalidCastException when the instance does not implement IGrpcServiceBuilder.
    /// </summary>
    public static MelranexGrpcServerRouter GetServerOf<T>(this T instance, string baseName,
        MelranexGrpcServerType serverType = MelranexGrpcServerType.NamedServer | MelranexGrpcServerType.IdentifiableServer)
    {
        var ipc = PipeNameOf<T>(baseName);
        return new MelranexGrpcServerRouter(ipc, ipc, serverType, new IGrpcServiceBuilder[] { (IGrpcServiceBuilder)instance! });
    }

    /// <summary>Returns a client with a specific pipe name.</summary>
    /// <param name="pipeName">The exact pipe name the client should connect to.</param>
    /// <param name="bubbleServerException">Whether the discovery client should propagate server exceptions as they
    /// were thrown.</param>
    /// <typeparam name="T">The base interface the client should have its service implementation.</typeparam>
    public static T GetClientNamed<T>(string pipeName, bool bubbleServerException = false) where T : class =>
        new MelranexGrpcClientRouter(pipeName).GetWrappedLike<T>(bubbleServerException);

    internal static T GetWrappedLike<T>(this MelranexGrpcClientRouter client, bool bubbleServerException) where T : class
    {
        // The router client is wrapped and then made to act like T, which is the shape
        // UnwrapToIpcClient looks for later.
        return Impromptu.ActLike<T>(new WrappedClient<T>(client.Get<T>(), bubbleServerException));
    }

    /// <summary>Returns a client with a specific pipe name.</summary>
    /// <param name="pipeName">The exact pipe name the client should connect to.</param>
    /// <typeparam name="T">The base interface the client should have its service implementation.</typeparam>
    public static T GetClientUnwrapped<T>(string pipeName) where T : class =>
        new MelranexGrpcClientRouter(pipeName).Get<T>();

    /// <summary>
    /// Only the short type name is used, so interfaces with the same name in different namespaces
    /// get the same pipe. For example, base "Svc" and IFoo give "Svc_IFoo".
    /// </summary>
    private static string PipeNameOf<TBase>(string baseName)
    {
        var interfaceName = typeof(TBase).Name;
        return $"{baseName}_{interfaceName}";
    }

    internal static bool IsMatchingAny(this string textToMatch, GlobFormatMatcher[] filters)
    {
        // An empty filter array never matches anything.
        return filters.Any(formatMatcher => formatMatcher.IsMatch(textToMatch));
    }

    /// <summary>
    /// Any exception from the call is logged at debug level and swallowed, so the returned task
    /// always completes without a fault.
    /// </summary>
    internal static async Task InvokeFuncSafe<T>(this T client, Func<T, Task> invoke)
    {
        try
        {
            await invoke(client);
        }
        catch (Exception ex)
        {
            IpcLogger.GetLogger(client!)
                .Debug(() => $"Error calling Mimir:\n{ex.Message}.\nStackTrace:{ex.StackTrace}.");
        }
    }

    /// <summary>
    /// Every client is called at the same time, and one client failing does not stop the others.
    /// </summary>
    internal static async Task InvokeAllFuncSafe<T>(this T[] clients, Func<T, Task> invoke) =>
       await Task.WhenAll(clients.Select(client => InvokeFuncSafe<T>(client, invoke)).ToArray());

    internal static T[] GetImplementationsOfNamedChannels<T>(string[] channelNames) where T : class
    {
        // This returns early with the shared empty array instead of building a new one.
        if (channelNames.Length == 0)
        {
            return Array.Empty<T>();
        }

        // These clients are not wrapped, so the calls do not go through WrappedClient.
        return channelNames.Select(GetClientUnwrapped<T>).ToArray();
    }

    /// <summary>
    /// The flag is true only when the call threw, and in that case defaultResult is returned.
    /// </summary>
    internal static async Task<(TResult result, bool subcriberServerExceptionReceived)> InvokeFuncSafe<T, TResult>(
        this T client,
        Func<T, Task<TResult>> invoke,
        TResult defaultResult)
    {
        try
        {
            var result = await invoke(client);
            return (result, false);
        }
        catch (Exception ex)
        {
            IpcLogger.GetLogger(client!)
                .Debug(() => $"Error calling Mimir:\n{ex.Message}.\nStackTrace:{ex.StackTrace}.");
            return (defaultResult, true);
        }
    }

    /// <summary>Tries to invoke first client or default if no clients priovided.</summary>
    /// <param name="clients">Clients to try and use first. Empty for default result to be returned.</param>
    /// <param name="invoke">Invocation to do with first client if there are any (otherwise no invocation is done and
    /// default result is returned</param>
    /// <param name="defaultResult">Default result to return if no clients available or first client invocation failed.
    /// </param>
    /// <typeparam name="TResult">Type of the result of the invocation.</typeparam>
    /// <returns><paramref name="defaultResult"/> if first invocation throws exception with it or empty clients or
    /// returns it (whatever happens first).</returns>
    public static async Task<(TResult result, bool subcriberServerExceptionReceived)>
        ClientsInvokeFirstOrDefault<T, TResult>(this T[] clients,
            Func<T, Task<TResult>> invoke,
            TResult defaultResult = default) =>
        clients.Length != 0
            ? await clients[0].InvokeFuncSafe(invoke, defaultResult)
            : (defaultResult, false);
}
