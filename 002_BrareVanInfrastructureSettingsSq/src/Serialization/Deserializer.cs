/*
 * Converts a stored string to T through the type's TypeDescriptor converter with invariant
 * culture. It reports failure instead of a value when the input is null, when the converter cannot
 * read strings, or when conversion yields null.
 */
using System.ComponentModel;
using System.Globalization;

namespace BrareVan.Infrastructure.Settings.Sqlite.Serialization;

internal class Deserializer
{
    private static readonly Type _stringType = typeof(string);

    public static bool TryParseSimpleType<T>(string? value, out T? parsed)
    {
        parsed = default;
        if (value is null)
        {
            return false;
        }

        var type = typeof(T);
        var converter = TypeDescriptor.GetConverter(type);

        if (!converter.CanConvertFrom(_stringType))
        {
            return false;
        }

        var tRaw = converter.ConvertFromString(null, CultureInfo.InvariantCulture, value);
        if (tRaw is null)
        {
            return false;
        }

        parsed = (T)tRaw;
        return true;
    }
}
