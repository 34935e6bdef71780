/*
 * Contract for one retry strategy: it picks the protocol and server for the next attempt and
 * counts how many attempts and server rotations have happened. Callers raise and reset the two
 * counters through the paired Increase and Reset methods, and read them through the count
 * properties.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IConnectionRetryStrategy
{
    int RotatedServerCount { get; }
    int ConnectionCount { get; }
    bool ConnectWithoutProtocolRotation { get; set; }

    Task<VpnProtocol?> GetRetryProtocol(VpnProtocol? previousAttemptProtocol, VpnProtocol[] serverSupportedProtocols, VpnProtocol[] connectionSupportedProtocols);

    Task<ServerDescription?> GetRotatedServer(
        UiConnectParameters uiConnectParameters);

    /// <summary>
    /// Because aliases share values, asking about Default gives the same answer as asking about
    /// ContinuousWithoutProtocolRotation.
    /// </summary>
    bool SupportsStrategy(ConnectionRetryStrategy strategy);

    Task<bool> IsServerRotationAvailable(bool subsequentRetryAttempt);

    void ResetServerRotated();

    void IncreaseServerRotatedCount();

    void ResetConnectionCount();

    void IncreaseConnectionCount();

    /// <summary>
    /// Builds the ordered protocols to try; subsequentAttempt defaults to false, marking a first
    /// attempt.
    /// </summary>
    Task<VpnProtocol[]> GetRetrySequence(
        VpnProtocol? protocol,
        VpnProtocol[] serverSupportedProtocols,
        ServerGroup connectionServerGroup,
        bool subsequentAttempt = false);

    bool IsWithProtocolRotationStrategy();
}
