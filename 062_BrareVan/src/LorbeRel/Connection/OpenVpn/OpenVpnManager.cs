namespace BrareVan.LorbeRel.Connection.OpenVpn;

using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using BrareVan.LorbeRel.Connection.OpenVpn.Entities;
using BrareVan.LorbeRel.Connection.OpenVpn.Management;
using BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

using Microsoft.Extensions.Logging;

/// <summary>
/// Legacy <see cref="IVpnManager"/> for OpenVPN: starts the process, answers its management interface
/// and reports its >STATE and error lines as VPN statuses and errors.
/// </summary>
public class OpenVpnManager : IVpnManager
{
    private readonly OpenVpnOptions _options;
    private readonly IOpenVpnProcessHarness _processHarness;
    private readonly IManagementStream _managementStream;
    private readonly ILogger<OpenVpnManager> _logger;
    private CancellationTokenSource? _readCts;
    private VpnConnection? _connection;

    public OpenVpnManager(OpenVpnOptions options, IOpenVpnProcessHarness processHarness, IManagementStream managementStream, ILogger<OpenVpnManager> logger)
    {
        _options = options;
        _processHarness = processHarness;
        _managementStream = managementStream;
        _logger = logger;
        Status = new VpnStatus(VpnState.Disconnected);
    }

    public VpnStatus Status { get; private set; }

    public event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;
    public event EventHandler<VpnErrorOccurredEventArgs>? ErrorOccurred;
    public event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;

    public async Task Connect(VpnConnection connection, CancellationToken cancellationToken)
    {
        _connection = connection;
        SetStatus(VpnState.Connecting);
        var port = LoopbackPortGenerator.Generate(_logger);
        await _processHarness.Start(_options, connection.VpnConfig, port).ConfigureAwait(false);
        await _managementStream.Connect(_options.ManagementHost, port).ConfigureAwait(false);

        _readCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        _ = ReadStream(connection, _readCts.Token);
    }

    public async Task Reset()
    {
        if (_connection is null || Status.State == VpnState.Disconnected)
        {
            return;
        }

        SetStatus(VpnState.Disconnecting);
        try
        {
            await _managementStream.WriteLine("signal SIGTERM").ConfigureAwait(false);
        }
        catch (IOException ex)
        {
            _logger.LogWarning("Failed to close vpn connection. {exception}", ex.Message);
        }

        _readCts?.Cancel();
        _managementStream.Disconnect();
        _processHarness.Stop();
        SetStatus(VpnState.Disconnected);
    }

    public Task DeInitialize() => Reset();

    private async Task ReadStream(VpnConnection connection, CancellationToken cancellationToken)
    {
        try
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var message = await _managementStream.ReadLine(cancellationToken).ConfigureAwait(false);
                if (message.StartsWith(">HOLD", StringComparison.OrdinalIgnoreCase))
                {
                    await _managementStream.WriteLine("state on").ConfigureAwait(false);
                    await _managementStream.WriteLine("hold release").ConfigureAwait(false);
                }
                else if (message.StartsWith(">PASSWORD:Need 'Auth'", StringComparison.OrdinalIgnoreCase))
                {
                    await _managementStream.WriteLine($"username 'Auth' {connection.UserName}").ConfigureAwait(false);
                    await _managementStream.WriteLine($"password 'Auth' \"{connection.Password.Replace("\\", "\\\\").Replace("\"", "\\\"")}\"").ConfigureAwait(false);
                }
                else if (message.StartsWith(">STATE:", StringComparison.OrdinalIgnoreCase))
                {
                    HandleState(message.Split(','));
                }
                else if (message.StartsWith(">FATAL", StringComparison.OrdinalIgnoreCase)
                         || message.StartsWith(">PASSWORD:Verification Failed", StringComparison.OrdinalIgnoreCase))
                {
                    var error = new VpnManagerError(ToErrorType(message), message);
                    ErrorOccurred?.Invoke(this, new VpnErrorOccurredEventArgs(error, connection, Status.State, lastError: message));
                }
            }
        }
        catch (Exception ex) when (ex is IOException or OperationCanceledException or ObjectDisposedException)
        {
            _logger.LogInformation("OpenVPN management stream closed: {message}", ex.Message);
        }
    }

    private void HandleState(string[] fields)
    {
        if (fields.Length < 2)
        {
            return;
        }

        VpnState? state = fields[1] switch
        {
            "CONNECTING" or "RECONNECTING" or "RESOLVE" or "TCP_CONNECT" => VpnState.Connecting,
            "WAIT" => VpnState.Waiting,
            "AUTH" => VpnState.Auth,
            "GET_CONFIG" => VpnState.GetConfig,
            "ASSIGN_IP" => VpnState.AssignIp,
            "CONNECTED" => VpnState.Connected,
            "EXITING" => VpnState.Disconnecting,
            _ => null,
        };
        if (state is { } newState && newState != Status.State)
        {
            SetStatus(newState);
        }
    }

    private static VpnErrorType ToErrorType(string message) => message switch
    {
        _ when message.StartsWith(">PASSWORD", StringComparison.OrdinalIgnoreCase) => VpnErrorType.AuthorizationError,
        _ when StringPatterns.TapInUseErrorRegex().IsMatch(message) => VpnErrorType.TapAdapterInUserError,
        _ when StringPatterns.NoTapErrorRegex().IsMatch(message) => VpnErrorType.NoTapAdaptersError,
        _ when StringPatterns.TapRequiresUpdateErrorRegex().IsMatch(message) => VpnErrorType.TapRequiresUpdateError,
        _ when StringPatterns.InvalidAdapterErrorRegex().IsMatch(message) => VpnErrorType.InvalidAdapterType,
        _ => VpnErrorType.Unknown,
    };

    private void SetStatus(VpnState state)
    {
        Status = _connection is null ? new VpnStatus(state) : new VpnStatus(state, _connection);
        StatusChanged?.Invoke(this, new VpnStatusChangedEventArgs(Status));
    }
}
