/*
 * Base exception for OpenVPN provider failures; deriving from ConnectionException lets handlers of
 * the general connection exception catch it too.
 */
using BrareVan.LorbeRel.Connection.Contracts.Exceptions;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Exceptions;

internal class OpenVpnException : ConnectionException
{
    internal OpenVpnException(string message)
        : base(message)
    {
    }

    internal OpenVpnException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
