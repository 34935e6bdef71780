/*
 * Pairs a fetched User with an ApiResultType; Success is true only for ApiResultType.Success, and
 * User starts null.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public class CurrentUserResult
{
    public User User { get; set; } = null!;
    public bool Success => ResultType == ApiResultType.Success;
    public ApiResultType ResultType { get; set; }

    public CurrentUserResult()
    {
    }
}
