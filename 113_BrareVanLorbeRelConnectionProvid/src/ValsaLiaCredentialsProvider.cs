/*
 * Adapts the keyed basic-auth credentials provider to a synchronous call by blocking on its
 * asynchronous GetCredentials, with no cancellation.
 */
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia;

internal class ValsaLiaCredentialsProvider(
    [FromKeyedServices(typeof(ValsaLiaConnectionProvider))] ICredentialsProvider<BasicAuthCredentials> credentialsProvider)
    : IValsaLiaCredentialsProvider
{
    public Credentials GetCredentials()
    {
        // A null result or null credentials become empty user name and password strings rather
        // than null.
        var credentials = credentialsProvider.GetCredentials(CancellationToken.None).GetAwaiter().GetResult()?.Credentials;
        return new Credentials { UserName = credentials?.Username ?? string.Empty, Password = credentials?.Password ?? string.Empty };
    }
}
