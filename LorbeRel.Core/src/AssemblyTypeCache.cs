using System.Collections.Concurrent;
using System.Reflection;

namespace LorbeRel.Core;

/// <summary>
/// Types of the loaded assemblies, read once per assembly, for lookups by convention (e.g. view models by name).
/// </summary>
public static class AssemblyTypeCache
{
    private static readonly ConcurrentDictionary<Assembly, Type[]> TypesByAssembly = new();

    public static IEnumerable<Type> GetFilteredTypes(Func<Type, bool> filter) =>
        AppDomain.CurrentDomain.GetAssemblies()
            .Where(assembly => !assembly.IsDynamic)
            .SelectMany(assembly => TypesByAssembly.GetOrAdd(assembly, GetLoadableTypes))
            .Where(filter)
            .ToList();

    /// <summary>An assembly whose dependencies are missing still gives the types that did load.</summary>
    private static Type[] GetLoadableTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            return ex.Types.Where(type => type != null).ToArray()!;
        }
    }
}
