/*
 * Adds title bar items to the container as singleton registrations. The three typed helpers each
 * fix a content type and record the generic data context type. They then defer to AddTitleBarItem,
 * which builds a fresh registration, runs the callback on it and adds it.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar.Configuration;

namespace BrareVan.LorbeRel.Shell.Abstractions.TitleBar.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddTitleBarButtonLeft<T>(this IServiceCollection services)
        where T : IIconButtonDataContext
        => services.AddTitleBarItem(registration =>
        {
            registration.ContentType = TitleBarContentType.LeftButton;
            registration.DataContextType = typeof(T);
        });

    public static IServiceCollection AddTitleBarButtonRight<T>(this IServiceCollection services)
        where T : IIconButtonDataContext
        => services.AddTitleBarItem(registration =>
        {
            registration.ContentType = TitleBarContentType.RightButton;
            registration.DataContextType = typeof(T);
        });

    public static IServiceCollection AddTitleBarSearch<T>(this IServiceCollection services)
        where T : ITextInputDataContext
        => services.AddTitleBarItem(registration =>
        {
            registration.ContentType = TitleBarContentType.TextInput;
            registration.DataContextType = typeof(T);
        });

    /// <summary>
    /// Each call adds another singleton of the same type, so repeated calls keep every registration
    /// rather than replacing one. ContentType stays at its default if the callback leaves it unset.
    /// </summary>
    public static IServiceCollection AddTitleBarItem(
        this IServiceCollection services,
        Action<TitleBarItemRegistration> configure)
    {
        var registration = new TitleBarItemRegistration();
        configure(registration);
        return services.AddSingleton(registration);
    }
}
