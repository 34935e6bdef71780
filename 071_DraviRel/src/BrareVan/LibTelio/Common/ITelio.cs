/*
 * Contract for a wrapper around the native tunnel library. Its methods create an instance from a
 * ConfigProvider, start an adapter from a private key (optionally named and limited to given
 * interfaces), control exit nodes and meshnet, handle keys, look up the running adapter, and
 * collect DNS stats. Many operations are asynchronous and report a TelioResult. Log lines, node
 * events, relay events and errors reach the caller through the four Action properties.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LibTelio.Entities;
using BrareVan.LibTelio.Entities.TelioFeatures;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LibTelio.Common;

public interface ITelio
{
    Action<TelioLogLevel, string> OnLogAction { get; set; }
    Action<TelioNodeEvent> OnEventAction { get; set; }
    Action<TelioRelayEvent> OnRelayAction { get; set; }
    Action<TelioErrorEvent> OnErrorAction { get; set; }

    Task<string> GetDeviceName(string fallbackName);
    /// <summary>
    /// Synchronous, unlike the start and connect calls; the TelioResult is wrapped in a Result.
    /// </summary>
    Result<TelioResult> CreateNewTelio(ConfigProvider featureConfig);
    Task<TelioResult> StartAdapter(String privateKey);
    Task<TelioResult> StartNamedAdapter(String privateKey, String adapterName);
    Task<TelioResult> StartNamedFilteredAdapter(
        String privateKey,
        String adapterName,
        List<string> interfaces);

    Task<TelioResult> ConnectToExitNode(
        string publicKey,
        List<string> allowedIps,
        string endpoint);

    Task<TelioResult> ConnectToExitNodePostQuantum(
        string publicKey,
        List<string> allowedIps,
        string endpoint);

    /// <summary>
    /// Takes the public key of the exit node now connected; DisconnectFromExitNodes below takes no
    /// key.
    /// </summary>
    Task<TelioResult> DisconnectFromExitNode(string currentConnectedPublicKey);
    Task<TelioResult> DisconnectFromExitNodes();
    Task<TelioResult> SetMeshnet(string meshnetConfig);
    Task<TelioResult> SetMeshnetOff();
    /// <summary>
    /// Stop reports through Result&lt;bool&gt; rather than TelioResult, and Dispose returns a plain
    /// Task.
    /// </summary>
    Task<Result<bool>> Stop();
    Task Dispose();
    Task<String> GenerateSecretKey();
    Task<TelioResult> SetPrivateKey(string privateKey);
    Task<String> GetPrivateKey();
    Task<String> GeneratePublicKey(string privateKey);

    /// <summary>
    /// Windows-specific method to get LUID of running Telio adapter.
    /// </summary>
    Task<ulong> GetDeviceLuid();

    /// <summary>
    /// Method to get interface index of running Telio adapter
    /// </summary>
    Task<int> GetDeviceIndex();

    Task<TelioResult> SetTunnelSrcIp(List<string> srcIps);
    /// <summary>
    /// Synchronous: the callback receives blocked domains and DNS metrics until
    /// DisableTpLiteStatsCollection is called.
    /// </summary>
    void EnableTpLiteStatsCollection(TpLiteStatsOptions options, ITpLiteStatsCallback callback);
    void DisableTpLiteStatsCollection();
    /// <summary>
    /// Starts with a caller-supplied adapter instead of a built-in one and returns no TelioResult.
    /// </summary>
    Task StartCustom(string secretKey, ITelioCustomAdapter adapter);
}
