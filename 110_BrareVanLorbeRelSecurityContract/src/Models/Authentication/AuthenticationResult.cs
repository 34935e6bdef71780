/*
 * Outcome of an authentication call: a success flag and an ApiResultType, each set separately.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public class AuthenticationResult
{
    public bool Success { get; set; }
    public ApiResultType ResultType { get; set; }

    public AuthenticationResult()
    {
    }
}
