/*
 * Login outcome carrying a URL, a logged-in flag and raw API text; Success comes from ResultType,
 * Url defaults to empty, and ApiResult may stay null.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public class LoginResult
{
    public string Url { get; set; } = string.Empty;
    public bool UserWasLoggedIn { get; set; }
    public bool Success => ResultType == ApiResultType.Success;
    public ApiResultType ResultType { get; set; }
    public string? ApiResult { get; set; }

    public LoginResult()
    {
    }
}
