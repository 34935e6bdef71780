/*
 * Read-only view of two connection flags, IsChanging and WasChanging.
 */
namespace BrareVan.LorbeRel.Security.Connection.Vpn;

public interface IVpnConnectionState
{
    bool IsChanging { get; }

    bool WasChanging { get; }
}
