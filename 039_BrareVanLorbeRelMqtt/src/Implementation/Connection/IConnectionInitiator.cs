/*
 * Starts a broker connection from connection parameters, reports the outcome as a response code,
 * and ends it.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Mqtt.Contracts;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Connection;

internal interface IConnectionInitiator
{
    Task<MqttResponseCode> Connect(MqttConnectionParameters parameters, CancellationToken ct);

    Task Disconnect(CancellationToken ct = default);
}
