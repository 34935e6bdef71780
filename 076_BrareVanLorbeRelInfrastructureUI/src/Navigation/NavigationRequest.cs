/*
 * Navigation URI paired with the source that triggered it.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public readonly struct NavigationRequest
{
    public required NavigationUri Uri { get; init; }
    public required NavigationSource Source { get; init; }
}
