/*
 * Fetches PDP responses over HTTPS on behalf of the native library. PdpUrlConnectionClient builds
 * a GET URL from its origin and the request's path and query, and can swap the host for an address
 * from an injected resolver. It adds agent headers and the request's own headers, then sends
 * through one static HttpClient. The custom handler throws InvalidCertificateException on any TLS
 * policy error, and a non-success status throws InvalidHTTPresponseCodeException. ExecuteRequest
 * turns these, transport failures and timeouts into VinisFailure subtypes that carry a code and
 * message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using BrareVan.LorbeRel.Infrastructure.Pdp.Mapper;
using uniffi.vinis;

namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Implements PdpClient so the library can call ExecuteRequest synchronously; origin, timeout and
/// the aux-key flag are mutable and read on every call.
/// </summary>
internal class PdpUrlConnectionClient : PdpClient
{
    private MelranexAgent _agent;
    private bool _useAuxKey;
    /// <summary>
    /// Applied per request through a CancellationTokenSource rather than on the shared client,
    /// which lets instances with different timeouts share Client.
    /// </summary>
    private TimeSpan _timeout;
    private readonly IDnsResolver? _dnsResolver;

    /// <summary>
    /// Static, so every instance and every call share one handler and its certificate callback.
    /// </summary>
    private static readonly HttpClient Client = new HttpClient(new CustomHttpClientHandler());

    /// <summary>
    /// A timeout_ms of 10000 gives a 10-second limit per request; a null dnsResolver leaves the
    /// URL's own host name in place.
    /// </summary>
    public PdpUrlConnectionClient(string origin, MelranexAgent agent, uint timeout_ms = 10000, IDnsResolver? dnsResolver = null)
    {
        _agent = agent;
        Origin = origin;
        _timeout = TimeSpan.FromMilliseconds(timeout_ms);
        _dnsResolver = dnsResolver;
    }

    private string Origin { get; set; }

    public void SetUrl(string url)
    {
        Origin = url;
    }

    /// <summary>
    /// Only a 401 response sets the flag, and nothing in this class clears it, so it stays true for
    /// the life of the instance.
    /// </summary>
    public bool UsingAuxKey()
    {
        return _useAuxKey;
    }

    public void SetTimeout(uint timeout_ms)
    {
        _timeout = TimeSpan.FromMilliseconds(timeout_ms);
    }

    public byte[] ExecuteRequest(PdpRequest request)
    {
        var url = Origin + request.urlPath + "?" + request.urlQuery;

        // The timer starts here, so time spent in the resolver counts toward the timeout, though
        // the resolver call itself is not cancelled by it.
        using var cts = new CancellationTokenSource(_timeout);

        try
        {
            var uri = new Uri(url);

            // Resolve the host using our custom resolver if available
            var effectiveUri = uri;
            if (_dnsResolver != null)
            {
                // A null result keeps the original URI, leaving the HTTP stack to resolve the host
                // itself.
                var resolvedIp = _dnsResolver.Resolve(uri.Host);
                if (resolvedIp != null)
                {
                    var builder = new UriBuilder(uri) { Host = resolvedIp.ToString() };
                    effectiveUri = builder.Uri;
                }
            }

            using var httpRequestMessage = new HttpRequestMessage
            {
                RequestUri = effectiveUri,
                Method = HttpMethod.Get,
            };

            // Set Host header to original hostname
            if (_dnsResolver != null && effectiveUri.Host != uri.Host)
            {
                // Once the URI carries an address, this puts the original name back in the Host
                // header for the server.
                httpRequestMessage.Headers.Host = uri.Host;
            }

            var jsonFields = new List<string>();

            void AddFieldIfNotEmpty(string key, string value)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    jsonFields.Add($"\"{key}\": \"{value}\"");
                }
            }

            AddFieldIfNotEmpty("Platform", _agent.platform);
            AddFieldIfNotEmpty("App", _agent.app);
            AddFieldIfNotEmpty("AppVersion", _agent.appVersion);
            AddFieldIfNotEmpty("OS", _agent.osVersion);
            AddFieldIfNotEmpty("DeviceInfo", _agent.deviceInfo);
            AddFieldIfNotEmpty("AdditionalInfo", _agent.additionalInfo);
            // The melranex-agent header is sent only when at least one field is non-empty.
            if (jsonFields.Count > 0)
            {
                // With only App "x" and OS "y" set, the header value is {"App": "x","OS": "y"},
                // fields in call order.
                var combinedJson = "{" + string.Join(',', jsonFields) + "}";
                httpRequestMessage.Headers.Add("melranex-agent", combinedJson);
            }
            if (!string.IsNullOrEmpty(_agent.userAgent))
            {
                httpRequestMessage.Headers.Add("user-agent", _agent.userAgent);
            }
            // Headers from the library are added last; Headers.Add throws on an invalid name or
            // value, which falls through to the generic catch.
            foreach (var keyValue in request.headers)
            {
                httpRequestMessage.Headers.Add(keyValue.Key, keyValue.Value);
            }

            // A timeout cancels this synchronous Send and surfaces as OperationCanceledException.
            using var response = Client.Send(httpRequestMessage, cts.Token);
            if (!response.IsSuccessStatusCode)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Makes UsingAuxKey report true from now on; the request still fails through
                    // the exception below.
                    _useAuxKey = true;
                }
                // Thrown inside the try so the first catch converts it to ClientFailureNetwork
                // with the status code and the response's ToString text.
                throw new InvalidHTTPresponseCodeException((uint)response.StatusCode, response.ToString());
            }

            using var responseStream = response.Content.ReadAsStream();
            using var memoryStream = new MemoryStream();

            responseStream.CopyTo(memoryStream);
            return memoryStream.ToArray();
        }
        catch (InvalidHTTPresponseCodeException e)
        {
            // Code -1 is used for every failure except unknown host, which gets -2;
            // ClientFailureUnknown takes no code.
            var responseCode = e.Code ?? 0;
            var errorResponse = e.Response ?? string.Empty;
            throw new VinisFailure.ClientFailureNetwork(-1, $"HTTP code: {responseCode}, error: {errorResponse}");
        }
        catch (InvalidCertificateException e)
        {
            var errorName = !string.IsNullOrEmpty(e.Name) ? $" Certificate name: {e.Name}." : "";
            throw new VinisFailure.ClientFailureSecurity(-1, $"Invalid certificate: {e.Message}.{errorName}");
        }
        catch (HttpRequestException e) when (e.InnerException is InvalidCertificateException exception)
        {
            var errorName = !string.IsNullOrEmpty(exception.Name) ? $" Certificate name: {exception.Name}." : "";
            throw new VinisFailure.ClientFailureSecurity(-1, $"Invalid certificate: {e.Message}.{exception.Message}.{errorName}");
        }
        catch (HttpRequestException e) when (e.InnerException is SocketException socketException && socketException.SocketErrorCode == SocketError.HostNotFound)
        {
            var innerException = e.InnerException != null ? $" Inner exception: {e.InnerException}. " : " ";
            throw new VinisFailure.ClientFailureUnknownHost(-2, $"Unknown host: {e.Message}.{innerException}");
        }
        catch (HttpRequestException e)
        {
            var innerException = e.InnerException != null ? $" Inner exception: {e.InnerException}. " : " ";
            throw new VinisFailure.ClientFailureNetwork(-1, $"Http error: {e.Message}.{innerException}StatusCode: {e.StatusCode}");
        }
        catch (IOException e)
        {
            var innerException = e.InnerException != null ? $" Inner exception: {e.InnerException}." : "";
            throw new VinisFailure.ClientFailureNetwork(-1, $"IO Error: {e.Message}.{innerException}");
        }
        catch (OperationCanceledException)
        {
            // TaskCanceledException derives from OperationCanceledException, so the timeout lands
            // here, e.g. "...alloted time period of 10000 ms."
            throw new VinisFailure.ClientFailureNetwork(-1, $"Failed to execute request within the alloted time period of {_timeout.TotalMilliseconds:F0} ms.");
        }
        catch (Exception e)
        {
            var innerException = e.InnerException != null ? $" Inner exception: {e.InnerException}." : "";
            throw new VinisFailure.ClientFailureUnknown($"Failed to execute request: {e.Message}.{innerException}");
        }
    }
}

internal class CustomHttpClientHandler : HttpClientHandler
{
    public CustomHttpClientHandler()
    {
        // Every server certificate seen by the shared client goes through ValidationCallback.
        ServerCertificateCustomValidationCallback = ValidationCallback;
    }

    private static bool ValidationCallback(HttpRequestMessage requestMessage, X509Certificate2? certificate, X509Chain? chain, SslPolicyErrors errors)
    {
        if (errors == SslPolicyErrors.None)
        {
            return true;
        }

        var stringBuilder = new StringBuilder();
        stringBuilder.Append($"SSL Policy Errors: {errors}.");

        // False for a null chain or an empty status list; both yield "No chain provided."
        if (chain?.ChainStatus is { Length: > 0 })
        {
            stringBuilder.Append(" Chain errors:");
            stringBuilder.Append(string.Join(string.Empty, chain.ChainStatus.Select(status => $" [{status.Status}: {status.StatusInformation.Trim()}]")));
        }
        else
        {
            stringBuilder.Append(" No chain provided.");
        }

        if (certificate != null)
        {
            stringBuilder.Append($" Certificate Subject: {certificate.Subject}, Thumbprint: {certificate.Thumbprint}, Friendly Name: {certificate.FriendlyName}");
        }
        else
        {
            stringBuilder.Append(" No certificate provided.");
        }

        // Throwing instead of returning false carries this detail text up to ExecuteRequest, which
        // maps it to ClientFailureSecurity.
        throw new InvalidCertificateException(stringBuilder.ToString(), certificate);
    }
}

/// <summary>
/// Name is the certificate's FriendlyName, null without a certificate; ExecuteRequest appends it
/// only when non-empty.
/// </summary>
internal class InvalidCertificateException : Exception
{
    public InvalidCertificateException(string message, X509Certificate2? certificate) : base(message)
    {
        Name = certificate?.FriendlyName;
    }

    public string? Name { get; }
}

/// <summary>
/// Both values are nullable, but the only throw site shown sets both.
/// </summary>
internal class InvalidHTTPresponseCodeException : Exception
{
    public InvalidHTTPresponseCodeException(uint? code, string? response)
    {
        Code = code;
        Response = response;
    }

    public uint? Code { get; }
    public string? Response { get; }
}
