/*
 * A Win32Exception that also records a VpnErrorType, which is TelioConnectionFailure unless the
 * caller passes another, alongside the message and inner exception.
 */
using System;
using System.ComponentModel;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management;

public class TelioFailedException : Win32Exception
{
    public TelioFailedException(string message, Exception innerException, VpnErrorType vpnErrorType = VpnErrorType.TelioConnectionFailure)
        : base(message, innerException)
    {
        ErrorType = vpnErrorType;
    }

    public VpnErrorType ErrorType { get; set; }
}
