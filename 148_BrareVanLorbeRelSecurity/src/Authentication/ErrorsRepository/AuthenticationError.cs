/*
 * Pairs the kind of an authentication failure with the API result that came with it, if any.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Authentication.ErrorsRepository;

public class AuthenticationError
{
    public ApiResultType ApiResult { get; set; }

    public AuthenticationErrorType ErrorType { get; set; }
}
