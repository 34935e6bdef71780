/*
 * Record pair of an optional last server id and backup ids; the array compares by reference.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;

public readonly record struct RetryServersIds(
    int? LastPickedServerId,
    int[] BackupServersIds);
