namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

using System.Threading.Tasks;
using Models.Authentication;

/// <summary>
/// Represents the ability to authenticate a user and retrieve current user information.
/// </summary>
public interface IAuthenticator
{
    /// <summary>
    /// Initiates the login process.
    /// </summary>
    /// <returns>The result of the login initiation.</returns>
    Task<LoginResult> InitiateLogin();

    /// <summary>
    /// Initiates the registration (account creation) process.
    /// </summary>
    /// <returns>The result of the registration initiation.</returns>
    Task<LoginResult> InitiateRegistration();

    /// <summary>
    /// Gets information about the current user.
    /// </summary>
    /// <returns>The current user data or an error result.</returns>
    Task<CurrentUserResult> GetCurrentUser();

    /// <summary>
    /// Logs out / unauthenticates the current user.
    /// </summary>
    Task UnAuthenticate();
}
