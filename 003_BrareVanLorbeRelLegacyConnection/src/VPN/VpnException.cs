/*
 * Base exception for VPN failures. Its four constructors forward unchanged to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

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
