/*
 * Classifies a deep link as processable, blocked by a logged-in user, or expired.
 */
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;

namespace BrareVan.LorbeRel.Security.Authentication.Deeplink;

internal enum LoginProcessValidationResult
{
    CanProcess,
    UserIsLoggedIn,
    UriExpired
}

internal interface ILoginProcessValidation
{
    LoginProcessValidationResult Validate(DeepLink deepLink);
}
