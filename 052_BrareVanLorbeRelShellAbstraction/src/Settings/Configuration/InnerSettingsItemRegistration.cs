/*
 * Describes one nested settings view and chains at most one child view through Inner; AddInnerView
 * creates and configures that child and returns the parent.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;

public sealed record InnerSettingsItemRegistration(string Id)
{
    internal string Id { get; } = Id;

    public Type? ViewType { get; set; }

    public Type? ViewModelType { get; set; }

    public InnerItemAnalytics Analytics { get; set; } = new();

    public Enum? Title { get; set; }

    public Enum? Subtitle { get; set; }

    internal InnerSettingsItemRegistration? Inner { get; private set; }

    public InnerSettingsItemRegistration AddInnerView<TView, TViewModel>(string id, Action<InnerSettingsItemRegistration>? configure = null)
    {
        var registration = new InnerSettingsItemRegistration(id);
        configure?.Invoke(registration);
        // Assigned after configure, so any types the callback sets are overwritten.
        registration.ViewType = typeof(TView);
        registration.ViewModelType = typeof(TViewModel);
        // A later call replaces the earlier child.
        Inner = registration;
        return this;
    }
}
