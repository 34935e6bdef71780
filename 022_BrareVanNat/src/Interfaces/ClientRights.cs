/*
 * Per-client permission flags; local network access stays off unless set.
 */
namespace BrareVan.Nat.Interfaces;

public class ClientRights
{
    public bool LocalNetworkAccess { get; set; } = false;
}
