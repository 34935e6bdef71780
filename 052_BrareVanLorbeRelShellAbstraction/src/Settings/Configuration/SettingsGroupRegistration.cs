using System;

namespace BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;

/// <summary>
/// Represents the registration of a settings group.
/// </summary>
/// <param name="Id">The unique identifier for the group.</param>
public sealed record SettingsGroupRegistration(string Id)
{
    /// <summary>
    /// Starts as the group Id, so a group with no WithNavigationUri call still has a non-null
    /// address; the nullable type only matters if the setter is reached some other way.
    /// </summary>
    private string? _navigationUri = Id;
    private string? _automationId;
    private string? _userJourneyEvent;
    /// <summary>
    /// Defaults to an empty analytics object, so readers of Analytics never see null even when
    /// WithAnalytics is never called.
    /// </summary>
    private GroupAnalytics _analytics = new();
    /// <summary>
    /// Titles, subtitle and icon are typed as Enum so any module's own enum can be passed; they
    /// stay null until set and carry no default.
    /// </summary>
    private Enum? _menuTitle;
    private Enum? _extendedTitle;
    private Enum? _subTitle;
    private Enum? _icon;
    private string? _configKey;

    /// <summary>
    /// Setters are private, so the chained With methods are the only way to change these values
    /// after construction, and the getters are visible only inside this assembly.
    /// </summary>
    internal string? NavigationUri
    {
        get => _navigationUri;
        private set => _navigationUri = value;
    }
    internal string? AutomationId
    {
        get => _automationId;
        private set => _automationId = value;
    }
    internal string? UserJourneyEvent
    {
        get => _userJourneyEvent;
        private set => _userJourneyEvent = value;
    }
    internal GroupAnalytics Analytics
    {
        get => _analytics;
        private set => _analytics = value;
    }
    internal Enum? MenuTitle
    {
        get => _menuTitle;
        private set => _menuTitle = value;
    }
    internal Enum? ExtendedTitle
    {
        get => _extendedTitle;
        private set => _extendedTitle = value;
    }
    internal Enum? SubTitle
    {
        get => _subTitle;
        private set => _subTitle = value;
    }
    internal Enum? Icon
    {
        get => _icon;
        private set => _icon = value;
    }
    internal string? ConfigKey
    {
        get => _configKey;
        private set => _configKey = value;
    }

    /// <summary>
    /// Sets the navigation URI for the settings group.
    /// </summary>
    /// <param name="uri">The navigation URI.</param>
    /// <returns>The same serttings group registration instance for fluent chaining.</returns>
    public SettingsGroupRegistration WithNavigationUri(string uri)
    {
        // Null, empty or whitespace-only input throws here, so a later call cannot wipe an address
        // that is already set.
        ArgumentException.ThrowIfNullOrWhiteSpace(uri, nameof(uri));

        NavigationUri = uri;
        return this;
    }

    /// <summary>
    /// Sets the icon for the settings group.
    /// </summary>
    /// <param name="icon">The icon enum value.</param>
    /// <returns>The same serttings group registration instance for fluent chaining.</returns>
    public SettingsGroupRegistration WithIcon(Enum icon)
    {
        // Unlike the string setters, the enum setters do no argument check, so passing null clears
        // a value set earlier in the chain.
        Icon = icon;
        return this;
    }

    /// <summary>
    /// Sets the menu title translation for the group.
    /// </summary>
    /// <param name="translation">The translation enum value.</param>
    /// <returns>The same serttings group registration instance for fluent chaining.</returns>
    public SettingsGroupRegistration WithMenuTitle(Enum translation)
    {
        MenuTitle = translation;
        return this;
    }

    /// <summary>
    /// Sets the extended title translation for the group.
    /// </summary>
    /// <param name="translation">The translation enum value.</param>
    /// <returns>The same serttings group registration instance for fluent chaining.</returns>
    public SettingsGroupRegistration WithExtendedTitle(Enum translation)
    {
        ExtendedTitle = translation;
        return this;
    }

    /// <summary>
    /// Sets the sub title translation for the group.
    /// </summary>
    /// <param name="translation">The translation enum value.</param>
    /// <returns>The same serttings group registration instance for fluent chaining.</returns>
    public SettingsGroupRegistration WithSubTitle(Enum translation)
    {
        SubTitle = translation;
        return this;
    }

    /// <summary>
    /// Sets the automation ID for the group.
    /// </summary>
    /// <param name="automationId">The automation identifier.</param>
    /// <returns>The same serttings group registration instance for fluent chaining.</returns>
    public SettingsGroupRegistration WithAutomationId(string automationId)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(automationId, nameof(automationId));

        AutomationId = automationId;
        return this;
    }

    /// <summary>
    /// Sets the user journey event for the group.
    /// </summary>
    /// <param name="userJourneyEvent">The user journey event name.</param>
    /// <returns>The same serttings group registration instance for fluent chaining.</returns>
    public SettingsGroupRegistration WithUserJourneyEvent(string userJourneyEvent)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(userJourneyEvent, nameof(userJourneyEvent));

        UserJourneyEvent = userJourneyEvent;
        return this;
    }

    /// <summary>
    /// Associates the specified analytics metadata with the settings group registration.
    /// </summary>
    /// <remarks>This method supports a fluent configuration pattern by returning the registration
    /// instance.</remarks>
    /// <param name="analytics">The analytics information to associate with the group. Cannot be <see langword="null"/>.</param>
    /// <returns>The same settings group registration instance with the specified analytics applied, enabling method chaining.</returns>
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="analytics"/> is <see langword="null"/>.</exception>
    public SettingsGroupRegistration WithAnalytics(GroupAnalytics analytics)
    {
        // Rejecting null keeps the invariant that Analytics is never null.
        ArgumentNullException.ThrowIfNull(analytics, nameof(analytics));

        Analytics = analytics;
        return this;
    }

    /// <summary>
    /// Sets the configuration key for the group.
    /// </summary>
    /// <param name="configKey">The configuration key.</param>
    /// <returns>The same settings group registration instance for fluent chaining.</returns>
    public SettingsGroupRegistration WithConfigKey(string configKey)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(configKey, nameof(configKey));

        ConfigKey = configKey;
        return this;
    }
}

/// <summary>
/// Provides extension methods for configuring settings group registrations.
/// </summary>
public static class SettingsGroupRegistrationExtensions
{
    /// <summary>
    /// Sets both the menu and extended title translations for the group.
    /// </summary>
    /// <param name="registration">The settings group registration.</param>
    /// <param name="title">The translation enum value to use for both titles.</param>
    /// <returns>The same serttings group registration instance for fluent chaining.</returns>
    public static SettingsGroupRegistration WithTitle(this SettingsGroupRegistration registration, Enum title)
    {
        // Both titles get the same value; a later WithMenuTitle or WithExtendedTitle call in the
        // chain overrides just that one.
        return registration
            .WithMenuTitle(title)
            .WithExtendedTitle(title);
    }
}
