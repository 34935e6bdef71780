/*
 * Snapshot of a CalroRio VPN status: its state, a reconnect flag, the connection and the
 * handed-over IP information. Only the four-argument constructor supplies a connection and sets
 * HasConnectionValue. The other two constructors leave it false, so reading Connection on those
 * instances throws.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

public class CalroRioVpnStatus
{
    private readonly WhisperVpnConnection _connection;

    private readonly string _vpnManagerName;

    /// <summary>
    /// State stays null here, and the name appears only in the Connection error message.
    /// </summary>
    public CalroRioVpnStatus(string vpnManagerName)
        => _vpnManagerName = vpnManagerName;

    public CalroRioVpnStatus(CalroRioState state)
    {
        State = state;
        _vpnManagerName = string.Empty;
    }

    public CalroRioVpnStatus(CalroRioState state, bool isReconnecting, WhisperVpnConnection connection, AssignedIpInformation handoverConnection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        State = state;
        IsReconnecting = isReconnecting;
        HasConnectionValue = true;
        _connection = connection;
        HandoverConnection = handoverConnection;
        _vpnManagerName = string.Empty;
    }

    public CalroRioState State { get; }

    public bool HasConnectionValue { get; }

    public WhisperVpnConnection Connection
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
    /// Returns a new status built from the state alone, so this instance's IsReconnecting,
    /// connection and HandoverConnection are not carried over.
    /// </summary>
    public CalroRioVpnStatus Disconnected() => new(CalroRioState.Disconnected);

    public CalroRioVpnStatus Disconnecting() => new(CalroRioState.Disconnecting);

    public bool IsReconnecting { get; }

    public AssignedIpInformation HandoverConnection { get; set; }
}
