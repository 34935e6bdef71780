using BrareVan.LibTelio.Entities;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;

public interface ITelioBase
{
    ITelioCallbacks TelioCallbacks { get; }

    bool IsMeshnetRunning { get; }

    /// <summary>
    /// The reason decides whether an adapter that already exists is reused or configured again.
    /// </summary>
    Task<Result<bool>> EnsureCreateAdapter(string privateKey, AdapterCreationReason adapterCreationReason, CancellationToken ct);

    /// <summary>
    /// Both arguments are optional; passing null leaves the choice of address or mask to the
    /// implementation.
    /// </summary>
    Task<Result<bool>> ConfigureAdapterIpAddressAsync(IPAddress? preferredIpAddress = null, IPAddress? preferredNetworkMask = null);

    /// <summary>
    /// Connects to one exit node identified by its public key, endpoint and allowed IP ranges.
    /// </summary>
    Task<Result<bool>> ConnectToExitNode(
        string publicKey,
        string allowedIps,
        string endpoint,
        bool usePostQuantumEncryption,
        CancellationToken ct);

    Task<Result<bool>> DisconnectFromAllExitNodes();

    Task<Result<bool>> SetMeshnetConfig(string meshnetConfig);

    /// <summary>
    /// Callers pass isExitNodeConnected so meshnet can be turned off while an exit node connection
    /// is still active.
    /// </summary>
    Task<Result<bool>> TurnOffMeshnet(bool isExitNodeConnected = false);

    Task<Result<MeshnetKeyPair>> GenerateKeyPair();

    Task<Result<bool>> Deinitialize();

    /// <summary>
    /// setLibtelioStopped and forceStop change how the adapter is stopped.
    /// </summary>
    Task<Result<bool>> StopAdapter(bool setLibtelioStopped = false, bool forceStop = false);
    Task<uint> GetDeviceIndex();
    Task<string> GetPrivateKey();

    /// <summary>
    /// Removes the 'URL_SAFE:' prefix from the public key.
    /// The public key must start with 'URL_SAFE:',
    /// because the library can set keys only using this conversion type during initialization.
    /// </summary>
    /// <param name="originalKey">Public key</param>
    /// <returns>Clamped public key</returns>
    string ClampKey(string originalKey);

    /// <summary>
    /// Raised for errors that occur outside a direct call, so they cannot be returned as a Result.
    /// </summary>
    event EventHandler<ResultException>? ErrorOccurred;
}
