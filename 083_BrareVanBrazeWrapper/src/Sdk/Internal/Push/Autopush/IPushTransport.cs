using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Push.Autopush;

/// <summary>
/// WebSocket transport that talks to an Autopush server: connect, perform the
/// hello handshake (which allocates/restores a UAID), register channel IDs to
/// receive endpoints, and read incoming notifications.
/// </summary>
internal interface IPushTransport : IAsyncDisposable
{
    /// <summary>
    /// Opens the WebSocket connection to the given Autopush endpoint.
    /// </summary>
    Task ConnectAsync(Uri endpoint, CancellationToken ct);

    /// <summary>
    /// Performs the Autopush <c>hello</c> handshake, allocating a new UAID or
    /// restoring an existing one depending on the arguments.
    /// </summary>
    /// <param name="existingUaid">Previously allocated UAID to restore, or
    /// <c>null</c>/empty to allocate a new one.</param>
    /// <param name="existingChannelIds">Channel IDs known to the client from
    /// a previous session; echoed back to the server so it can re-establish
    /// them in a single round trip. May be empty.</param>
    Task<HelloResponse> HelloAsync(string existingUaid, string[] existingChannelIds, CancellationToken ct);

    /// <summary>
    /// Registers a channel, returning the per-channel Web Push endpoint that
    /// the distribution service should send encrypted messages to.
    /// </summary>
    Task<RegisterResponse> RegisterAsync(string channelId, CancellationToken ct);

    /// <summary>
    /// Reads the next notification frame pushed by the server. Loops until a
    /// frame arrives or the socket closes.
    /// </summary>
    Task<PushNotificationFrame> ReceiveNotificationAsync(CancellationToken ct);

    /// <summary>
    /// Acknowledges receipt of a previously delivered notification.
    /// </summary>
    Task AckAsync(string channelId, string version, CancellationToken ct);
}
