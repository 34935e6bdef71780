/*
 * Registers settings items and groups with the dependency injection container. An item's
 * registration is built and filled by the caller's callback. Its chain of inner views is then
 * walked so each view type becomes transient, before the item view and the registration are added.
 * Groups are built the same way but must end up with a menu title and icon.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;

namespace BrareVan.LorbeRel.Shell.Abstractions.Settings.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddSettingsItem<TView>(
        this IServiceCollection services,
        string id,
        Action<SettingsItemRegistration> configure)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(id);
        ArgumentNullException.ThrowIfNull(configure);

        var registration = new SettingsItemRegistration(id, typeof(TView))
        {
            ViewType = typeof(TView),
        };
        configure(registration);

        var innerItem = registration.Inner;
        // Follows Inner links until null. Only view types are registered, and links without a
        // ViewType are skipped.
        while (innerItem is not null)
        {
            if (innerItem.ViewType is not null)
            {
                services.AddTransient(innerItem.ViewType);
            }

            innerItem = innerItem.Inner;
        }

        return services.AddTransient(typeof(TView)).AddSingleton(registration);
    }

    public static IServiceCollection AddSettingsItem<TView, TViewModel>(
        this IServiceCollection services,
        string id)
    {
        return services.AddSettingsItem<TView>(id, registration => registration.WithViewModel<TViewModel>());
    }

    public static IServiceCollection AddSettingsGroup(
        this IServiceCollection services,
        string id,
        Action<SettingsGroupRegistration> configure)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(id);
        ArgumentNullException.ThrowIfNull(configure);

        var registration = new SettingsGroupRegistration(id);
        configure(registration);

        // Checked after configure, so the callback must set MenuTitle and Icon or an
        // ArgumentNullException is thrown.
        ArgumentNullException.ThrowIfNull(registration.MenuTitle, "registration.MenuTitle");
        ArgumentNullException.ThrowIfNull(registration.Icon, "registration.Icon");

        return services.AddSingleton(registration);
    }
}
