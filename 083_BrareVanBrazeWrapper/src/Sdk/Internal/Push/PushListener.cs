using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Models.Responses;
using BrareVan.BrazeWrapper.Sdk.Exceptions;
using BrareVan.BrazeWrapper.Sdk.Internal.Push.Autopush;
using BrareVan.BrazeWrapper.Sdk.Models;
using BrareVan.SecureData;
using System;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Push;

internal class PushListener : IPushListener, IAsyncDisposable
{
    /// <summary>
    /// Factory for the transport so each (re)connect gets a fresh socket. An owned socket that is
    /// closed after its first use cannot be reconnected by disposing and reopening it, so the
    /// listener never reuses a transport across connections.
    /// </summary>
    private readonly Func<IPushTransport> _transportFactory;
    private readonly IBrazeConfigurationProvider _configurationProvider;
    private readonly IWebPushDecryptor _decryptor;
    private readonly IBrazePushNotificationService _pushNotificationService;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<PushListener> _logger;
    private readonly ReconnectBackoff _reconnectBackoff;

    private CancellationTokenSource? _runCts;
    private Task? _runLoop;

    /// <summary>
    /// Completes once the first successful registration. Awaited by <see cref="StartAsync"/> so
    /// a caller (notably the browser WASM host) can return without blocking the UI thread.
    /// </summary>
    private TaskCompletionSource? _firstRegistration;

    private string? _lastSubscribedEndpoint;

    public PushListener(
        Func<IPushTransport> transportFactory,
        IBrazeConfigurationProvider configurationProvider,
        IWebPushDecryptor decryptor,
        IBrazePushNotificationService pushNotificationService,
        TimeProvider timeProvider,
        ILogger<PushListener> logger)
    {
        _transportFactory = transportFactory;
        _configurationProvider = configurationProvider;
        _decryptor = decryptor;
        _pushNotificationService = pushNotificationService;
        _timeProvider = timeProvider;
        _logger = logger;
        _reconnectBackoff = new ReconnectBackoff(Random.Shared.NextDouble);
    }

    private static Uri AutopushEndpoint => new("wss://push.services.mozilla.com/");

    public async Task StartAsync(CancellationToken ct)
    {
        if (_runLoop != null)
        {
            throw new PushListenerException("Push listener is already started.");
        }

        _runCts = new CancellationTokenSource();
        // Continuations run asynchronously, so the loop's TrySetResult never runs the rest of
        // StartAsync inline on the loop's thread.
        _firstRegistration = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

        // Task.Run (not _ = Task.Run) so the task has a captured handle even if the
        // pre-registration branch throws before any await point.
        _runLoop = Task.Run(() => RunAsync(_runCts.Token), CancellationToken.None);

        Task firstOrLoopEnds = await Task.WhenAny(_firstRegistration.Task, _runLoop).WaitAsync(ct).ConfigureAwait(false);
        // The loop only ends on its own when cancelled or when loading or creating state fails,
        // because that step sits outside the retry block.
        if (firstOrLoopEnds == _runLoop)
        {
            // Rethrows the loop's own exception if it faulted. Otherwise the exception below
            // reports the early exit.
            await _runLoop.ConfigureAwait(false);
            throw new PushListenerException("Push listener exited before first registration completed.");
        }
    }

    // Awaits the background loop, but gives up (letting the loop finish and clean itself up
    // on its own) if the token is cancelled first. Needed for browser WASM, where the loop
    // may be parked inside a socket call that never returns.
    public async Task StopAsync(CancellationToken ct)
    {
        if (_runLoop == null)
        {
            _logger.LogDebug("Braze push listener is already stopped or was not started. This is a no-op.");
            return;
        }

        CancellationTokenSource? runCts = _runCts;
        // Cancel before waiting, so the loop's pending socket and delay calls are asked to stop.
        runCts?.Cancel();

        _logger.LogDebug("Stopping Braze push listener.");
        try
        {
            await _runLoop.WaitAsync(ct).ConfigureAwait(false);
            runCts?.Dispose();
        }
        catch (OperationCanceledException)
        {
            // The caller gave up. Don't dispose the CTS, it's still in use.
            if (runCts != null)
            {
                _ = _runLoop.ContinueWith(
                    _ => runCts.Dispose(),
                    CancellationToken.None,
                    TaskContinuationOptions.ExecuteSynchronously,
                    TaskScheduler.Default);
            }
        }
        finally
        {
            // Cleared even when the caller gave up waiting. A new StartAsync can then begin while
            // the old loop is still winding down on its own token.
            _runCts = null;
            _runLoop = null;
            _firstRegistration = null;
            _lastSubscribedEndpoint = null;
        }

        _logger.LogDebug("Braze push listener stopped.");
    }

