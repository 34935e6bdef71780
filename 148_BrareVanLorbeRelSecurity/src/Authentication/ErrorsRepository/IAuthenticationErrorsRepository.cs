
/*
 * Lists authentication error kinds and a contract for dequeuing the oldest error or clearing all.
 */
namespace BrareVan.LorbeRel.Security.Authentication.ErrorsRepository;

public enum AuthenticationErrorType
{
    DeepLinkLoginError,
    LoginScreenError,
    LoginError,
    RegisterError
}

public interface IAuthenticationErrorsRepository
{
    AuthenticationError? DequeueOldestError();

    void Clear();
}
