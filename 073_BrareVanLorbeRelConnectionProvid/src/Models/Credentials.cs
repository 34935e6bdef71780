namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;

/// <summary>
/// Username and password sent to the OpenVPN process.
/// </summary>
public record Credentials
{
    public string UserName { get; init; } = string.Empty;

    public string Password { get; init; } = string.Empty;
}
