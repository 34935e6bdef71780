/*
 * Holds this assembly in a static field, read once when the class is first used.
 */
using System.Reflection;

namespace BrareVan.LorbeRel.Vpn.Contracts;

public static class AssemblyMarker
{
    public static readonly Assembly Value = typeof(AssemblyMarker).Assembly;
}
