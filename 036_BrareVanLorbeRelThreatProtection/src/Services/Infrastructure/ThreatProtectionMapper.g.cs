using System.Collections.Generic;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BlockableCategory = ThreatProtection.Contracts.BlockableCategory;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

internal static partial class ThreatProtectionMapper
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "3.6.0.0")]
    public static BlockableCategory Map(global::BrareVan.LorbeRel.ThreatProtection.UI.Models.BlockableCategory category)
    {
        return (BlockableCategory)category;
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "3.6.0.0")]
    public static List<DetectedUrl> MapList(List<global::ThreatProtection.Contracts.Ipc.Models.WebMonitor.DetectedUrl> url)
    {
        var list = new List<DetectedUrl>(url.Count);
        foreach (var item in url)
        {
            list.Add(MapToDetectedUrl(item));
        }

        return list;
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "3.6.0.0")]
    private static DetectedUrl MapToDetectedUrl(global::ThreatProtection.Contracts.Ipc.Models.WebMonitor.DetectedUrl source)
    {
        return new DetectedUrl
        {
            Url = source.Url,
            Id = source.Id,
            ThreatCategory = (global::BrareVan.LorbeRel.ThreatProtection.UI.Models.BlockableCategory)source.ThreatCategory,
            IsAllowlisted = source.IsAllowlisted,
            TimeStamp = source.TimeStamp,
            ReferrerId = source.ReferrerId,
        };
    }
}
