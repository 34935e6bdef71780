/*
 * Event recording whether the sign-up page opened; Success is set only through the public
 * constructor.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public sealed record SignUpPageOpened : TimestampedAuthEvent
{
    public bool Success { get; }

    public SignUpPageOpened(bool success)
    {
        Success = success;
    }

    private SignUpPageOpened(SignUpPageOpened original) : base(original)
    {
        Success = original.Success;
    }
}
