/*
 * Snapshot of the VPN state with an optional connection. Only the constructors that take a
 * VpnConnection set HasConnectionValue. With the others it stays false, and the Connection getter
 * then throws InvalidOperationException naming the manager.
 */
using LorbeRel.Shared;
using System;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public class VpnStatus
{
    private readonly VpnConnection _connection = null!;
    private readonly string _vpnManagerName = string.Empty;
    /// <summary>
    /// No state or connection is given, so State keeps VpnState's default value and the name is
    /// kept for the exception text.
    /// </summary>
    public VpnStatus(string vpnManagerName)
    {
        _vpnManagerName = vpnManagerName;
    }

    /// <summary>
    /// The manager name stays empty here, so a failed Connection read names no manager.
    /// </summary>
    public VpnStatus(VpnState state)
    {
        State = state;
    }

    public VpnStatus(VpnState state, VpnConnection connection, AssignedIpInformation? assignedIpInformation = null)
        : this(state, false, connection, assignedIpInformation)
    {
    }

    public VpnStatus(VpnState state, bool isReconnecting, VpnConnection connection, AssignedIpInformation? assignedIpInformation = null)
    {
        Guard.NotNull(connection, nameof(connection));

        State = state;
        IsReconnecting = isReconnecting;
        HasConnectionValue = true;
        _connection = connection;
        AssignedIpInformation = assignedIpInformation;
    }

    /// <summary>
    /// Represents the current state of the VPN.
    /// </summary>
    public VpnState State { get; }

    /// <summary>
    /// Represents the assigned virtual ip addresses provided by VPN Server.
    /// </summary>
    public AssignedIpInformation? AssignedIpInformation { get; }

    public bool HasConnectionValue { get; }

    public VpnConnection Connection
    {
        get
        {
            if (!HasConnectionValue)
            {
                throw new InvalidOperationException("Value is not available. VpnManager: " + _vpnManagerName);
            }

            return _connection;
        }
    }

    /// <summary>
    /// Disconnected and Disconnecting keep the connection but reset IsReconnecting to false and
    /// AssignedIpInformation to null. Without a connection they throw, like the getter.
    /// </summary>
    public VpnStatus Disconnected()
    {
        return new VpnStatus(VpnState.Disconnected, Connection);
    }

    public VpnStatus Disconnecting()
    {
        return new VpnStatus(VpnState.Disconnecting, Connection);
    }

    public bool IsReconnecting { get; }
}
