using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace moose.worker;

public static class Worker {
    public static uint Start(string eventPath, string endpointDomain, ulong singleIntervalMs, ulong seqIntervalMs, bool sendEvents, uint batchingLimit, bool compression, UniFfiHttpClient? ffiClient = null) {
        // Without a transport of the caller's the worker posts through the managed client on the system resolver.
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_mooseworker_fn_func_start(
                FfiConverterString.INSTANCE.Lower(eventPath),
                FfiConverterString.INSTANCE.Lower(endpointDomain),
                FfiConverterUInt64.INSTANCE.Lower(singleIntervalMs),
                FfiConverterUInt64.INSTANCE.Lower(seqIntervalMs),
                FfiConverterBoolean.INSTANCE.Lower(sendEvents),
                FfiConverterUInt32.INSTANCE.Lower(batchingLimit),
                FfiConverterBoolean.INSTANCE.Lower(compression),
                FfiConverterTypeUniFfiHttpClient.INSTANCE.Lower(ffiClient ?? new MooseHttpClient(null)),
                ref _status)));
    }

    public static uint StartWithClient(string dbPath, string endpointUrl, ulong dbPollingIntervalMs, ulong retryIntervalMs, bool sendEvents, uint batchSize, bool compressData, UniFfiHttpClient client) {
        return Start(dbPath, endpointUrl, dbPollingIntervalMs, retryIntervalMs, sendEvents, batchSize, compressData, client);
    }

    public static uint Stop() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_mooseworker_fn_func_stop(ref _status)));
    }

    public static uint SetCleanupInterval(ulong intervalS) {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_mooseworker_fn_func_set_cleanup_interval(FfiConverterUInt64.INSTANCE.Lower(intervalS), ref _status)));
    }

    public static uint SetCleanupMaxAge(ulong maxAgeS) {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_mooseworker_fn_func_set_cleanup_max_age(FfiConverterUInt64.INSTANCE.Lower(maxAgeS), ref _status)));
    }

    public static uint SetSendEvents(bool sendEvents) {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_mooseworker_fn_func_set_send_events(FfiConverterBoolean.INSTANCE.Lower(sendEvents), ref _status)));
    }

    public static uint SetEndpointDomain(string domain) {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_mooseworker_fn_func_set_endpoint_domain(FfiConverterString.INSTANCE.Lower(domain), ref _status)));
    }

    public static uint SetErrorListener(SendErrorListener listener) {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_mooseworker_fn_func_set_error_listener(FfiConverterTypeSendErrorListener.INSTANCE.Lower(listener), ref _status)));
    }

    public static uint SetSendLog(SentEventListener listener) {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_mooseworker_fn_func_set_send_log(FfiConverterTypeSentEventListener.INSTANCE.Lower(listener), ref _status)));
    }

    public static void SetTemporaryFileDirectory(string path) {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_mooseworker_fn_func_set_temporary_file_directory(FfiConverterString.INSTANCE.Lower(path), ref _status));
    }

    public static uint TestOnlySetOptIn(bool optIn) {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_mooseworker_fn_func_test_only_set_consent_level(FfiConverterBoolean.INSTANCE.Lower(optIn), ref _status)));
    }

    public static uint TestOnlySetSelfAnalytics(ulong intervalMs, string environment) {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_mooseworker_fn_func_test_only_set_self_analytics(FfiConverterUInt64.INSTANCE.Lower(intervalMs), FfiConverterString.INSTANCE.Lower(environment), ref _status)));
    }
}

/// <summary>
/// Resolves the worker's upload host; the app supplies its own DNS executor.
/// </summary>
public interface IDnsResolver {
    Task<IReadOnlyCollection<IPAddress>> ResolveAsync(string hostname, CancellationToken cancellationToken);
}

/// <summary>
/// The managed HTTP transport of the worker: Configure sets the origin and timeout, Post sends one
/// batch and reports a failed send as a SendError. With a resolver, connections go to the addresses
/// it returns; otherwise the system resolver is used.
/// </summary>
public sealed class MooseHttpClient : UniFfiHttpClient, IDisposable {
    private readonly HttpClient _client;
    private Uri? _origin;

    public MooseHttpClient(IDnsResolver? dnsResolver) {
        var handler = new SocketsHttpHandler();
        if (dnsResolver != null) {
            handler.ConnectCallback = async (context, ct) => {
                var addresses = await dnsResolver.ResolveAsync(context.DnsEndPoint.Host, ct).ConfigureAwait(false);
                var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
                try {
                    await socket.ConnectAsync(addresses.ToArray(), context.DnsEndPoint.Port, ct).ConfigureAwait(false);
                    return new NetworkStream(socket, ownsSocket: true);
                } catch {
                    socket.Dispose();
                    throw;
                }
            };
        }
        _client = new HttpClient(handler);
    }

    public int Configure(string origin, ulong timeoutS) {
        if (!Uri.TryCreate(origin, UriKind.Absolute, out var uri)) {
            return -1;
        }
        _origin = uri;
        _client.Timeout = TimeSpan.FromSeconds(timeoutS);
        return 0;
    }

    public SendError? Post(string path, Dictionary<string, string> header, byte[] body) {
        if (_origin == null) {
            return new SendError(SendErrorCause.OTHER, -1, "client is not configured");
        }
        using var request = new HttpRequestMessage(HttpMethod.Post, new Uri(_origin, path)) { Content = new ByteArrayContent(body) };
        foreach (var (name, value) in header) {
            if (!request.Headers.TryAddWithoutValidation(name, value)) {
                request.Content.Headers.TryAddWithoutValidation(name, value);
            }
        }
        try {
            using var response = _client.Send(request);
            return response.IsSuccessStatusCode ? null : new SendError(SendErrorCause.OTHER, (int)response.StatusCode, response.ReasonPhrase ?? "");
        } catch (TaskCanceledException e) {
            return new SendError(SendErrorCause.TIMEOUT, -1, e.Message);
        } catch (HttpRequestException e) {
            return new SendError(SendErrorCause.CONNECTION, -1, e.Message);
        }
    }

    public void Close() {
        _client.CancelPendingRequests();
    }

    public void Dispose() {
        _client.Dispose();
    }
}
