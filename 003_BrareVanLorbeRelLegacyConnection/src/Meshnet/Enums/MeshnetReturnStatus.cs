/*
 * Meshnet call outcome where Success is 0, and Error, Failure and Failed all equal 1.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

public enum MeshnetReturnStatus
{
    Success,
    Error,
    Failure = Error,
    Failed = Error,
}
