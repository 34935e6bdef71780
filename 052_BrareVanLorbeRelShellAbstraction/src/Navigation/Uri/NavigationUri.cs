using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

public sealed class NavigationUri
{
    private const string Scheme = "lorberel://";
    private const char ArgumentSegment = '?';
    private readonly string _originalUri;

    public NavigationUri(in ReadOnlySpan<char> uriToParse)
    {
        _originalUri = uriToParse.ToString();
        var sliced = uriToParse;
        var segments = new List<NavigationSegment> { NavigationSegment.Root };

        if (sliced.StartsWith(Scheme.AsSpan(), StringComparison.OrdinalIgnoreCase))
        {
            sliced = sliced.Slice(Scheme.Length);
        }

        // Only 16 ranges fit, which bounds how many segments after Root one address produces.
        Span<Range> rangesOfSegments = stackalloc Range[16]; 
        int splits = sliced.Split(rangesOfSegments, '/', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        for(int index = 0; index < splits; index++) {
            var range = rangesOfSegments[index];
            var section = sliced.Slice(range.Start.Value, range.End.Value - range.Start.Value);
            var name = section.SliceUntil(ArgumentSegment);
            // Keeps the '?' itself, which ParseQueryString skips; a piece without '?' yields empty
            // arguments.
            var args = section.Slice(name.Length);
            segments.Add(new NavigationSegment(name, args));
        }
        
        Segments = segments.AsReadOnly();
    }

    public IReadOnlyCollection<NavigationSegment> Segments { get; }

    private bool Equals(NavigationUri other)
    {
        // Exact, case-sensitive text comparison, unlike segments: "Home" and "home" are different
        // addresses.
        return _originalUri == other._originalUri;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(this, obj)) return true;
        return obj is NavigationUri other && Equals(other);
    }

    public override int GetHashCode()
    {
        return _originalUri.GetHashCode();
    }

    public static implicit operator string(NavigationUri uri)
    {
        return uri.ToString();
    }

    public static implicit operator NavigationUri(string value)
    {
        return new NavigationUri(value);
    }

    public override string ToString()
    {
        return _originalUri;
    }
}

internal static class ReadOnlySpanExtensions
{
    public static ReadOnlySpan<char> SliceUntil(this in ReadOnlySpan<char> onlySpan, char val)
    {
        int index = onlySpan.IndexOf(val);
        return (index < 0) ? onlySpan : onlySpan.Slice(0, index);
    }
}
