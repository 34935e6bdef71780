/*
 * Immutable snapshot of a VPN manager's state, with an optional connection, assigned addresses,
 * reconnect flag and handover connection. The name-only constructor sets no state and no
 * connection, and the state-only one sets no connection. The three connection constructors require
 * a non-null connection and set HasConnectionValue. Disconnected and Disconnecting derive new
 * snapshots that keep the connection.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

public class VpnStatus
{
    private readonly VpnConnection? _connection = null;
    /// <summary>
    /// Set only by the name constructor, and used solely in the error thrown by Connection.
    /// </summary>
    private readonly string _vpnManagerName = string.Empty;

    /// <summary>
    /// State is left at VpnState's default value here.
    /// </summary>
    public VpnStatus(string vpnManagerName)
    {
        _vpnManagerName = vpnManagerName;
    }

    public VpnStatus(VpnState state)
    {
        State = state;
    }

    public VpnStatus(
        VpnState state,
        VpnConnection connection,
        AssignedIpInformation? assignedIpInformation = null)
        : this(state, false, connection, assignedIpInformation)
    {
        
    }
    
    public VpnStatus(VpnState state, bool isReconnecting,
        VpnConnection connection,
        AssignedIpInformation? assignedIpInformation = null)

    {
        ArgumentNullException.ThrowIfNull(connection);

        State = state;
        IsReconnecting = isReconnecting;
        HasConnectionValue = true;
        _connection = connection;
        AssignedIpInformation = assignedIpInformation;
    }
        
    /// <summary>
    /// The handover connection is stored without a null check, unlike the main connection.
    /// </summary>
    public VpnStatus(VpnState state, bool isReconnecting,
        VpnConnection connection,
        VpnConnection handoverConnection,
        AssignedIpInformation? assignedIpInformation = null)
    {
        ArgumentNullException.ThrowIfNull(connection);

        State = state;
        IsReconnecting = isReconnecting;
        HasConnectionValue = true;
        _connection = connection;
        AssignedIpInformation = assignedIpInformation;
        HandoverConnection = handoverConnection;
    }

    public VpnState State { get; }
        
    public AssignedIpInformation? AssignedIpInformation { get; }

    /// <summary>
    /// Attention: <see cref="VpnConnection"/> is not guaranteed to be not null!
    /// Check <see cref="HasConnectionValue"/> before accessing <see cref="Connection"/>
    /// </summary>
    public bool HasConnectionValue { get; }

    /// <summary>
    /// Attention: <see cref="VpnConnection"/> is not guaranteed to be not null!
    /// Check <see cref="HasConnectionValue"/> before accessing <see cref="Connection"/>
    /// </summary>
    public VpnConnection Connection
    {
        // Throws InvalidOperationException for snapshots built without a connection. The message
        // names the manager, or ends blank when no name was given.
        get
        {
            if (!HasConnectionValue)
            {
                throw new InvalidOperationException("Value is not available. VpnManager: " + _vpnManagerName);
            }

            return _connection!;
        }
    }

    public VpnStatus Disconnected()
    {
        // Keeps the connection but drops the assigned addresses, handover and reconnect flag. On a
        // snapshot without a connection it throws via Connection.
        return new VpnStatus(VpnState.Disconnected, Connection, null);
    }

    public VpnStatus Disconnecting()
    {
        return new VpnStatus(VpnState.Disconnecting, Connection, null);
    }
    
    public bool IsReconnecting { get; }

    /// <summary>
    /// Unlike the other properties, this can be replaced after construction.
    /// </summary>
    public VpnConnection? HandoverConnection { get; set; }
}
