/*
 * Base exception for failed token renewals that exposes an ErrorType; the public constructor uses
 * TokenRenewalAttemptFailed, and subclasses pass their own type through the protected one.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using System;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization.Exceptions;

internal class TokenRenewalHttpException : Exception
{
    public ErrorType Error { get; }

    public TokenRenewalHttpException()
        : this(ErrorType.TokenRenewalAttemptFailed)
    {
    }

    protected TokenRenewalHttpException(ErrorType error)
    {
        Error = error;
    }
}
