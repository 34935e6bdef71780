/*
 * Names what an audit covers: the OS, the VPN or Meshnet.
 */
namespace BrareVan.LorbeRel.Audit.Models;

public enum AuditTarget
{
    Os,
    Vpn,
    Meshnet
}
