/*
 * Picks between a light resource and a dark resource that follow the current theme. Both resources
 * are resolved once as static resources and wrapped in a ThemedResourceData, and a binding to its
 * Value is returned. When the XAML root object is a FrameworkElement, each Loaded registers the
 * data's theme handler and refreshes the value, and each Unloaded removes the view's handlers.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xaml;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.MarkupExtensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;

namespace LorbeRel.MarkupExtensions;

public class StaticThemedResourceExtension(object lightResource, object darkResource) : MarkupExtension
{
    /// <summary>
    /// The parameterless constructor supports XAML attribute syntax, where both properties are set
    /// after construction.
    /// </summary>
    public StaticThemedResourceExtension()
        : this(null, null)
    {
    }

    /// <summary>
    /// ConstructorArgument links this property to the constructor parameter with the same name,
    /// which XAML serialization uses.
    /// </summary>
    [ConstructorArgument("lightResource")]
    public object LightResource { get; set; } = lightResource;

    [ConstructorArgument("darkResource")]
    public object DarkResource { get; set; } = darkResource;

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        var rootObjectProvider = serviceProvider.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider;
        var rootObject = rootObjectProvider?.RootObject;

        // Both resources are required, and either one missing fails with ArgumentNullException.
        if (LightResource is null)
        {
            throw new ArgumentNullException(nameof(LightResource));
        }

        if (DarkResource is null)
        {
            throw new ArgumentNullException(nameof(DarkResource));
        }

        // Each key is looked up through StaticResourceExtension during ProvideValue, so a later
        // change to the resource dictionary does not reach these values.
        var lightResourceValue = ResolveResource(serviceProvider, LightResource);
        var darkResourceValue = ResolveResource(serviceProvider, DarkResource);

        var resourceData = new ThemedResourceData(lightResourceValue, darkResourceValue);
        var binding = new Binding(nameof(ThemedResourceData.Value)) { Source = resourceData };

        // For any other root object no handler is registered, so the value stays as it was at
        // creation.
        if (rootObject is FrameworkElement view)
        {
            view.Unloaded += (_, _) =>
            {
                // Removes every handler this view registered, not just this extension's.
                ThemeChangedHandlerManager.RemoveViewHandlers(view);
            };

            view.Loaded += (_, _) =>
            {
                ThemeChangedHandlerManager.AddHandlerTyped(view, resourceData.OnThemeChanged);

                // Unloading removed the handler, so theme changes made while the view was unloaded
                // are caught up here on every load.
                resourceData.RefreshValue();
            };
        }

        return binding.ProvideValue(serviceProvider);
    }

    private static object ResolveResource(IServiceProvider serviceProvider, object resourceKey)
    {
        return new StaticResourceExtension(resourceKey).ProvideValue(serviceProvider);
    }
}
