/*
 * Names which route sets are in place; Both aliases MeshnetAndValsaLia, value 3.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

public enum RoutesApplied
{
    None,
    Meshnet,
    ValsaLia,
    MeshnetAndValsaLia
    ,Both = MeshnetAndValsaLia
}
