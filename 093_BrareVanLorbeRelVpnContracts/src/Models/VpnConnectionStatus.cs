/*
 * Immutable snapshot of a VPN state, the server it concerns and the IDs of the connection and its
 * flow. Equality ignores both IDs: statuses without a server name match on state alone, and
 * statuses that both have one match on state plus server Id.
 */
using System;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Contracts.Models;

public class VpnConnectionStatus : IEquatable<VpnConnectionStatus>
{
    public readonly Guid ConnectionId;
    public readonly Guid ConnectionFlowId;

    public VpnConnectionStatus(VpnState state, ServerDescription serverDescription, Guid connectionId, Guid connectionFlowId)
    {
        // Only the Error state may pass a null server description; every other state throws here.
        if (state != VpnState.Error)
        {
            ArgumentNullException.ThrowIfNull(serverDescription);
        }

        State = state;
        ConnectionId = connectionId;
        ConnectionFlowId = connectionFlowId;
        // A null description or an empty name yields false, and that result steers both Equals and
        // ToString.
        HasServerValue = !string.IsNullOrEmpty(serverDescription?.ServerConnectRelatedInfo.Name);
        Description = serverDescription;
    }

    public bool HasServerValue { get; }

    public VpnState State { get; }

    public ServerDescription Description { get; }

    public static readonly VpnConnectionStatus Empty = new(VpnState.Disconnected, new ServerDescription(), Guid.Empty, Guid.Empty);

    public override bool Equals(object? obj)
    {
        return Equals(obj as VpnConnectionStatus);
    }

    /// <summary>
    /// Hashes the state alone, which stays consistent because every true result from Equals needs
    /// equal states; different servers in one state share a hash.
    /// </summary>
    public override int GetHashCode()
    {
        return State.GetHashCode();
    }

    public bool Equals(VpnConnectionStatus? other)
    {
        if (other == null)
        {
            return false;
        }

        // Two serverless statuses match by state, while a serverless status never equals one that
        // has a server.
        if (!HasServerValue && !other.HasServerValue)
        {
            return State == other.State;
        }
        else if (HasServerValue && !other.HasServerValue || !HasServerValue && other.HasServerValue)
        {
            return false;
        }

        if (State == other.State)
        {
            // Connection and flow IDs are not compared, so a new connection to the same server in
            // the same state counts as equal.
            return Description.ServerConnectRelatedInfo.Id.Equals(other.Description.ServerConnectRelatedInfo.Id);
        }

        return false;
    }

    public override string ToString()
    {
        return $"State: { State }. Server: { (HasServerValue ? Description.ServerConnectRelatedInfo.Name : "None")}";
    }
}
