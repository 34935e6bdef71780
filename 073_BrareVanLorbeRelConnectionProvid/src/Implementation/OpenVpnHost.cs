/*
 * Runs an OpenVPN process and drives it through its management interface. Start fetches
 * credentials, picks a loopback port and has the process harness launch OpenVPN on that management
 * endpoint. It then connects the management stream and reads lines until cancellation or an
 * IOException. Each incoming line is matched by prefix to one step of a fixed handshake
 * (management password, echo on, state on, bytecount, log on, hold release, username, password),
 * and state and error lines are raised as events. The last fifty non-blank lines are kept and
 * attached to every reported error. Stop sends SIGTERM over the management channel only if the
 * management password was accepted, then has the harness shut the process down in every case.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Configuration;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Extensions;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.OpenVpn.Management;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation;

internal class OpenVpnHost : IVpnHost
{
    private ICredentialsProvider<BasicAuthCredentials> _credentialsProvider;
    /// <summary>
    /// Bounds the line history: when the 51st non-blank line arrives, the oldest is dropped, so an
    /// error's history never holds more than 50 lines.
    /// </summary>
    private const int MaxQueueSize = 50; // Define the maximum queue size

    public event EventHandler<EventArgs<string>>? StateMessageReceived;
    public event EventHandler<EventArgs<OpenVpnError>>? ErrorMessageReceived;
    public event EventHandler<EventArgs<AssignedIpInformation>>? AssignedIpReceived;

    private readonly OpenVpnProviderConfiguration _configuration;
    private readonly ILogger<OpenVpnHost> _logger;
    private readonly IManagementStream _managementStream;
    private readonly IManagementStreamErrorsParser _errorsParser;
    private readonly IOpenVpnProcessHarness _openVpnProcessHarness;
    private readonly Queue<string> _messagesQueue;

    /// <summary>
    /// These four flags are one-shot gates for the handshake. ConnectToOpenVpnProcess sets them,
    /// and the Send method each one guards clears it, so every setup command goes out once per
    /// connection even if OpenVPN repeats a SUCCESS reply.
    /// </summary>
    private bool _holdListeningEnabled;
    private bool _successEchoNotificationsListeningEnabled;
    private bool _successStateNotificationsListeningEnabled;
    private bool _byteNotificationsSuccessListeningEnabled;
    /// <summary>
    /// This flag works the other way from the four above: it is false after connecting and set once
    /// the first hold release is sent, so any later &gt;HOLD line (a reconnection) gets an
    /// immediate hold release.
    /// </summary>
    private bool _holdOnReconnectionListeningEnabled;
    /// <summary>
    /// Filled by Start before the process launches; while null, the username and password sent are
    /// empty strings.
    /// </summary>
    private AuthenticationCredentials<BasicAuthCredentials>? _authenticationCredentials;

    public OpenVpnHost(
        OpenVpnProviderConfiguration configuration,
        ILogger<OpenVpnHost> logger,
        IManagementStream managementStream,
        IManagementStreamErrorsParser errorsParser,
        IOpenVpnProcessHarness openVpnProcessHarness,
        [FromKeyedServices(typeof(OpenVpnConnectionProvider))] ICredentialsProvider<BasicAuthCredentials> credentialsProvider)
    {
        _credentialsProvider = credentialsProvider;
        _configuration = configuration;
        _logger = logger;
        _managementStream = managementStream;
        _errorsParser = errorsParser;
        _openVpnProcessHarness = openVpnProcessHarness;
        _messagesQueue = new Queue<string>();
    }

    /// <summary>
    /// True only between "SUCCESS: password is correct" and CloseVpnConnection, and reset to false
    /// whenever the read loop starts; Stop reads it to decide whether to send SIGTERM over the
    /// management channel.
    /// </summary>
    private bool IsAuthenticated { get; set; }

    /// <summary>
    /// The steps must run in this order: credentials are ready before OpenVPN can ask for them, and
    /// the process must exist before its management port can be connected. Start does not return
    /// until the read loop ends, so it lasts for the whole connection.
    /// </summary>
    public async Task Start(CancellationToken cancellationToken = default)
    {
        _authenticationCredentials = await _credentialsProvider.GetCredentials(cancellationToken)
            .ConfigureAwait(false);
        var port = LoopbackPortGenerator.Generate(_logger);
        var managementEndpoint = new IPEndPoint(_configuration.ManagementHost, port);
        await _openVpnProcessHarness.StartNewProcess(
            managementEndpoint,
            _configuration.ManagementPassword,
            _configuration.VpnConfig,
            _configuration.DnsHosts.Select(x => x.ToString()).ToArray())
            .ConfigureAwait(false);

        // StartNewProcess and Connect take no token, so cancellation is only checked between
        // steps.
        cancellationToken.ThrowIfCancellationRequested();

        await ConnectToOpenVpnProcess(managementEndpoint)
            .ConfigureAwait(false);

        cancellationToken.ThrowIfCancellationRequested();

        await ReadStream(cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Only IOException is caught here; any other exception propagates after the finally block has
    /// run.
    /// </summary>
    public async Task Stop()
    {
        try
        {
            if (IsAuthenticated)
            {
                await CloseVpnConnection()
                    .ConfigureAwait(false);

                // Gives the process time to act on SIGTERM before the forced shutdown; the harness
                // waits up to twenty seconds per matching process.
                _openVpnProcessHarness.WaitForCurrentProcessToExit();
            }
        }
        catch (IOException ex)
        {
            _logger.LogWarning("Failed to close vpn connection. {exception}", ex.Message);
        }
        finally
        {
            // Runs even when closing failed or authentication never happened, so the process is
            // always signalled and, if needed, killed.
            _openVpnProcessHarness.ShutdownCurrentProcess();
        }
    }

    private async Task ConnectToOpenVpnProcess(IPEndPoint endpoint)
    {
        // Dropping any earlier stream and then resetting the flags means every connect starts the
        // handshake again from its first step.
        _managementStream.Disconnect();
        await _managementStream.Connect(endpoint).ConfigureAwait(false);

        _holdListeningEnabled = true;
        _successEchoNotificationsListeningEnabled = true;
        _successStateNotificationsListeningEnabled = true;
        _byteNotificationsSuccessListeningEnabled = true;
        _holdOnReconnectionListeningEnabled = false;
    }

    private async Task CloseVpnConnection()
    {
        await SendMessage("signal SIGTERM")
            .ConfigureAwait(false);
        // Cleared so that a repeated Stop does not send SIGTERM a second time.
        IsAuthenticated = false;
    }

    /// <summary>
    /// The loop checks cancellation before each read and ends on an IOException, which is logged.
    /// Any other exception thrown by a handler escapes to Start's caller.
    /// </summary>
    private async Task ReadStream(CancellationToken cancellationToken = default)
    {
        IsAuthenticated = false;
        while (true)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            try
            {
                var message = await _managementStream.ReadLine(cancellationToken).ConfigureAwait(false);
                // Blank lines are not stored in the history but still pass through the prefix
                // checks below.
                if (!string.IsNullOrWhiteSpace(message))
                {
                    _messagesQueue.Enqueue(message);
                    while (_messagesQueue.Count > MaxQueueSize)
                    {
                        _messagesQueue.Dequeue();
                    }
                }

                // After "bytecount 1", OpenVPN reports byte counts every second, so these lines
                // are kept out of the log.
                if (!message.StartsWith(">BYTECOUNT"))
                {
                    LogMessage(message);
                }

                if (message.StartsWith("ENTER PASSWORD:"))
                {
                    // The prompt is only answered when a management password is configured.
                    if (!string.IsNullOrEmpty(_configuration.ManagementPassword))
                    {
                        await SendManagementPassword().ConfigureAwait(false);
                    }
                }
                else if (message.StartsWith("SUCCESS: password is correct"))
                {
                    IsAuthenticated = true;
                }
                else if (message.StartsWith(">HOLD", StringComparison.OrdinalIgnoreCase))
                {
                    await SendEchoOn().ConfigureAwait(false);
                    await SendHoldReleaseOnReconnection().ConfigureAwait(false);
                }
                else if (message.StartsWith("SUCCESS: real-time echo notification set to ON",
                             StringComparison.OrdinalIgnoreCase))
                {
                    await SendStateOn().ConfigureAwait(false);
                }
                else if (message.StartsWith("SUCCESS: real-time state notification set to ON",
                             StringComparison.OrdinalIgnoreCase))
                {
                    await SendByteCount().ConfigureAwait(false);
                }
                else if (message.StartsWith("SUCCESS: bytecount",
                             StringComparison.OrdinalIgnoreCase))
                {
                    await SendLogOn().ConfigureAwait(false);
                }
                else if (message.StartsWith("SUCCESS: real-time log notification set",
                             StringComparison.OrdinalIgnoreCase))
                {
                    await SendHoldRelease().ConfigureAwait(false);
                }
                else if (message.StartsWith(">PASSWORD:Need", StringComparison.OrdinalIgnoreCase))
                {
                    await SendUsername().ConfigureAwait(false);
                }
                else if (message.StartsWith("SUCCESS: 'Auth' username entered",
                             StringComparison.OrdinalIgnoreCase))
                {
                    await SendPassword().ConfigureAwait(false);
                }
                else if (message.StartsWith(">STATE", StringComparison.OrdinalIgnoreCase))
                {
                    await HandleStateMessage(message).ConfigureAwait(false);
                }
                else if (message.StartsWith(">FATAL", StringComparison.OrdinalIgnoreCase) ||
                         message.StartsWith(">PASSWORD:Verification Failed: 'Auth'", StringComparison.OrdinalIgnoreCase))
                {
                    HandleErrorMessage(message);
                }
            }
            catch (IOException ex)
            {
                _logger.LogError(ex, "Failed to read message from management interface: ");
                break;
            }
        }
    }

    private async Task SendEchoOn()
    {
        if (_holdListeningEnabled)
        {
            _holdListeningEnabled = false;
            await SendMessage("echo on").ConfigureAwait(false);
        }
    }

    private async Task SendStateOn()
    {
        if (_successEchoNotificationsListeningEnabled)
        {
            _successEchoNotificationsListeningEnabled = false;
            await SendMessage("state on").ConfigureAwait(false);
        }
    }

    private async Task SendByteCount()
    {
        if (_successStateNotificationsListeningEnabled)
        {
            _successStateNotificationsListeningEnabled = false;
            await SendMessage("bytecount 1").ConfigureAwait(false);
        }
    }

    private async Task SendLogOn()
    {
        if (_byteNotificationsSuccessListeningEnabled)
        {
            _byteNotificationsSuccessListeningEnabled = false;
            await SendMessage("log on").ConfigureAwait(false);
        }
    }

    /// <summary>
    /// This step has no gate; it arms the reconnection flag so that every later &gt;HOLD is
    /// released straight away.
    /// </summary>
    private async Task SendHoldRelease()
    {
        _holdOnReconnectionListeningEnabled = true;
        await SendMessage("hold release").ConfigureAwait(false);
    }

    private async Task SendHoldReleaseOnReconnection()
    {
        if (_holdOnReconnectionListeningEnabled)
        {
            await SendMessage("hold release").ConfigureAwait(false);
        }
    }

    private Task SendUsername()
    {
        var credentials = _authenticationCredentials?.Credentials?.Username ?? string.Empty;
        // The username is sent as it stands, without the quoting applied to the password.
        return Task.FromResult(SendMessage($"username 'Auth' {credentials}"));
    }

    private async Task SendPassword()
    {
        var credentials = _authenticationCredentials?.Credentials?.Password ?? string.Empty;
        // For the value a b"c the result is "a\ b\"c": the quote and the space are escaped, then
        // the whole value is wrapped in quotes.
        var password = QuoteArgument(credentials);
        await SendMessage($"password 'Auth' {password}")
            .ConfigureAwait(false);
    }

    private async Task SendManagementPassword()
    {
        _logger.LogInformation("Management < *management_password* ");
        // The password is written directly instead of through SendMessage, so the log shows only
        // the placeholder above.
        await _managementStream.WriteLine(_configuration.ManagementPassword).ConfigureAwait(false);
    }

    private void HandleErrorMessage(string message)
    {
        // A blank message falls back to the oldest line in the history; if both are empty, no
        // event is raised.
        message = string.IsNullOrWhiteSpace(message) ? _messagesQueue.FirstOrDefault() : message;
        if (string.IsNullOrEmpty(message))
        {
            return;
        }
        // The error carries the parsed type, the line that triggered it, and the whole history
        // joined with newlines.
        var error = new OpenVpnError(_errorsParser.Parse(message), message, string.Join(Environment.NewLine, _messagesQueue));
        ErrorMessageReceived?.Invoke(this, new EventArgs<OpenVpnError>(error));
    }

    private async Task HandleStateMessage(string message)
    {
        // The state line is split on commas: the second field is the state name, the third is the
        // result (checked for ERROR), the fourth is the IPv4 address and the ninth, when present,
        // is the IPv6 address. A line with no comma is ignored.
        var metadata = message.Split(',');
        if (metadata.Length <= 1)
        {
            return;
        }

        var stateMessagePart = metadata[1];
        var byteCode = metadata.Length > 2 ? metadata[2] : "";

        var state = metadata[0];
        // CONNECTED with ERROR in the third field makes OpenVPN terminate, and an error of type
        // ConnectedWithError is raised with the first field as its message.
        if (stateMessagePart.Equals("CONNECTED", StringComparison.OrdinalIgnoreCase) &&
            byteCode.Equals("ERROR", StringComparison.OrdinalIgnoreCase))
        {
            await SendMessage("signal SIGTERM").ConfigureAwait(false);
            var error = new OpenVpnError(OpenVpnErrorType.ConnectedWithError, state, string.Join(Environment.NewLine, _messagesQueue));
            ErrorMessageReceived?.Invoke(this, new EventArgs<OpenVpnError>(error));
        }
        else if (stateMessagePart.Equals("ASSIGN_IP", StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                // A missing fourth field or an address that fails to parse lands in the catch,
                // which logs it; no state event is raised for that line.
                var ipV4 = IPAddress.Parse(metadata[3]);
                var ipV6 = metadata.Length > 8 && !string.IsNullOrWhiteSpace(metadata[8]) ? IPAddress.Parse(metadata[8]) : IPAddress.IPv6None;
                AssignedIpReceived?.Invoke(this, new EventArgs<AssignedIpInformation>(new AssignedIpInformation(ipV4, ipV6)));
                StateMessageReceived?.Invoke(this, new EventArgs<string>(stateMessagePart));
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to get OpenVPN IP information.");
            }
        }
        else
        {
            StateMessageReceived?.Invoke(this, new EventArgs<string>(stateMessagePart));
        }
    }

    private async Task SendMessage(string message)
    {
        // Outgoing commands are passed through both masking helpers before logging, while the
        // unmasked text goes to the stream.
        _logger.LogInformation(
            "Management < {message}", message
                .HideUsernameIfExists()
                .HidePasswordIfExists());
        await _managementStream.WriteLine(message).ConfigureAwait(false);
    }

    /// <summary>
    /// Backslashes are doubled first, so the backslashes added later for quotes and spaces are not
    /// doubled again.
    /// </summary>
    internal static string QuoteArgument(string value) =>
        $"\"{value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace(" ", "\\ ")}\"";

    private void LogMessage(string message)
    {
        // Incoming lines pass only through username masking before logging.
        if (!string.IsNullOrEmpty(message))
        {
            _logger.LogInformation(
                "Management >{message}", message
                    .HideUsernameIfExists());
        }
    }
}
