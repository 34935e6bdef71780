using System.ComponentModel;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;

/// <summary>
/// The segment being navigated to and the arguments passed with the navigation request.
/// </summary>
public sealed record NavigationArgs(NavigationSegment Segment, object? Args)
{
    /// <summary>
    /// Query value of the segment (e.g. "to" in "threatprotection?to=x"); null when absent.
    /// </summary>
    public string? GetValue(string key) => Segment?.Arguments[key];

    /// <summary>
    /// Query value converted to <typeparamref name="T"/>; default when absent.
    /// </summary>
    public T? GetValue<T>(string key)
    {
        var value = GetValue(key);
        return value is null ? default : (T?)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
    }
}
