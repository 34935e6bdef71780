/*
 * Contract that returns a Credentials value on request.
 */
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;

internal interface IOpenVpnCredentialsProvider
{
    Credentials GetCredentials();
}
