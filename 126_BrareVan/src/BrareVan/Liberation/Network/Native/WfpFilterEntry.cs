using System;

namespace BrareVan.Liberation.Network.Native;

/// <summary>
/// Key of a WFP filter owned by this provider, with its boot-time and persistent flags as booleans.
/// </summary>
internal readonly record struct WfpFilterEntry(Guid FilterKey, bool IsBootTime, bool IsPersistent);
