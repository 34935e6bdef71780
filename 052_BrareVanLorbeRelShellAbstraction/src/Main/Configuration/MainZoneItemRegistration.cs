using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.Main.Configuration;

/// <summary>
/// Represents a registration for a main zone item, including its identifier, associated view type, and other optional configurations.
/// </summary>
/// <param name="Id">Id of main zone item</param>
/// <param name="ViewType">Type of view to display the main zone item</param>
public sealed record MainZoneItemRegistration(string Id, Type ViewType)
{
    /// <summary>Type of view model to display the main zone item</summary>
    internal Type ViewModelType { get; private set; }

    /// <summary> Navigation URI for the main zone item, if applicable </summary>
    internal string NavigationUri { get; private set; } = Id;

    /// <summary> Automation Id for the main zone item, if applicable </summary>
    internal string AutomationId { get; private set; }

    /// <summary> User journey event name for the main zone item if applicable. </summary>
    internal string UserJourneyEvent { get; private set; }

    /// <summary> Predicate to determine if the main zone item should be available for the user. </summary>
    internal Func<bool> IsAvailable { get; private set; } = () => true;

    /// <summary> Temporary predicate for resolving availability with the service provider. </summary>
    private Func<IServiceProvider, bool> _availabilityPredicate;

    /// <summary>Sets the ViewModel type for the main zone item</summary>
    /// <typeparam name="T">ViewModel type</typeparam>
    /// <returns>Main zone item registration</returns>
    public MainZoneItemRegistration WithViewModel<T>()
    {
        // Replaces any earlier type, so the last call wins; until one call sets it, the type stays
        // null.
        ViewModelType = typeof(T);
        return this;
    }

    /// <summary>Sets the navigation URI for the main zone item</summary>
    /// <param name="uri">Navigation URI</param>
    /// <returns>Main zone item registration</returns>
    public MainZoneItemRegistration WithNavigationUri(string uri)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(uri);
        // Stores the string form produced by NavigationUri, so the stored value can differ from
        // the text passed in.
        NavigationUri = (string)new NavigationUri(uri);
        return this;
    }

    /// <summary>Sets the automation Id for the main zone item</summary>
    /// <param name="id">Automation Id</param>
    /// <returns>Main zone item registration</returns>
    public MainZoneItemRegistration WithAutomationId(string id)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(id);
        AutomationId = id;
        return this;
    }

    /// <summary> Sets the user journey event name for the main zone </summary>
    /// <param name="userJourneyEvent"> User journey event name </param>
    /// <returns> Main zone item registration </returns>
    public MainZoneItemRegistration WithUserJourneyEvent(string userJourneyEvent)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(userJourneyEvent);
        UserJourneyEvent = userJourneyEvent;
        return this;
    }

    /// <summary> Configures the availability predicate for the main zone item </summary>
    /// <param name="isAvailable"> Availability predicate </param>
    /// <returns> Main zone item registration </returns>
    public MainZoneItemRegistration WithAvailability(Func<IServiceProvider, bool> isAvailable)
    {
        ArgumentNullException.ThrowIfNull(isAvailable);
        // Stored only; IsAvailable is unaffected until BindAvailability supplies a provider. A
        // later call replaces the earlier predicate.
        _availabilityPredicate = isAvailable;
        return this;
    }

    /// <summary> Binds the availability predicate to the main zone item </summary>
    /// <param name="serviceProvider"> Service provider </param>
    /// <returns> Main zone item registration </returns>
    internal MainZoneItemRegistration BindAvailability(IServiceProvider serviceProvider)
    {
        // Copied into a local so the bound closure keeps this predicate even if WithAvailability
        // is called again later.
        var availablePredicate = _availabilityPredicate;
        // With no predicate configured, IsAvailable keeps its default and always returns true.
        if (availablePredicate is not null)
        {
            // The provider is captured here and used on every later evaluation, so it must outlive
            // this registration's use.
            IsAvailable = () => availablePredicate(serviceProvider);
        }

        // Binding again with another provider replaces the earlier closure.
        return this;
    }
}
