/*
 * Declares an internal interface whose implementers expose read-only NavigationOptions.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

namespace BrareVan.LorbeRel.Shell.Main;

internal interface INavigateableByUri
{
    NavigationOptions NavigationOptions { get; }
}
