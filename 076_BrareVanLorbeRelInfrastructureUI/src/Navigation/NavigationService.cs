/*
 * Routes navigation requests to registered zones through in-process events. Registrations are
 * added to a concurrent bag and scanned on every lookup. For the first matching registration,
 * NavigateTo publishes a zone-activation event and then a NavigationRequested event, awaiting each
 * in turn. When no registration matches, nothing is published and the call completes silently.
 * CanNavigate runs the same lookup, so it returns true exactly when NavigateTo would publish.
 */
using BrareVan.Communication.InProcess;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public partial class NavigationService(IEventFacade eventFacade) : INavigationService
{
    private readonly IEventFacade _eventFacade = eventFacade;
    /// <summary>
    /// A ConcurrentBag does not enumerate in insertion order, so when several registrations match
    /// the same host, which one wins is not fixed.
    /// </summary>
    private readonly ConcurrentBag<NavigationRegistration> _navigationRegistrations = [];

    public Task NavigateTo(NavigationUri uri)
    {
        return NavigateTo(uri, NavigationSource.Navigation);
    }

    public async Task NavigateTo(NavigationUri uri, NavigationSource source)
    {
        var navigationRegistration = GetNavigationRegistration(uri);
        if (navigationRegistration.HasValue)
        {
            // The zone is asked to activate before the request event is sent, so the zone is
            // activated first.
            await _eventFacade.PublishAsync(new ShellZoneActivationRequested(navigationRegistration.Value.ZoneId));
            await _eventFacade.PublishAsync(new NavigationRequested(in uri, in source));
        }
    }

    public void RegisterForNavigation(IZone zone, NavigationOptions options)
    {
        _navigationRegistrations.Add(new NavigationRegistration(zone.Key, options));
    }

    public void RegisterForNavigation(string zoneId, NavigationOptions options)
    {
        _navigationRegistrations.Add(new NavigationRegistration(zoneId, options));
    }

    public bool CanNavigate(NavigationUri uri) => GetNavigationRegistration(uri).HasValue;

    /// <summary>
    /// Each match is cast to a nullable value. This makes FirstOrDefault return null on no match
    /// instead of a default struct with a null ZoneId.
    /// </summary>
    private NavigationRegistration? GetNavigationRegistration(NavigationUri uri)
    {
        return _navigationRegistrations
            .Where(registration => registration.IsMatch(uri))
            .Select(registration => (NavigationRegistration?)registration)
            .FirstOrDefault();
    }
}
