/*
 * Exception that carries a VpnErrorType alongside the message and inner exception. It derives from
 * Win32Exception, and the error type is Unknown unless given.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using System;
using System.ComponentModel;

namespace BrareVan.LorbeRel.Connection.Telio.Management
{
    public class TelioFailedException : Win32Exception
    {
        public VpnErrorType ErrorType { get; set; }

        public TelioFailedException(string message, Exception innerException, VpnErrorType vpnErrorType = VpnErrorType.Unknown)
            : base(message, innerException)
        {
            ErrorType = vpnErrorType;
        }
    }
}
