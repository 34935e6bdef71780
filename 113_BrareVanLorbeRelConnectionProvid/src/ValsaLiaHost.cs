/*
 * Runs a ValsaLia connection through the telio connector and turns what the connector reports into
 * events for its owner. Start fetches credentials and builds a VpnConnection from the configured
 * id, config text and DNS hosts. It then raises AssignedIpReceived from the config's adapter
 * address, subscribes to the connector's state and error events and sends the connect command.
 * Stop sends the disconnect command, then, whatever the outcome, unsubscribes and stops and cleans
 * the adapter. Connector states become upper-case strings, and connector errors become
 * ValsaLiaError values of type Unknown.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using BrareVan.Liberation.OS.IniConfig;
using BrareVan.LorbeRel.Connection.Contracts.Models;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Configuration;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;
using System;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management.Entities;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using EventArgs = BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models.EventArgs<string>;
using ErrorArgs = BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models.EventArgs<BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models.ValsaLiaError>;
using AssignedIpArgs = BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models.EventArgs<BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models.AssignedIpInformation>;
using System.Linq;
using BrareVan.LorbeRel.Connection.Contracts;


using BrareVan.LorbeRel.Connection.Telio.Management.Entities;

using AssignedIpInformation = BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models.AssignedIpInformation;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia;

internal class ValsaLiaHost : IVpnHost
{
    private ICredentialsProvider<BasicAuthCredentials> _credentialsProvider;
    private readonly ValsaLiaProviderConfiguration _configuration;
    private readonly ILogger<ValsaLiaHost> _logger;
    private readonly ITelioConnector _telioConnector;

    public ValsaLiaHost(ValsaLiaProviderConfiguration configuration, ILogger<ValsaLiaHost> logger, ITelioConnector telioConnector, [FromKeyedServices(typeof(ValsaLiaConnectionProvider))] ICredentialsProvider<BasicAuthCredentials> credentialsProvider)
    {
        _configuration = configuration;
        _logger = logger;
        _telioConnector = telioConnector;
        _credentialsProvider = credentialsProvider;
    }

    /// <summary>
    /// Raised with the upper-case state name, such as "CONNECTED", for each connector state change
    /// while subscribed.
    /// </summary>
    public event EventHandler<EventArgs>? StateMessageReceived;
    public event EventHandler<ErrorArgs>? ErrorMessageReceived;
    public event EventHandler<AssignedIpArgs>? AssignedIpReceived;

    public async Task Start(CancellationToken cancellationToken = default)
    {
        var credentials = await _credentialsProvider.GetCredentials(cancellationToken)
             .ConfigureAwait(false);
        // The connection name is fixed to "ValsaLia" and the loopback address is passed; DnsHosts
        // are stored as their string forms.
        var vpn = new VpnConnection(
              _configuration.Id,
              _configuration.Config,
              credentials.Credentials.Username,
              credentials.Credentials.Password,
              "ValsaLia",
              IPAddress.Loopback)
        {
            DnsHosts = _configuration.DnsHosts.Select(ip => ip.ToString()).ToArray(),
        };

        // The assigned IP is raised before subscribing and connecting, and comes from the config
        // text alone, not from the connector.
        EmitAssignedIp(_configuration.Config);
        // Handlers are attached before the connect command is sent, so state changes raised during
        // connection reach them.
        _telioConnector.StateChanged += OnTelioStateChanged;
        _telioConnector.ErrorOccurred += OnTelioErrorOccurred;
        await _telioConnector.SendConnectCommand(vpn, cancellationToken).ConfigureAwait(false);
    }

    public async Task Stop()
    {
        try
        {
            await _telioConnector.SendDisconnectCommand().ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // A failed disconnect is only logged, so Stop does not throw for it.
            _logger.LogWarning(e, "Failed to close ValsaLia connection.");
        }
        finally
        {
            // The finally block detaches the handlers and cleans the adapter even when the
            // disconnect failed.
            _telioConnector.StateChanged -= OnTelioStateChanged;
            _telioConnector.ErrorOccurred -= OnTelioErrorOccurred;
            await _telioConnector.StopAndCleanAdapter().ConfigureAwait(false);
        }
    }

    private void EmitAssignedIp(string vpnConfig)
    {
        try
        {
            // Only the IPv4 address comes from the config; IPv6 is set to IPAddress.IPv6None. A
            // blank address line raises nothing, and a parse failure is logged rather than thrown,
            // so Start carries on.
            var addressLine = IniConfigParser.Parse(vpnConfig).AdapterAddress();
            if (!string.IsNullOrWhiteSpace(addressLine))
            {
                var ipInfo = new AssignedIpInformation(IPAddress.Parse(addressLine), IPAddress.IPv6None);
                AssignedIpReceived?.Invoke(this, new AssignedIpArgs(ipInfo));
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get ValsaLia IP information.");
        }
    }

    private void OnTelioStateChanged(object? sender, TelioEventArgs e)
    {
        var state = ConvertVpnStateToString(e.State);
        StateMessageReceived?.Invoke(this, new EventArgs(state));
    }

    /// <summary>
    /// Every library error is reported as Unknown; if the message is null or empty, the
    /// ValsaLiaError constructor throws inside this handler.
    /// </summary>
    private void OnTelioErrorOccurred(object? sender, ResultException e)
    {
        var error = new ValsaLiaError(ValsaLiaErrorType.Unknown, e.Message);
        ErrorMessageReceived?.Invoke(this, new ErrorArgs(error));
    }

    private static string ConvertVpnStateToString(VpnState state)
    {
        // Named states map to fixed strings, for example AssignIp to "ASSIGN_IP". Any other value
        // falls back to its enum name in upper case.
        return state switch
        {
            VpnState.Connecting => "CONNECTING",
            VpnState.Connected => "CONNECTED",
            VpnState.Disconnecting => "DISCONNECTING",
            VpnState.Disconnected => "DISCONNECTED",
            VpnState.AssignIp => "ASSIGN_IP",
            _ => state.ToString().ToUpperInvariant(),
        };
    }
}
