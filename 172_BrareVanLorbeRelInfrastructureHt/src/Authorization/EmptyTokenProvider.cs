/*
 * Token provider whose Get and TryRenew both throw InvalidOperationException with one shared
 * message. An authorized request made while this provider is in place therefore fails immediately,
 * instead of running without a token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization;

internal class EmptyTokenProvider : ITokenProvider
{
    private const string ErrorMessage =
        "Attempted to execute an authorized HTTP request without a token provider. Did you forget to call IServiceCollection.AddTokenProvider<T>()?";
    public Task<AuthorizationToken> Get(CancellationToken ct)
    {
        throw new InvalidOperationException(ErrorMessage);
    }

    public Task<ErrorType> TryRenew(AuthorizationToken current, CancellationToken ct)
    {
        throw new InvalidOperationException(ErrorMessage);
    }
}
