/*
 * Base renewal exception exposing an ErrorType: the public constructor uses BadRequest, and
 * subclasses choose theirs through the protected one.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using System;

namespace BrareVan.LorbeRel.Security.Tokens.Renewal.Exceptions
{
    internal class TokenRenewalHttpException : Exception
    {
        public ErrorType Error { get; }

        public TokenRenewalHttpException() : this(ErrorType.BadRequest)
        {
        }

        protected TokenRenewalHttpException(ErrorType error)
        {
            Error = error;
        }
    }
}
