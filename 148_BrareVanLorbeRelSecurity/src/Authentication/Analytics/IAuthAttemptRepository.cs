using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;

namespace BrareVan.LorbeRel.Security.Authentication.Analytics;

/// <summary>
/// Keeps the latest login and sign-up attempts; the Take methods return the attempt and clear it.
/// </summary>
public interface IAuthAttemptRepository
{
    /// <summary>
    /// Take any type of attempt. Whatever was set last.
    /// </summary>
    /// <returns>
    /// Either <see cref="SignUpAttempted"/> or <see cref="LoginAttempted"/>.
    /// </returns>
    object? TakeLastAttempt();

    LoginAttempted? TakeLoginAttempt();

    /// <summary>
    /// Checks without consuming, unlike the Take methods.
    /// </summary>
    bool WasLoginAttempted();

    SignUpAttempted? TakeSignUpAttempt();

    void SetLoginAttempt(LoginAttempted value);

    void SetSignUpAttempt(SignUpAttempted value);
}
