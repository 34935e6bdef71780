/*
 * Asynchronously gets a nullable country code string, taking a timeout and a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface IUserCountryProvider
{
    Task<string?> GetCountryCode(TimeSpan timeout, CancellationToken ct);
}
