/*
 * Declares an asynchronous front over the tunnel library: generating and setting keys, starting
 * with an adapter type, configuring exit nodes and meshnet, stopping, and looking up the device.
 * Callers receive logs and node, relay and error events by assigning the four callback properties.
 */
using DraviRel.Telio.Entities;
using System;
using System.Threading.Tasks;

namespace DraviRel.Telio.Common
{
  public interface ITelio
  {
    /// <summary>
    /// NetworkManagerBuilder copies this delegate when it builds a network manager, so assign it
    /// before that call.
    /// </summary>
    Action<TelioLogLevel, string> OnLogAction { get; set; }
    Action<TelioNodeEvent> OnEventAction { get; set; }
    Action<TelioRelayEvent> OnRelayAction { get; set; }
    Action<TelioErrorEvent> OnErrorAction { get; set; }
    Task<string> GetDeviceName(string fallbackName);
    Task<TelioResult> Start(string privateKey, TelioAdapterType adapter);
    Task<TelioResult> ConnectToExitNode(string publicKeyToConnect, string allowedIps, string endpoint);
    Task<TelioResult> DisconnectFromExitNode(string currentConnectedPublicKey);
    Task<TelioResult> DisconnectFromExitNodes();
    Task<TelioResult> SetMeshnet(string meshnetCfg);
    Task<TelioResult> SetMeshnetOff();
    Task<TelioResult> Stop();
    Task Dispose();
    Task<string> GenerateSecretKey();
    Task<TelioResult> SetPrivateKey(string privateKey);
    Task<string> GetPrivateKey();
    Task<string> GeneratePublicKey(string privateKey);
    Task<ulong> GetDeviceLuid();
    Task<int> GetDeviceIndex();
  }
}
