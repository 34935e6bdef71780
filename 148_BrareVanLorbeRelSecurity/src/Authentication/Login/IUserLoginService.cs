/*
 * Defines the possible outcomes of a login attempt, with Success as zero, and a contract to
 * attempt login.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public enum LoginAttemptResult
{
    Success = 0,
    TimedOut,
    PermanentlyLoggedOut,
    TemporaryFailure,
    FailedWithTooManyRequests
}

public interface IUserLoginService
{
    Task<LoginAttemptResult> AttemptUserLogin();
}
