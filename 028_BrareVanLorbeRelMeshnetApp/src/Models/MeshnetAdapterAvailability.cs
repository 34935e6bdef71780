/*
 * Grades a network adapter's fitness for meshnet; None is the zero default.
 */
namespace BrareVan.LorbeRel.Meshnet.App.Models;

internal enum MeshnetAdapterAvailability
{
    None,
    NotSuitableForMeshnet,
    SuitableForMeshnet,
    SuitableForMeshnetForceDalroFen
}
