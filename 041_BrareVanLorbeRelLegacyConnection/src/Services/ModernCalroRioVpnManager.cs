/*
 * Runs a legacy VPN connection request through the flow-based CalroRio provider and reports its
 * progress through the legacy manager's events. Connect turns the legacy JSON config into provider
 * builder settings and builds a flow from a scoped service provider. Flow state handlers map each
 * flow state to a VpnState and raise events. Provider handlers store the native failure text and
 * the assigned IP in fields that later events read. Connect waits until the Disconnected or Failed
 * handler completes a completion source, and its finally block then shuts down and disposes the
 * flow.
 */
using System.Net;
using System.Runtime.ExceptionServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using BrareVan.LorbeRel.Connection.Flow;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Configuration;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Extensions;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.CalroRio;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.CalroRio.Serialization;
using AssignedIpInformation = BrareVan.LorbeRel.LegacyConnection.Common.VPN.AssignedIpInformation;
using VpnStatusChangedEventArgs = BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnStatusChangedEventArgs;
using VpnErrorOccurredEventArgs = BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnErrorOccurredEventArgs;
using VpnAnalyticsEventArgs = BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnAnalyticsEventArgs;

namespace BrareVan.LorbeRel.LegacyConnection.Services;

/// <summary>
/// <see cref="IVpnManager"/> implementation that drives CalroRio connections through the
/// flow based CalroRio provider.
/// </summary>
public class ModernCalroRioVpnManager : IVpnManager
{
    private readonly ILogger<ModernCalroRioVpnManager> _logger;
    private readonly IServiceProvider _serviceProvider;

    /// <summary>
    /// These fields are shared by Connect, Reset and the flow callbacks. _currentFlow is non-null
    /// only between Build and the finally block of a running Connect.
    /// </summary>
    private volatile IConnectionFlow? _currentFlow;
    private volatile string? _lastNativeError;
    private volatile AssignedIpInformation? _assignedIpInformation;

    public ModernCalroRioVpnManager(ILogger<ModernCalroRioVpnManager> logger, IServiceProvider serviceProvider)
    {
        _logger = logger;
        _serviceProvider = serviceProvider;
        Status = new VpnStatus("CalroRio");
    }

    public event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;

    public event EventHandler<VpnErrorOccurredEventArgs>? ErrorOccurred;

    public event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;

    /// <inheritdoc />
    public VpnStatus Status { get; private set; }

    /// <inheritdoc />
    public async Task Connect(VpnConnection connection, CancellationToken ct)
    {
        ArgumentNullException.ThrowIfNull(connection);

        // Clearing these stops an earlier connection's failure text or IP from showing up in this
        // connection's events.
        _lastNativeError = null;
        _assignedIpInformation = null;

        // RunContinuationsAsynchronously keeps the rest of Connect from running inline inside the
        // state handler that calls TrySetResult.
        var completion = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        try
        {
            await using var scope = _serviceProvider.CreateAsyncScope();
            _currentFlow = scope.ServiceProvider.GetRequiredService<IConnectionFlowBuilder>()
                .ConfigureFlow(flowConfigurationBuilder => flowConfigurationBuilder
                    .WithId(connection.Id)
                    .WithName("CalroRio (modern provider)")
                    .WithCalroRio(configurationBuilder => FillFromLegacyConfiguration(connection, configurationBuilder))
                    .WithStateConfiguration(flowStateConfigurator =>
                        ConfigureFlowStateHandlers(flowStateConfigurator, connection, completion)))
                .Build();

            _currentFlow.Start();
            // Cancelling does not end the wait directly. It only calls Stop, and Connect returns
            // once a Disconnected or Failed handler completes the source.
            await using var cancellationTokenRegistration = ct.Register(_currentFlow.Stop);

            // The handlers only ever call TrySetResult, so an exception reaching the catch comes
            // from building, starting or configuring the flow, not from a failed connection.
            await completion.Task.ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to connect via the modern CalroRio provider: {Message}", exception.Message);

            // The exception message is passed as detail, so it is reported instead of any stored
            // native error.
            RaiseError(connection, exception.Message);
            RaiseStatus(VpnState.Disconnected, connection);
        }
        finally
        {
            // This stays null when Build threw, because the previous Connect cleared it.
            if (_currentFlow is not null)
            {
                await _currentFlow.Shutdown().ConfigureAwait(false);
                await _currentFlow.DisposeAsync().ConfigureAwait(false);
                _currentFlow = null;
            }
        }
    }

