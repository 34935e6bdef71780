/*
 * Username and password pair, settable only during initialization.
 */
namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

public record Credentials
{
    public string UserName { get; init; }

    public string Password { get; init; }
}
