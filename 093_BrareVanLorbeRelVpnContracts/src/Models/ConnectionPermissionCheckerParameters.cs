/*
 * Groups flags for a connection permission check; all are init-only except
 * TargetDedicatedIpServerId, which stays settable and is null when unset.
 */
namespace BrareVan.LorbeRel.Vpn.Contracts.Models;

public record ConnectionPermissionCheckerParameters
{
    public bool ShouldRaiseApp { get; init; }

    public bool ShouldShowMap { get; init; }

    public bool IsMeshnetConnection { get; init; }

    public bool IsDedicatedIpConnection { get; init; }

    public int? TargetDedicatedIpServerId { get; set; }

    public bool IsDedicatedServerConnection { get; init; }
}
