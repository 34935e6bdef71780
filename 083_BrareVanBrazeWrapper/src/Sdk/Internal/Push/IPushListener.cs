using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Push;

/// <summary>
/// Starts and stops listening for push notifications; both calls are asynchronous and observe
/// cancellation.
/// </summary>
internal interface IPushListener
{
    /// <summary>
    /// Starts listening for push notifications.
    /// </summary>
    Task StartAsync(CancellationToken ct);

    /// <summary>
    /// Stops listening for push notifications.
    /// </summary>
    Task StopAsync(CancellationToken ct);
}
