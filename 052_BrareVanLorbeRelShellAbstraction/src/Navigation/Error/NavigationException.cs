namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Error;

/// <summary>
/// Navigation failed at <see cref="Segment"/> of <see cref="Uri"/>, during <see cref="Stage"/>.
/// </summary>
public class NavigationException(
    string message,
    string uri,
    string segment,
    NavigationStage stage = NavigationStage.Undefined,
    Exception? exception = null) : Exception(message, exception)
{
    public string Uri { get; } = uri;

    public string Segment { get; } = segment;

    public NavigationStage Stage { get; } = stage;
}
