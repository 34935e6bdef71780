/*
 * Mapperly generates MapTo, turning a MeshnetMap into its MeshnetMapLog form; any unmapped target
 * member is reported as a diagnostic.
 */
using Riok.Mapperly.Abstractions;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.App.Models.Contracts.Logged;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

[Mapper(RequiredMappingStrategy = RequiredMappingStrategy.Target)]
internal static partial class MeshnetMapLogMapper
{
    public static partial MeshnetMapLog MapTo(MeshnetMap meshnetMap);
}
