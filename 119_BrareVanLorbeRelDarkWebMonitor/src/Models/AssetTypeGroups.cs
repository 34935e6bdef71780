/*
 * Holds a fixed, read-only list of three asset types (Phone, CreditCard and NationalId) under the
 * name ProOnly.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.DarkWebMonitor.Enums;

namespace BrareVan.LorbeRel.DarkWebMonitor.Models;

internal static class AssetTypeGroups
{
    public static readonly IReadOnlyList<AssetType> ProOnly =
    [
        AssetType.Phone,
        AssetType.CreditCard,
        AssetType.NationalId
    ];
}
