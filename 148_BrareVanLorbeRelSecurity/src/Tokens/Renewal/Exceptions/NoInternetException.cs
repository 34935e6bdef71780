/*
 * Renewal exception whose Error is always ErrorType.NoInternet; it sets no message of its own.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Security.Tokens.Renewal.Exceptions
{
    internal class NoInternetException : TokenRenewalHttpException
    {
        public NoInternetException() : base(ErrorType.NoInternet)
        {
        }
    }
}
