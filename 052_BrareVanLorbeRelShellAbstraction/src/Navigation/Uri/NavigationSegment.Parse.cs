namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

public sealed partial class NavigationSegment
{
    /// <summary>
    /// Takes one segment text such as "detail?id=5": the name ends at the first '?', the rest are its arguments.
    /// </summary>
    public NavigationSegment(in ReadOnlySpan<char> segment)
        : this(segment.SliceUntil('?'), segment.Slice(segment.SliceUntil('?').Length))
    {
    }
}