    /// <inheritdoc />
    public Task Reset()
    {
        // Does nothing when no Connect is running. It returns at once and does not wait for the
        // flow to reach Disconnected.
        _currentFlow?.Stop();

        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task DeInitialize() => Task.CompletedTask;

    private void ConfigureFlowStateHandlers(
        IStateHandlerConfigurator<FlowState, IConnectionFlow> configurator,
        VpnConnection connection,
        TaskCompletionSource completion)
    {
        // In the Failed handler, RaiseError runs before RaiseStatus, so the error reports the last
        // state before the failure (for example Connecting) and not Disconnected. TrySetResult
        // ignores a second completion if both end states are entered.
        configurator
            .ForState(FlowState.Connecting, state =>
                state.OnEntry(_ => RaiseStatus(VpnState.Connecting, connection)))
            .ForState(FlowState.Connected, state =>
                state.OnEntry(_ => RaiseStatus(VpnState.Connected, connection)))
            .ForState(FlowState.Disconnecting, state =>
                state.OnEntry(_ => RaiseStatus(VpnState.Disconnecting, connection)))
            .ForState(FlowState.Disconnected, state =>
                state.OnEntry(_ =>
                {
                    RaiseStatus(VpnState.Disconnected, connection);
                    completion.TrySetResult();
                }))
            .ForState(FlowState.Failed, state =>
                state.OnEntry(_ =>
                {
                    RaiseError(connection);
                    RaiseStatus(VpnState.Disconnected, connection);
                    completion.TrySetResult();
                }));
    }

    private void CaptureNativeFailure(ITransition<ProviderState, IConnectionProvider> transition)
    {
        // Only the first argument's string form is kept. A failure with no arguments leaves the
        // value as it was, which is null after Connect resets it.
        if (transition.Args.Length != 0)
        {
            _lastNativeError = transition.Args[0].ToString();
        }
    }

    private void CaptureAssignedIp(ITransition<ProviderState, IConnectionProvider> transition)
    {
        // The list pattern matches only when there is exactly one argument of the provider's model
        // type. That type is fully qualified because the file's alias maps the short name to the
        // legacy type.
        if (transition.Args is [global::BrareVan.LorbeRel.Connection.Providers.CalroRio.Models.AssignedIpInformation assignedIpInformation])
        {
            _assignedIpInformation = new AssignedIpInformation(
                assignedIpInformation.Ipv4IpAddress,
                assignedIpInformation.Ipv6IpAddress);
        }
        else
        {
            _logger.LogWarning("CalroRio AssignIp transition carried no assigned IP information");
        }
    }

    private void RaiseStatus(VpnState state, VpnConnection connection)
    {
        // The status carries the latest assigned IP, which is null until the AssignIp state has
        // been entered.
        var status = new VpnStatus(state, connection, _assignedIpInformation);
        Status = status;
        StatusChanged?.Invoke(this, new VpnStatusChangedEventArgs(status, "ModernCalroRioVpnManager"));
    }

    private void RaiseError(VpnConnection connection, string? detail = null)
    {
        // Detail takes priority over the native error. For a Failed state with native text
        // "timeout" the message ends in ": timeout", and with neither value it is just the plain
        // message.
        var reason = detail ?? _lastNativeError;
        var errorMessage = string.IsNullOrEmpty(reason)
            ? "CalroRio (modern provider) connection failed"
            : $"CalroRio (modern provider) connection failed: {reason}";
        ErrorOccurred?.Invoke(
            this,
            new VpnErrorOccurredEventArgs(
                new VpnManagerError(VpnErrorType.UnknownError, errorMessage, ""),
                connection,
                Status.State,
                string.Empty,
                ""));
    }

    private void FillFromLegacyConfiguration(
        VpnConnection connection,
        ICalroRioProviderConfigurationBuilder builder)
    {
        var jsonSerializer = new JsonSerializer();
        // Throws when the config deserializes to null or has no protocol.
        var protocol = jsonSerializer.Deserialize<WhisperConfig>(connection.VpnConfig)?.Protocol
            ?? throw new InvalidOperationException("CalroRio configuration has no protocol");

        builder.Server = connection.VpnServerAddress;
        builder.AdapterName = connection.AdapterName;
        // Any DNS entry that does not parse as an IP address throws FormatException.
        builder.DnsHosts = Array.ConvertAll(connection.DnsHosts, IPAddress.Parse);
        builder.Domain = protocol.Spec.TlsDomain;
        builder.IsEncryptedClientHelloEnabled = protocol.Spec.EnableEch;
        builder.Transport = CalroRioConfig.IsWebTransport(protocol.Addr)
            ? CalroRioTransportProtocol.WebTransport
            : CalroRioTransportProtocol.Quic;

        var endpoint = new Uri(protocol.Addr);
        if (endpoint.Port > 0)
        {
            builder.Port = endpoint.Port;
        }

        // These provider-level hooks fill _lastNativeError and _assignedIpInformation. AssignIp
        // belongs to the CalroRio state enum, so it is cast to ProviderState.
        builder.WithProviderStateConfiguration(providerStateConfigurator => providerStateConfigurator
            .ForState(ProviderState.Failed, state => state.OnEntry(CaptureNativeFailure))
            .ForState((ProviderState)CalroRioState.AssignIp, state => state.OnEntry(CaptureAssignedIp)));
    }
}
