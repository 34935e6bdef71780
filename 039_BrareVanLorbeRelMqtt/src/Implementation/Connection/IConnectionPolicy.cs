/*
 * Reconnection state read and updated by the restorer: a failure count that drives a pause flag
 * and a randomized backoff, the last broker result code, a wait on the delay provider, and a
 * credential-refresh handler for rejected logins.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Connection;

internal interface IConnectionPolicy
{
    int FailedConnectionCount { get; }

    MqttClientConnectResultCode? ConnectionResponse { get; }

    bool IsReconnectionPaused { get; }

    TimeSpan GetReconnectionDelay();

    void IncrementConnectionFailureCount(MqttClientConnectResultCode resultCode);

    void IncrementConnectionFailureCount();

    void ResetFailedConnectionsCount();

    void ResetConnectionResponse();

    Task EnforceDelay(CancellationToken ct);

    void ReportFailure(Exception ex);

    Task<bool> TryReconnectOnUnauthorized();

    void SetReconnectionHandler(Func<Task> handler);
}
