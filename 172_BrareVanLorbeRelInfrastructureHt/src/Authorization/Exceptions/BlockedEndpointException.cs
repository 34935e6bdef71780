/*
 * Exception carrying ErrorType.BlockedEndpoint; TokenService throws it when a renewal result
 * reports that error type.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization.Exceptions;

internal class BlockedEndpointException : TokenRenewalHttpException
{
    public BlockedEndpointException()
        : base(ErrorType.BlockedEndpoint)
    {
    }
}
