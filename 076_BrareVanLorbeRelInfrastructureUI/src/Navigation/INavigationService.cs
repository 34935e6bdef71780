/*
 * Navigation contract: go to a URI, register a URI for a zone, and ask whether a URI has a
 * registration.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public interface INavigationService
{
    Task NavigateTo(NavigationUri uri);
    Task NavigateTo(NavigationUri uri, NavigationSource source);

    void RegisterForNavigation(IZone zone, NavigationOptions options);
    void RegisterForNavigation(string zoneId, NavigationOptions options);

    bool CanNavigate(NavigationUri uri);
}
