/*
 * Exception for VPN configuration validation failures. It derives from VpnException, so handlers
 * that catch VpnException also catch it. Each constructor only forwards to the matching base
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

/// <summary>
/// Represents an error that occurs while preparing vpn
/// </summary>
public class VpnConfigValidationException : VpnException
{
    public VpnConfigValidationException()
    {
    }

    public VpnConfigValidationException(string message)
        : base(message)
    {
    }

    public VpnConfigValidationException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    protected VpnConfigValidationException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
