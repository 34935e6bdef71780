/*
 * Returns a type's public instance properties that have a setter, caching the array per type in a
 * thread-safe dictionary.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace BrareVan.Infrastructure.Settings.Sqlite.Serialization;

public static class PropertyGetter
{
    private static readonly ConcurrentDictionary<Type, PropertyInfo[]> _cache = new ConcurrentDictionary<Type, PropertyInfo[]>();

    public static PropertyInfo[] GetWritable(Type type)
    {
        if (_cache.TryGetValue(type, out var properties))
        {
            return properties;
        }

        properties = type
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite)
                .ToArray();

        // Concurrent first calls may both compute the array; TryAdd keeps the first, and each
        // caller returns its own equal array.
        _cache.TryAdd(type, properties);
        return properties;
    }
}
