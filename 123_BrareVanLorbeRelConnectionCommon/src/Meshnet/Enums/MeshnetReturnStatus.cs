/*
 * Result of mesh manager operations: Success, which is zero, or Error.
 */
namespace BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;

public enum MeshnetReturnStatus
{
    Success,
    Error
}