    private async Task RunAsync(CancellationToken ct)
    {
        // This runs outside the retry loop. A storage or key-creation failure ends the listener
        // for good instead of backing off.
        PushListenerState state = await LoadOrCreateStateAsync(ct).ConfigureAwait(false);

        while (!ct.IsCancellationRequested)
        {
            try
            {
                var transport = _transportFactory();
                try
                {
                    state = await ConnectAsync(transport, state, ct).ConfigureAwait(false);

                    await SubscribeIfEndpointChangedAsync(state, ct).ConfigureAwait(false);

                    _firstRegistration?.TrySetResult();
                    _logger.LogDebug("Braze push listener connected successfully.");

                    await ReceiveNotificationsAsync(transport, state, ct).ConfigureAwait(false);
                }
                finally
                {
                    // Sweep-dispose even when RunAsync exits via OCE so a stale
                    // WebSocket isn't left dangling.
                    if (transport != null)
                    {
                        await transport.DisposeAsync();
                    }
                }
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                break;
            }
            catch (Exception ex)
            {
                // Any failure from connect, hello, register, subscribe or receive lands here.
                // After the delay a new transport is created.
                TimeSpan delay = _reconnectBackoff.NextDelay();
                _logger.LogWarning(ex, "Push listener connection failed; reconnecting in {Delay} (attempt {Attempt}).", delay, _reconnectBackoff.FailureCount);
                try
                {
                    await Task.Delay(delay, _timeProvider, ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    break;
                }
            }
        }
    }

    private async Task<PushListenerState> ConnectAsync(
        IPushTransport transport,
        PushListenerState state,
        CancellationToken ct)
    {
        _logger.LogDebug("Braze push listener is connecting.");
        await transport.ConnectAsync(AutopushEndpoint, ct).ConfigureAwait(false);

        // On the first run there is no channel, so hello sends an empty list.
        string[] existingChannels = state.ChannelId is null ? [] : [state.ChannelId];
        HelloResponse hello = await transport.HelloAsync(state.Uaid, existingChannels, ct).ConfigureAwait(false);
        // Reset only after the hello handshake succeeds. A socket that opens but fails the
        // handshake keeps growing the delay.
        _reconnectBackoff.Reset();

        // A changed UAID invalidates the registered endpoint. Discard channel/endpoint so a fresh one
        // is registered below; overwriting only the UAID would read as "endpoint unchanged" and leave
        // the listener with a stale URL.
        if (!string.Equals(hello.Uaid, state.Uaid, StringComparison.Ordinal))
        {
            _logger.LogInformation("Autopush UAID {UaidChange}.", state.Uaid is null ? "assigned" : "rotated");
            state = state with
            {
                Uaid = hello.Uaid,
                ChannelId = null,
                PushEndpoint = null,
            };
            await _configurationProvider.SavePushListenerState(state, ct).ConfigureAwait(false);
        }

        // This covers both a fresh state and one whose UAID just changed, since that branch clears
        // both fields.
        if (state.ChannelId is null || state.PushEndpoint is null)
        {
            // A random channel id is proposed. The id the server returns is the one stored.
            string channelId = Guid.NewGuid().ToString();
            RegisterResponse registration = await transport.RegisterAsync(channelId, ct).ConfigureAwait(false);

            state = state with
            {
                ChannelId = registration.ChannelId,
                PushEndpoint = registration.PushEndpoint,
            };
            // Saved right away, so a restart reuses this channel instead of registering another.
            await _configurationProvider.SavePushListenerState(state, ct).ConfigureAwait(false);
        }

        return state;
    }

    private async Task ReceiveNotificationsAsync(
        IPushTransport transport,
        PushListenerState state,
        CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            PushNotificationFrame frame = await transport.ReceiveNotificationAsync(ct).ConfigureAwait(false);
            await HandleFrameAsync(transport, frame, state, ct).ConfigureAwait(false);
        }
    }

