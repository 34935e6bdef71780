using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;

internal interface IManagementStreamErrorsParser
{
    /// <summary>
    /// Parses provided message and returns the error that it may contain.
    /// </summary>
    /// <param name="message">Message to parse.</param>
    /// <returns><see cref="OpenVpnErrorType"/>.</returns>
    OpenVpnErrorType Parse(string message);
}
