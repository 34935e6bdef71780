/*
 * Flattens any value into SettingsRow key/value rows by recursion. Null becomes a Clear row.
 * Primitives and strings become invariant strings. Dates use the round-trip "O" format, and
 * floating and decimal numbers use invariant text. Collections emit a Clear row for their key and
 * then one child per entry, named by dictionary key or zero-based index. Other objects recurse
 * into each public writable instance property, or use ToString when the type has none.
 */
using BrareVan.Infrastructure.Settings.Sqlite.Models;
using BrareVan.Infrastructure.Settings.Utils;
using System.Collections;
using System.Globalization;

namespace BrareVan.Infrastructure.Settings.Sqlite.Serialization;

internal static class KeyValueSerializer
{
    /// <summary>
    /// The round-trip format keeps full precision and offset or kind information, so stored dates
    /// parse back unchanged.
    /// </summary>
    private const string DateTimeFormat = "O";

    private static readonly Type[] _simpleTypes =
    {
            typeof(bool),
            typeof(byte),
            typeof(sbyte),
            typeof(char),
            typeof(int),
            typeof(uint),
            typeof(nint),
            typeof(nuint),
            typeof(long),
            typeof(ulong),
            typeof(short),
            typeof(ushort),
            typeof(string),
        };

    private static readonly Dictionary<Type, Func<object, string>> _simpleFormattableTypes = new Dictionary<Type, Func<object, string>>()
    {
        { typeof(DateTimeOffset), d => ((DateTimeOffset)d).ToString(DateTimeFormat) },
        { typeof(DateTime), d => ((DateTime)d).ToString(DateTimeFormat) },
        { typeof(decimal), number => ((decimal)number).ToString(CultureInfo.InvariantCulture) },
        { typeof(double), number => ((double)number).ToString(CultureInfo.InvariantCulture) },
        { typeof(float), number => ((float)number).ToString(CultureInfo.InvariantCulture) },
    };

    public static SettingsRow[] GetPairs<T>(string key, T? value)
    {
        var result = new List<SettingsRow>();
        GetPairsInternal(key, value, result);
        return result.ToArray();
    }

    private static void GetPairsInternal<T>(string key, T? value, List<SettingsRow> pairs)
    {
        if (value is null)
        {
            pairs.Add(SettingsRow.Clear(key));
            return;
        }

        var type = value.GetType();
        // Matching is by exact runtime type, so types not listed here fall through to the later
        // branches.
        if (_simpleTypes.Contains(type))
        {
            pairs.Add(new SettingsRow(key, Convert.ToString(value, CultureInfo.InvariantCulture)!));
            return;
        }

        if (_simpleFormattableTypes.TryGetValue(type, out var formater))
        {
            pairs.Add(new SettingsRow(key, formater.Invoke(value)));
            return;
        }

        // String is listed as a simple type, so it never reaches this branch even though it is
        // enumerable.
        if (value is IEnumerable enumerable)
        {
            // The Clear row comes before the children; for example the list ["a","b"] under "K"
            // gives Clear("K"), then "a" under CombineKeys("K","0") and "b" under
            // CombineKeys("K","1").
            pairs.Add(SettingsRow.Clear(key));

            foreach (var (subKey, subValue) in EnumerateKeys(enumerable))
            {
                GetPairsInternal(SettingsKeyBuilder.CombineKeys(key, subKey), subValue, pairs);
            }

            return;
        }

        var properties = PropertyGetter.GetWritable(type);
        // Enums and other types without writable public properties land here and are stored by
        // ToString.
        if (properties.Length == 0)
        {
            pairs.Add(new SettingsRow(key, value.ToString()!));
            return;
        }

        foreach (var property in properties)
        {
            // A null property value becomes a Clear row through the null branch.
            var subValue = property.GetValue(value);
            GetPairsInternal(SettingsKeyBuilder.CombineKeys(key, property.Name), subValue, pairs);
        }
    }

    private static IEnumerable<SettingKey> EnumerateKeys(IEnumerable enumerable)
    {
        if (enumerable is IDictionary dictionary)
        {
            foreach (DictionaryEntry entry in dictionary)
            {
                // Dictionary keys are turned into key segments with ToString.
                yield return new SettingKey(entry.Key.ToString()!, entry.Value!);
            }
            yield break;
        }

        var index = 0;
        foreach (var item in enumerable)
        {
            // Indexes follow the enumeration order of the collection.
            yield return new SettingKey(index++.ToString(CultureInfo.InvariantCulture), item!);
        }
    }

    private readonly record struct SettingKey(string Key, object Value);
}
