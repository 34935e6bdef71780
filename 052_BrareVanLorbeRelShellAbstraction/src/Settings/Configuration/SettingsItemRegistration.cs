using System;

namespace BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;

/// <summary>
/// Represents the registration of a settings item.
/// </summary>
/// <param name="Id">The unique identifier for the item.</param>
/// <param name="ViewType">The type of the view associated with the item.</param>
public sealed record SettingsItemRegistration(string Id, Type ViewType)
{
    /// <summary>
    /// Stays null unless WithViewModel is called; ViewType, by contrast, comes from the
    /// constructor.
    /// </summary>
    private Type? _viewModelType;
    private InnerSettingsItemRegistration? _inner;
    /// <summary>
    /// Defaults to an empty analytics object, so Analytics is non-null even without a WithAnalytics
    /// call.
    /// </summary>
    private ItemAnalytics _analytics = new();

    internal Type? ViewModelType
    {
        get => _viewModelType;
        private set => _viewModelType = value;
    }
    internal InnerSettingsItemRegistration? Inner
    {
        get => _inner;
        private set => _inner = value;
    }
    internal ItemAnalytics Analytics
    {
        get => _analytics;
        private set => _analytics = value;
    }

    /// <summary>
    /// Sets the view model type for the item.
    /// </summary>
    /// <typeparam name="T">The view model type.</typeparam>
    /// <returns>The same serttings item registration instance for fluent chaining.</returns>
    public SettingsItemRegistration WithViewModel<T>()
    {
        // Any type is accepted as T, because the method has no generic constraint.
        ViewModelType = typeof(T);
        return this;
    }

    /// <summary>
    /// Associates the specified analytics metadata with the settings item registration.
    /// </summary>
    /// <remarks>Use this method to specify analytics tracking information for the settings item. The
    /// method returns the registration instance, enabling fluent configuration chaining.</remarks>
    /// <param name="analytics">The analytics information to associate with the settings item. This parameter cannot be <see
    /// langword="null"/>.</param>
    /// <returns>The current <see cref="SettingsItemRegistration"/> instance with the specified analytics set, enabling method
    /// chaining.</returns>
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="analytics"/> is <see langword="null"/>.</exception>
    public SettingsItemRegistration WithAnalytics(ItemAnalytics analytics)
    {
        ArgumentNullException.ThrowIfNull(analytics, nameof(analytics));

        Analytics = analytics;
        return this;
    }

    /// <summary>
    /// Adds an inner view to the settings item registration.
    /// </summary>
    /// <typeparam name="TView">The view type for the inner view.</typeparam>
    /// <typeparam name="TViewModel">The view model type for the inner view.</typeparam>
    /// <param name="id">The unique identifier for the inner view.</param>
    /// <param name="configure">An optional action to configure the inner view registration.</param>
    /// <returns>The same serttings item registration instance for fluent chaining.</returns>
    public SettingsItemRegistration AddInnerView<TView, TViewModel>(string id, Action<InnerSettingsItemRegistration>? configure = null)
    {
        // The id is passed through without a check here.
        var innerRegistration = new InnerSettingsItemRegistration(id);
        // The callback runs before the view types are assigned, so any ViewType or ViewModelType
        // it sets is overwritten by TView and TViewModel.
        configure?.Invoke(innerRegistration);

        innerRegistration.ViewType = typeof(TView);
        innerRegistration.ViewModelType = typeof(TViewModel);
        // Only one inner view is kept; calling AddInnerView again replaces the earlier one.
        Inner = innerRegistration;

        return this;
    }
}
