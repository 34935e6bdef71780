/*
 * Contract for the split-tunneling lifecycle: storing settings, reporting status, applying them
 * with assigned IP and adapter information, disabling when disconnected, and reapplying after
 * network or address changes.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.Service.SplitTunneling;

public interface ISplitTunnelingService
{
    bool IsActive { get; }
    /// <summary>
    /// currentRunningClientApp defaults to null when callers omit it.
    /// </summary>
    void SetSplitTunnelingSettings(SplitTunnelingSettings settings, string? currentRunningClientApp = null);
    SplitTunnelingStatus GetSplitTunnelingStatus();
    void ApplySplitTunneling(AssignedIpInformation assignedIpInformation, NetworkAdapterInformation lastMainAdapterInfo);
    void DisableDisconnectedSplitTunneling();
    /// <summary>
    /// Takes an async delegate, so the reapply can be wrapped around work the caller supplies.
    /// </summary>
    Task ReapplySplitTunnelingWithAction(Func<Task> action);
    void ReapplySplitTunnelingOnNetworkChange(NetworkAdapterInformation mainNetworkAdapterInformation);
    void ReapplySplitTunnelingIfInterfaceAddressChanged(AssignedIpInformation assignedIpInformation, NetworkAdapterInformation mainNetworkInterface);
}
