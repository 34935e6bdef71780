/*
 * Wraps backup server ids; equality compares the array reference, not its elements.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

#region

#endregion

public readonly record struct SetBackupServersIds(int[] BackupServerIds);
