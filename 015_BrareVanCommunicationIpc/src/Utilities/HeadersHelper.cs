/*
 * Builds and parses header strings of the form key=value. Splitting cuts only at the first '=', so
 * a value may itself contain '='.
 */
using System.Collections.Generic;

namespace BrareVan.Communication.Ipc.Utilities;

internal static class HeadersHelper
{
    private const char HEADER_FIELD_SEPARATOR_CHAR = '=';
    private const int HEADER_FIELD_PART_COUNT = 2;

    #region Methods

    public static string AssembleHeader(KeyValuePair<string, string> header)
    {
        return $"{header.Key}{HEADER_FIELD_SEPARATOR_CHAR}{header.Value}";
    }

    public static string AssembleHeader(string key, string value)
    {
        return $"{key}{HEADER_FIELD_SEPARATOR_CHAR}{value}";
    }

    public static bool TrySplitHeader(string header, out string key, out string value)
    {
        key = null;
        value = null;

        // For null or empty input both out values stay null.
        if (string.IsNullOrEmpty(header))
        {
            return false;
        }

        // The limit of two parts turns "a=b=c" into the key "a" and the value "b=c".
        var parts = header.Split(HEADER_FIELD_SEPARATOR_CHAR, HEADER_FIELD_PART_COUNT);

        if (parts.Length >= 1)
        {
            key = parts[0];
        }

        // Input without '=', such as "abc", still sets the key to "abc" but returns false with a
        // null value.
        if (parts.Length < HEADER_FIELD_PART_COUNT)
        {
            return false;
        }

        value = parts[1];

        return true;
    }


    #endregion Methods
}
