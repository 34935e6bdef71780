using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Security.Tokens.Renewal.Exceptions
{
    /// <summary>
    /// Carries ErrorType.BlockedEndpoint, so handlers can branch on Error instead of on the
    /// exception type.
    /// </summary>
    internal class BlockedEndpointException : TokenRenewalHttpException
    {
        public BlockedEndpointException() : base(ErrorType.BlockedEndpoint)
        {
        }
    }
}
