/*
 * Builds ViewDecorator instances for the security suite zone, pairing the given properties with
 * locators that find the view and its data context in the service provider by type.
 */
using System;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;

/// <summary>
/// Factory for creating <see cref="ISecuritySuiteZone"/> view content.
/// </summary>
public static class SecuritySuiteZoneContentViewFactory
{
    /// <summary>
    /// TView is located as a FrameworkElement and TDataContext as a plain object; the decorator
    /// asks the locators for instances only when its content is first read.
    /// </summary>
    public static ViewDecorator<SecuritySuiteZoneProperties> Create<TView, TDataContext>(
        SecuritySuiteZoneProperties viewProperties,
        IServiceProvider serviceProvider) =>
        new (
            viewProperties,
            new ServiceProviderInstanceLocator<FrameworkElement>(typeof(TView), serviceProvider),
            new ServiceProviderInstanceLocator<object>(typeof(TDataContext), serviceProvider));
}
