/*
 * Lists the items of one zone; defaults to an empty array.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Dashboard.Configuration;

public class ZoneConfiguration
{
    public ZoneItemConfiguration[] Items { get; set; } = Array.Empty<ZoneItemConfiguration>();
}
