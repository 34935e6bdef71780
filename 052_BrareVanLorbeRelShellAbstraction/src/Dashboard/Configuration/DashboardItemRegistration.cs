/*
 * Describes one dashboard item by id and view type, with an optional view-model type set
 * afterwards through a fluent call.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Abstractions.Dashboard.Configuration;

public sealed record DashboardItemRegistration(string Id, Type ViewType)
{
    internal Type? ViewModelType { get; private set; }

    /// <summary>
    /// Sets ViewModelType on this same instance rather than a copy, then returns it so calls can
    /// chain; a second call replaces the first type.
    /// </summary>
    public DashboardItemRegistration WithViewModel<T>()
    {
        ViewModelType = typeof(T);
        return this;
    }
}
