/*
 * Distinguishes login errors raised at startup from those raised by the user.
 */
namespace BrareVan.LorbeRel.Security.Messages.Login;

public enum LoginErrorOrigin
{
    Startup,
    User
}
