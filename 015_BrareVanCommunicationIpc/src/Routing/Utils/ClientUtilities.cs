using Melranex.Communication.Ipc.Annotations;
using System;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Routing.Client;
using BrareVan.Communication.Ipc.Annotations;
namespace BrareVan.Communication.Ipc.Routing.Utils;

public static class ClientUtilities
{
    /// <summary>
    /// Determines if the channel of a client object exists.
    /// </summary>
    /// <param name="clientObj"></param>
    public static bool ClientChannelExists<T>(T clientObj)
    {
        // The channel name comes from the proxy's current client, so a non-client object throws
        // instead of returning false.
        return BrareVan.Communication.Ipc.Annotations.Utilities.ChannelUtilities.Exists(GetClientChannelName(clientObj));       
    }

    /// <summary>
    /// Extracts client channel from client object
    /// </summary>
    /// <param name="clientObj"></param>
    public static string GetClientChannelName<T>(T clientObj)
    {
        return GetClientInterface(clientObj).IpcClient.CurrentChannel;
    }

    /// <summary>
    /// Exracts ClientInterface from client object
    /// </summary>
    /// <exception cref="ClientException">If referenced object is not an client</exception>
    /// <param name="clientObj"></param>
    public static ClientInterface<T> GetClientInterface<T>(T clientObj)
    {
        // Handle class passed as interface fake object
        if (clientObj is IActLikeProxy fake)
        {
            try
            {
                return fake.Original;
            }
            catch (Exception e)
            {
                throw new MelranexClientGrpcException($"Cannot extract client. Reason: {e.Message}", ErrorCode.ClientException);
            }
        }
        else
        {
            throw new MelranexClientGrpcException($"Referenced is not a client", ErrorCode.ClientException);
        }
    }

    /// <summary>
    /// Converts a channel name to client, allows using client as regular object. 
    /// </summary>
    /// <param name="channelName">
    /// Channel name for which to register information. 
    /// </param>
    /// <typeparam name="T">
    /// Has to be set to interface type decorated with 'MelranexClient' attribute
    /// </typeparam>
    /// <exception cref="ClientException">If provided type is not registerable client.</exception>
    public static T ChannelToClient<T>(string channelName) where T : class
    {
        // Each call creates a new router, so callers that keep the proxy reuse one connection
        // while repeated calls open new ones.
        var ipcClient = new MelranexGrpcClientRouter(channelName);
        return ipcClient.Get<T>();
    }

    /// <summary>
    /// Converts a channel name to client, allows using client as regular object. 
    /// </summary>
    /// <param name="channelName">
    /// Channel name for which to register information. 
    /// </param>
    /// <typeparam name="T">
    /// Has to be set to interface type decorated with 'MelranexClient' attribute
    /// </typeparam>
    public static T ChainedIpcClient<T>(string channelName) where T : class
    {
        // Unlike ChannelToClient, a missing channel yields null rather than a proxy that would
        // fail on first use.
        if (BrareVan.Communication.Ipc.Annotations.Utilities.ChannelUtilities.Exists(channelName))
        {
            var ipcClient = new MelranexIpcChainedClient(channelName);
            return ipcClient.Get<T>();
        }
        else
        {
            return default;
        }
    }

    /// <summary>
    /// Ping remote server
    /// </summary>
    /// <param name="channelName">The channel's target part</param>
    /// <returns>True if ping is successful</returns>
    public static async Task<bool> PingChannel(string channelName)
    {
        // Checking existence first avoids building a client for a channel that is not there.
        if (!BrareVan.Communication.Ipc.Annotations.Utilities.ChannelUtilities.Exists(channelName))
        {
            return false;
        }

        var client = ChannelToClient<IMelranexGrpcServerInfo>(channelName);
        // Any failure during the call counts as an unreachable server, and so does an empty reply.
        try
        {
            return !string.IsNullOrEmpty(await client.Ping());
        }
        catch
        {
            return false;
        }
    }
}
