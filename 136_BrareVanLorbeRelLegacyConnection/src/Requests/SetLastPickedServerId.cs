/*
 * Wraps the last picked server id, which may be null.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

#region

#endregion

public readonly record struct SetLastPickedServerId(int? LastPickedServerId);
