/*
 * Raised for an invalid VPN configuration. As a VpnException subtype, it is also caught by any
 * handler for VpnException. Every constructor, including the serialization one, forwards unchanged
 * to the base.
 */
using System;
using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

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
