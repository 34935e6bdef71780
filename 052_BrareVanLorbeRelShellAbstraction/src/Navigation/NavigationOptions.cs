namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation;

/// <summary>
/// Represents options for a navigation request.
/// </summary>
public class NavigationOptions
{
    /// <summary>
    /// Gets a default value for options.
    /// </summary>
    public static readonly NavigationOptions Default = new();

    /// <summary>
    /// Gets the parent object for object hierarchy resolution by the target object. Could be <see langword="null"/>.
    /// </summary>
    public object? Parent { get; init; }
}
