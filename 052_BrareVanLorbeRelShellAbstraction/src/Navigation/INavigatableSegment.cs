/*
 * Exposes one Navigation.Uri.NavigationSegment value for the implementing object.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation;

public interface INavigatableSegment
{
    Navigation.Uri.NavigationSegment Segment { get; }
}
