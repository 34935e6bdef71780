/*
 * Thrown for invalid OpenVPN provider settings, such as a custom config file that does not exist.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Exceptions;

internal class OpenVpnConfigurationException : OpenVpnException
{
    internal OpenVpnConfigurationException(string message)
        : base(message)
    {
    }

    internal OpenVpnConfigurationException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
