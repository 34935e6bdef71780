namespace BrareVan.Communication.Ipc.Discovery.Discovery;

using System.Threading.Tasks;

/// <summary>Provides discovery of processes based on the capabilities they offer.</summary>
public interface IPipeDiscovery
{
    /// <summary>Offer notifications to clients when a specific pipe was discovered.</summary>
    /// <param name="pipeName">The pipe name received.</param>
    /// <param name="capability">The capability received.</param>
    public delegate Task PipeChanged(string pipeName, string capability);

    /// <summary>Subscription callback to get notifications when a pipe was added.</summary>
    event PipeChanged OnPipeAdded;

    /// <summary>Subscription callback to get notifications when a pipe was removed.</summary>
    event PipeChanged OnPipeRemoved;

    /// <summary>Gets the channels offering a capability.</summary>
    /// <param name="capability">Capability to query for.</param>
    /// <returns>
    /// Empty if none are connected to discovery. Otherwise list of channels to connect to as the given capability (even
    /// when this process offers that capability).
    /// </returns>
    string[] ChannelsOfCapability(string capability);

    /// <summary>
    /// Gets a <see cref="PipeCaller{T}"/> to use with operations that need a direct response of everything you are
    /// trying to call.
    /// </summary>
    /// <typeparam name="T">What is the name of the proto you are trying to look for (e.g. `Wix` for `Wix.proto`).
    /// </typeparam>
    PipeCaller<T> GetCaller<T>() where T : class;

    /// <summary>
    /// Sets processes connected and listen to their definitions of offered capabilities. And closed disconnected
    /// transport pipes to those connected and listens to changes.
    /// </summary>
    Task InitialSetup();
}
