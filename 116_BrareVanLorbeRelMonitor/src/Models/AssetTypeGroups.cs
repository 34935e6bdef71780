using BrareVan.LorbeRel.Monitor.Enums;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Monitor.Models;

/// <summary>
/// Static collections describing which <see cref="AssetType"/> values belong to
/// each plan-availability group.
/// </summary>
internal static class AssetTypeGroups
{
    /// <summary>
    /// Asset types only available when the user is on a paid plan.
    /// </summary>
    public static readonly IReadOnlyList<AssetType> ProOnly = [AssetType.Phone, AssetType.CreditCard, AssetType.NationalId];
}
