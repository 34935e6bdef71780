/*
 * Payload-free event whose copy constructor only forwards to the base, copying inherited state.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public record SignUpBrowserError : TimestampedAuthEvent
{
    public SignUpBrowserError()
    {
    }

    protected SignUpBrowserError(SignUpBrowserError original) : base(original)
    {
    }
}
