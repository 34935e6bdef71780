/*
 * Carries the attempt number and the remaining default-bucket tokens, which HttpRequestExecutor
 * writes into request headers.
 */
namespace BrareVan.BrazeWrapper.Http.Models;

internal record RequestLifetimeInformation
{
    public required int RequestAttempt { get; init; }

    public required int RequestTokensRemaining { get; set; }
}
