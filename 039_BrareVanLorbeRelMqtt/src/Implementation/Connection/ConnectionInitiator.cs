/*
 * Performs a single MQTT connect or disconnect on the shared MQTTnet client and feeds each outcome
 * into the connection policy. Connect resets the policy's last response, rebuilds options from the
 * parameters, then calls ConnectAsync. A success result resets the failure count, a non-success
 * result code increments it and reports the attempt, and a thrown exception goes to the policy's
 * ReportFailure instead. Disconnect clears the cached options before disconnecting and reports any
 * exception rather than rethrowing it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Mqtt.Contracts;
using MQTTnet;
using BrareVan.LorbeRel.Mqtt.Extensions;
using BrareVan.LorbeRel.Mqtt.Implementation.Diagnostics;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Connection;

internal class ConnectionInitiator : IConnectionInitiator
{
    private readonly MQTTnet.IMqttClient _netClient;
    private readonly IClientOptionsProvider _clientOptionsProvider;
    private readonly IConnectionPolicy _connectionPolicy;
    private readonly IErrorReporter _errorReporter;
    private readonly ILogger<ConnectionInitiator> _logger;

    public ConnectionInitiator(
        MQTTnet.IMqttClient netClient,
        IClientOptionsProvider clientOptionsProvider,
        IConnectionPolicy connectionPolicy,
        IErrorReporter errorReporter,
        ILogger<ConnectionInitiator> logger)
    {
        _netClient = netClient;
        _clientOptionsProvider = clientOptionsProvider;
        _connectionPolicy = connectionPolicy;
        _errorReporter = errorReporter;
        _logger = logger;
    }

    public async Task<MqttResponseCode> Connect(MqttConnectionParameters parameters, CancellationToken ct)
    {
        _logger.LogInformation(
            "Connecting to MQTT. Already connected: {IsConnected}",
            _netClient.IsConnected);

        try
        {
            // Runs before options are built, so the reset happens even when building or connecting
            // throws afterwards.
            _connectionPolicy.ResetConnectionResponse();
            _clientOptionsProvider.BuildMqttClientOptions(parameters);

            // If the provider leaves the options null, the attempt counts as a failure without
            // contacting the broker.
            if (_clientOptionsProvider.MqttClientOptions == null)
            {
                return HandleMissingClientOptions();
            }

            var result = await _netClient.ConnectAsync(_clientOptionsProvider.MqttClientOptions, ct)
                .ConfigureAwait(false);

            return result.ResultCode == MqttClientConnectResultCode.Success
                ? HandleConnectionSuccess(result)
                : HandleConnectionFailure(result);
        }
        catch (Exception exception)
        {
            _connectionPolicy.ReportFailure(exception);
            return MqttResponseCode.Failure;
        }
    }

    public async Task Disconnect(CancellationToken ct = default)
    {
        _logger.LogInformation("Disconnecting from MQTT");

        try
        {
            // Cleared before DisconnectAsync, so the next Connect cannot take the same-user
            // shortcut in MqttClient even if the disconnect call throws.
            _clientOptionsProvider.ClearOptions();

            var disconnectOptions = new MqttClientDisconnectOptions();

            await _netClient.DisconnectAsync(disconnectOptions, ct).ConfigureAwait(false);

            _logger.LogInformation("Disconnected from MQTT successfully");
        }
        catch (Exception exception)
        {
            _errorReporter.Report(exception, "Failed to disconnect from MQTT");
        }
    }

    private MqttResponseCode HandleMissingClientOptions()
    {
        _connectionPolicy.IncrementConnectionFailureCount();
        _logger.LogWarning("MQTT client options were not built successfully");
        return MqttResponseCode.Failure;
    }

    private MqttResponseCode HandleConnectionSuccess(MqttClientConnectResult result)
    {
        _connectionPolicy.ResetFailedConnectionsCount();
        _logger.LogInformation("Connected to MQTT successfully");
        return result.ResultCode.ToMqttResponseCode();
    }

    private MqttResponseCode HandleConnectionFailure(MqttClientConnectResult result)
    {
        // The count is updated first and then read for ReportAttempt, which compares it with the
        // reporting threshold. No exception exists on this path, so null is passed and the
        // reporter creates its own.
        _connectionPolicy.IncrementConnectionFailureCount(result.ResultCode);
        _errorReporter.ReportAttempt(
            _connectionPolicy.FailedConnectionCount,
            null,
            "MQTT connect returned non-success result code {ResultCode}",
            result.ResultCode);
        return result.ResultCode.ToMqttResponseCode();
    }
}
