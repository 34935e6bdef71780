/*
 * Holds one path segment of a navigation address: its name plus query-string arguments parsed by
 * HttpUtility.ParseQueryString. Equality, hashing and IsMatch compare only the name, ignoring case
 * and arguments, so a segment named Home with x=1 equals one named home with none.
 */
using System;
using System.Collections.Specialized;
using System.Web;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

public sealed partial class NavigationSegment
{
    /// <summary>
    /// Empty name and no arguments; NavigationUri puts it first in every segment list it builds.
    /// </summary>
    public static readonly NavigationSegment Root = new("", "");

    public NavigationSegment(in ReadOnlySpan<char> uri, in ReadOnlySpan<char> args)
    {
        Name = uri.ToString();
        Arguments = HttpUtility.ParseQueryString(args.ToString());
    }

    public string Name { get; }

    public NameValueCollection Arguments { get; }

    public override string ToString()
    {
        return Name;
    }

    public override bool Equals(object? obj)
    {
        return obj is NavigationSegment other &&
               string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
    }

    public bool IsMatch(string uri)
    {
        return string.Equals(Name, uri, StringComparison.OrdinalIgnoreCase);
    }

    public override int GetHashCode()
    {
        return StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
    }

    public static implicit operator string(NavigationSegment segment)
    {
        return segment.Name;
    }

    public static implicit operator NavigationSegment(string value)
    {
        return new NavigationSegment(value.AsSpan());
    }
}
