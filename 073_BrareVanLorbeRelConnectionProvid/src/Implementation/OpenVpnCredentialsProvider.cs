using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation;

/// <summary>
/// Reads the basic-auth credentials kept for the OpenVPN provider.
/// </summary>
internal class OpenVpnCredentialsProvider(
    [FromKeyedServices(typeof(OpenVpnConnectionProvider))] ICredentialsProvider<BasicAuthCredentials> credentialsProvider)
    : IOpenVpnCredentialsProvider
{
    public Credentials GetCredentials()
    {
        var credentials = credentialsProvider.GetCredentials(CancellationToken.None).GetAwaiter().GetResult()?.Credentials;
        return new Credentials { UserName = credentials?.Username ?? string.Empty, Password = credentials?.Password ?? string.Empty };
    }
}
