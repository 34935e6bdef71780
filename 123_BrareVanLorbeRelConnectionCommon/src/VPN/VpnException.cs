/*
 * Base exception for VPN operations. Each of its four constructors forwards to the matching
 * Exception constructor, and VpnConfigValidationException derives from it.
 */
using System;
using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

/// <summary>
/// Represents an general errors with vpn operations
/// </summary>
public class VpnException : Exception
{
    public VpnException()
    {
    }

    public VpnException(string message)
        : base(message)
    {
    }

    public VpnException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    protected VpnException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
