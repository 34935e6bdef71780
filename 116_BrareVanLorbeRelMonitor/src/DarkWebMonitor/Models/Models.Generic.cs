/*
 * Fixed list of three asset types, phone, credit card and national id, exposed as ProOnly.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Models;

internal static class AssetTypeGroups
{
    public static readonly IReadOnlyList<AssetType> ProOnly =
        [AssetType.Phone, AssetType.CreditCard, AssetType.NationalId];
}
