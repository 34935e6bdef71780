/*
 * ShouldMeshnetBeShownChanged is an empty sealed class that signals a change through its type
 * alone.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Messages;

public sealed class ShouldMeshnetBeShownChanged
{
}
