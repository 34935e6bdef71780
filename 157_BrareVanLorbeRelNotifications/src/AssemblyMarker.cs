using System.Reflection;

namespace BrareVan.LorbeRel.Notifications;

/// <summary>
/// Used only to get the current assembly. DO NOT USE.
/// </summary>
public static class AssemblyMarker
{
    /// <summary>
    /// Cached once at type initialisation, so reading it never repeats the reflection lookup.
    /// </summary>
    public static readonly Assembly Value = typeof(AssemblyMarker).Assembly;
}
