/*
 * Declares an asynchronous, cancellable source of CalroRio credentials; callers may leave out the
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Interfaces;

internal interface ICalroRioCredentialsProvider
{
    Task<CalroRioCredentials> GetCredentials(CancellationToken ct = default);
}