    private async Task<PushListenerState> LoadOrCreateStateAsync(CancellationToken ct)
    {
        PushListenerState? existingState = await _configurationProvider.GetPushListenerState(ct).ConfigureAwait(false);
        if (existingState != null)
        {
            return existingState;
        }

        using ECDiffieHellman ecdh = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
        // Only the private key and auth secret are persisted. The public key is derived again from
        // the private key whenever it is needed.
        var fresh = new PushListenerState
        {
            // We don't export the public key here since
            // the ECDH is not being stored anywhere,
            // and we'll be able to recalculate the
            // public key from the private key portion.
            EcdhPrivateKeyPkcs8 = ecdh.ExportPkcs8PrivateKey(),
            AuthSecret = RandomNumberGenerator.GetBytes(16),
        };

        // Saved before any connection, so every later run decrypts with the same key pair and
        // secret that were given to the subscription.
        await _configurationProvider.SavePushListenerState(fresh, ct).ConfigureAwait(false);
        return fresh;
    }

    private async Task SubscribeIfEndpointChangedAsync(PushListenerState state, CancellationToken ct)
    {
        // _lastSubscribedEndpoint lives only in memory and is cleared on stop. The first
        // connection after each start therefore subscribes again, even when the persisted endpoint
        // is unchanged. Later reconnects with the same endpoint skip the call.
        if (string.Equals(state.PushEndpoint, _lastSubscribedEndpoint, StringComparison.Ordinal))
        {
            return;
        }

        var parameters = new PushSubscriptionParameters
        {
            Endpoint = state.PushEndpoint,
            P256dhPublicKey = ExportReceiverPublicKey(state),
            AuthSecret = state.AuthSecret,
        };

        await _pushNotificationService.SubscribeForPushNotifications(parameters, ct).ConfigureAwait(false);
        // Recorded only after the subscribe call succeeds. A failed subscribe is retried on the
        // next reconnect.
        _lastSubscribedEndpoint = state.PushEndpoint;
    }

    private async Task HandleFrameAsync(
        IPushTransport transport,
        PushNotificationFrame frame,
        PushListenerState state,
        CancellationToken ct)
    {
        try
        {
            // A frame with no payload is still acknowledged by the finally block.
            if (frame.Data is null)
            {
                _logger.LogDebug("Push frame received without payload; nothing to decrypt.");
                return;
            }

            // Returns null on decrypt or parse failure, so a bad message is logged and dropped
            // without ending the receive loop.
            PushNotificationPayload? payload = TryDecryptAndDeserialize(frame.Data, state);
            if (payload is not null)
            {
                // An exception thrown here still triggers the ack. It then propagates and causes a
                // reconnect.
                await _pushNotificationService.ReceivePushNotification(payload, ct).ConfigureAwait(false);
            }
        }
        finally
        {
            // Always ACK so Autopush doesn't redeliver a frame we already gave up on (undecryptable,
            // or a handler exception).
            await transport.AckAsync(frame.ChannelId, frame.Version, ct).ConfigureAwait(false);
        }
    }

    private PushNotificationPayload? TryDecryptAndDeserialize(byte[] ciphertext, PushListenerState state)
    {
        byte[]? plaintext;
        try
        {
            plaintext = _decryptor.Decrypt(ciphertext, state.EcdhPrivateKeyPkcs8, state.AuthSecret);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to decrypt inbound push payload; dropping.");
            return null;
        }

        try
        {
            // Zeroing in the finally block runs whether parsing succeeds or fails.
            return JsonSerializer.Deserialize<PushNotificationPayload>(plaintext);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to parse decrypted push payload; dropping.");
            return null;
        }
        finally
        {
            SecureByteArray.Zero(plaintext);
        }
    }

    /// <summary>Exact send-only public key message should be in x962 uncompressed format (04 || X || Y)</summary>
    /// <param name="state">state containing the ECDH keypair in pkcs8 format</param>
    private static byte[] ExportReceiverPublicKey(PushListenerState state)
    {
        using ECDiffieHellman ecdh = ECDiffieHellman.Create();
        ecdh.ImportPkcs8PrivateKey(state.EcdhPrivateKeyPkcs8, out _);
        return WebPushDecryption.ExportRawP256Public(ecdh);
    }

    /// <summary>
    /// Disposal passes no token, so it waits for the loop to finish with no time limit.
    /// </summary>
    public ValueTask DisposeAsync() => new ValueTask(StopAsync(CancellationToken.None));
}
