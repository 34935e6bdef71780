using System.ComponentModel;
using System.Reflection;

namespace LorbeRel.Core.Extensions;

public static class EnumDescriptionExtensions
{
    /// <summary>The member's [Description], or its name when it has none.</summary>
    public static string GetDescription(this Enum value) =>
        value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
}
