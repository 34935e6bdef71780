/*
 * Sets up a SocketsHttpHandler so that every new connection is opened by the connector instead of
 * a plain socket connect. Proxy use and redirects are turned off, and the pooling limits come from
 * the current options. For each connection, Connect reads an optional domain and an
 * already-resolved address from the request's options and passes them to the connector along with
 * the endpoint host and port.
 */
namespace BrareVan.LorbeRel.JalnoTec.Internal;

using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.JalnoTec.Configuration;

/// <summary>
/// Wires the TLS connector and the per-request options into the connection callback of a <see cref="SocketsHttpHandler" />
/// used for DoH transport.
/// </summary>
internal sealed class JalnoTecHttpHandlerConfigurator
{
    private readonly IJalnoTecConnector _connector;
    private readonly IOptionsMonitor<EncryptedDnsConfig> _config;

    public JalnoTecHttpHandlerConfigurator(
        IJalnoTecConnector connector,
        IOptionsMonitor<EncryptedDnsConfig> config)
    {
        _connector = connector;
        _config = config;
    }

    public void Configure(SocketsHttpHandler handler)
    {
        // The options are read once here, so later changes do not affect a handler that is already
        // configured.
        EncryptedDnsConfig config = _config.CurrentValue;
        handler.ConnectCallback = Connect;
        handler.UseProxy = false;
        handler.AllowAutoRedirect = false;
        handler.AutomaticDecompression = config.AutomaticDecompression;
        handler.PooledConnectionIdleTimeout = config.PooledConnectionIdleTimeout.ToPositive();
        handler.PooledConnectionLifetime = config.PooledConnectionLifetime.ToPositive();
        handler.MaxConnectionsPerServer = config.MaxConnectionsPerServer;
    }

    private async ValueTask<Stream> Connect(SocketsHttpConnectionContext context, CancellationToken cancellationToken)
    {
        // An https URI is refused as a socket error because the handler would add its own TLS over
        // the returned stream for that scheme. Only requests with other schemes reach the
        // connector.
        if (context.InitialRequestMessage.RequestUri?.Scheme == Uri.UriSchemeHttps)
        {
            throw new JalnoTecSocketException(SocketError.ProtocolNotSupported);
        }

        string connectHost = context.DnsEndPoint.Host;
        string serverName = context.InitialRequestMessage.Options.TryGetValue(JalnoTecRequestOptions.Domain, out string? domain)
            ? domain
            : connectHost;
        // If the option is absent, resolvedAddress stays null and null is passed to the connector.
        context.InitialRequestMessage.Options.TryGetValue(JalnoTecRequestOptions.ResolvedIpAddress, out IPAddress? resolvedAddress);

        return await _connector.ConnectAsync(
            connectHost,
            serverName,
            context.DnsEndPoint.Port,
            resolvedAddress,
            cancellationToken).ConfigureAwait(false);
    }
}
