/*
 * Event recording whether the login page opened; the record is sealed, so its copy constructor is
 * private.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public sealed record LoginPageOpened : TimestampedAuthEvent
{
    public bool Success { get; }

    public LoginPageOpened(bool success)
    {
        Success = success;
    }

    private LoginPageOpened(LoginPageOpened original) : base(original)
    {
        Success = original.Success;
    }
}
