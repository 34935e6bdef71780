using System.ComponentModel;
using System.Reflection;

namespace FeatureConfig.Core.Helpers;

public static class EnumHelper
{
    /// <summary>
    /// Finds the member whose [Description] (or name) equals the text, ignoring case; default (0) when none does.
    /// </summary>
    public static T GetEnumValueByDescription<T>(this string description)
    {
        foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            var name = field.GetCustomAttribute<DescriptionAttribute>()?.Description ?? field.Name;
            if (string.Equals(name, description, StringComparison.OrdinalIgnoreCase))
            {
                return (T)field.GetValue(null)!;
            }
        }

        return default!;
    }
}

public static class VersionHelper
{
    /// <summary>
    /// "1" is read as "1.0"; other texts as <see cref="Version.Parse(string)"/>.
    /// </summary>
    public static Version ToVersion(string version)
    {
        var text = version.Trim();
        return Version.Parse(text.Contains('.') ? text : text + ".0");
    }
}
