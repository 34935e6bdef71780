/*
 * Lists what happened to a file. Values run from 0 in declaration order, so reordering them
 * changes the integers.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public enum FileActionDto
{
    Kept,
    Deleted,
    FailedToDelete,
    RequestedToDelete,
    ThreatAllowed,
    Quarantined
}
