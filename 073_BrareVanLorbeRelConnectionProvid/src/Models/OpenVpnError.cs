namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;

/// <summary>
/// An error read from the management interface, with the recent management lines as context.
/// </summary>
public sealed record OpenVpnError(OpenVpnErrorType Type, string Message, string Context)
{
    public override string ToString() => $"OpenVPN error {Type}: {Message}";
}
