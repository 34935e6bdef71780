/*
 * Fetches CalroRio user credentials on demand by sending a GetVpnServiceCredentials query through
 * the injected IQuery. It then copies the returned username and password into a
 * CalroRioCredentials record.
 */
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;
using BrareVan.LorbeRel.Security.Contracts.Connection;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Implementation;

internal sealed class CalroRioCredentialsProvider(IQuery query) : ICalroRioCredentialsProvider
{
    private readonly IQuery _query = query;

    /// <summary>
    /// Each call asks the background service over a pipe; pipe failures come back as
    /// CalroRioCredentialsQueryException through FromPipeError.
    /// </summary>
    public async Task<CalroRioCredentials> GetCredentials(CancellationToken ct = default)
    {
        // The request object carries no data, and ConfigureAwait(false) lets the continuation run
        // without the caller's synchronization context.
        var serviceCredentials = await _query
            .Query<GetVpnServiceCredentials, VpnServiceCredentials>(new(), CalroRioCredentialsQueryException.FromPipeError, ct: ct)
            .ConfigureAwait(false);

        // Username maps to UserName, and the record's ToString masks both values.
        return new CalroRioCredentials(serviceCredentials.Username, serviceCredentials.Password);
    }
}
