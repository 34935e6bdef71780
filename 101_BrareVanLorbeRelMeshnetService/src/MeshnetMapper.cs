/*
 * Converts enums between the legacy connection library and the service contracts, with method
 * bodies generated by Mapperly from the attributes. Null mismatches throw instead of passing
 * through.
 */
using Riok.Mapperly.Abstractions;
using MeshnetReturnStatusRiok = BrareVan.LorbeRel.Meshnet.Contracts.Models.MeshnetReturnStatus;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Meshnet.Service;

[Mapper(ThrowOnMappingNullMismatch = true, ThrowOnPropertyMappingNullMismatch = true)]
internal static partial class MeshnetMapper
{
    /// <summary>
    /// Return statuses map by member name, with Failure excluded as a source value.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByName)]
    [MapperIgnoreSourceValue(BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums.MeshnetReturnStatus.Failure)]
    public static partial MeshnetReturnStatusRiok Map(BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums.MeshnetReturnStatus libMeshnetReturnStatus);
    /// <summary>
    /// Other states match by name, and Disabled and Enabled are paired explicitly with Off and On.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByName)]
    [MapEnumValue(BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums.MeshnetState.Disabled, MeshnetState.Off)]
    [MapEnumValue(BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums.MeshnetState.Enabled, MeshnetState.On)]
    public static partial MeshnetState Map(BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums.MeshnetState liberationMeshnetState);
    /// <summary>
    /// With no MapEnum attribute, this mapping uses Mapperly's default strategy, which converts by
    /// numeric value.
    /// </summary>
    public static partial VpnState Map(BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnState liberationVpnState);
}
