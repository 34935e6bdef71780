/*
 * Entry points for reacting to a lost connection and to network recovery.
 */
using System.Threading.Tasks;
using MQTTnet;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Connection;

internal interface IConnectionRestorer
{
    Task HandleUnexpectedDisconnection(MqttClientDisconnectedEventArgs eventArgs);

    void HandleNetworkRecovery();
}
