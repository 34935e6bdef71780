/*
 * A markup extension that yields a binding whose value switches between a light and a dark
 * resource with the current theme. ProvideValue resolves both keys and wraps them in
 * ThemedResourceData. It returns a binding to that object's Value. It also hooks the element's
 * Loaded and Unloaded events, so the data listens to ThemeProvider.ThemeChanged only while the
 * element is loaded.
 */
using BrareVan.UI.Aurora.Controls.Theming;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xaml;

namespace BrareVan.UI.Aurora.Controls;

/// <summary>
/// Provides theme-dependent resources in XAML.
/// Example usage: {toolkit:StaticThemedResource LightResource={StaticResource LightResource}, DarkResource={StaticResource DarkResource}}
/// </summary>
public class StaticThemedResourceExtension : MarkupExtension
{
    /// <summary>
    /// The root object of the XAML being loaded. It is captured on the first ProvideValue and
    /// reused for resource lookups and subscription on later calls.
    /// </summary>
    private object? _root;

    public StaticThemedResourceExtension(object lightResource, object darkResource)
    {
        LightResource = lightResource;
        DarkResource = darkResource;
    }

    public StaticThemedResourceExtension()
    {
    }

    [ConstructorArgument("lightResource")]
    public object? LightResource { get; set; }

    [ConstructorArgument("darkResource")]
    public object? DarkResource { get; set; }

    public override object? ProvideValue(IServiceProvider serviceProvider)
    {
        var rootObjectProvider = serviceProvider.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider;
        var provideValueTarget = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
        if (_root == null)
        {
            _root = rootObjectProvider?.RootObject;
        }

        object? targetObject = provideValueTarget?.TargetObject;

        // Both resources are required, and each null one throws.
        if (LightResource == null)
        {
            throw new ArgumentNullException(nameof(LightResource));
        }

        if (DarkResource == null)
        {
            throw new ArgumentNullException(nameof(DarkResource));
        }

        // in WPF it can be a SharedDp in which case we return back `this` form this method
        // and let XAML handle the value assignment in next passthrough
        if (targetObject?.GetType().FullName == "System.Windows.SharedDp")
        {
            return this;
        }

        // Keys are resolved to actual values once, here. A theme change only swaps between these
        // two stored values.
        var lightResourceValue = ResolveResource(serviceProvider, LightResource);
        var darkResourceValue = ResolveResource(serviceProvider, DarkResource);
        var resourceData = new ThemedResourceData(lightResourceValue, darkResourceValue);
        var binding = new Binding(nameof(ThemedResourceData.Value)) { Source = resourceData };

        // While XamlReader.Load creates objects for us, it's too late to do the subscription
        // to the theme change event in constructor,
        // because the SharedDp will be resolved by then and bindings won't be updated
        if (_root is FrameworkElement root)
        {
            // When a root element is known, the subscription follows the root's Loaded and
            // Unloaded events; otherwise the target element is used.
            SubscribeToThemeChanges(root, resourceData);
        }
        else if (targetObject is FrameworkElement targetElement)
        {
            // UIElements created in code don't have root registered
            SubscribeToThemeChanges(targetElement, resourceData);
        }

        // The result is what the binding provides for this target, not the Binding object itself.
        return binding.ProvideValue(serviceProvider);
    }

    // This subscribes FrameworkElement's Loaded event, so that UnSubscriptions and Theme updates
    // happen when FrameworkElement is loaded after being unloaded.
    private void SubscribeToThemeChanges(FrameworkElement target, ThemedResourceData resourceData)
    {
        // A local function gives one delegate instance, so the -= calls below remove exactly the
        // handler that += added.
        void OnThemeChanged(object? sender, EventArgs e) => resourceData.OnThemeChanged();

        // Unloading drops the static event subscription, which would otherwise keep resourceData
        // reachable.
        target.Unloaded += (_, _) => ThemeProvider.ThemeChanged -= OnThemeChanged;
        if (target.IsLoaded)
        {
            ThemeProvider.ThemeChanged += OnThemeChanged;
        }

        target.Loaded += (_, _) =>
        {
            ThemeProvider.ThemeChanged -= OnThemeChanged;
            // Removing before adding keeps a repeated Loaded from subscribing twice. RefreshValue
            // then catches up on any theme change missed while unloaded.
            ThemeProvider.ThemeChanged += OnThemeChanged;
            resourceData.RefreshValue();
        };
    }

    private object ResolveResource(IServiceProvider serviceProvider, object resourceKey)
    {
        if (_root is ResourceDictionary resourceDictionary)
        {
            return resourceDictionary[resourceKey];
        }

        object? resolvedResource = null;
        if (_root is FrameworkElement element)
        {
            resolvedResource = element.TryFindResource(resourceKey);
        }

        // If neither lookup finds the key, a StaticResource lookup through the XAML service
        // provider is the final fallback.
        return resolvedResource ?? new StaticResourceExtension(resourceKey).ProvideValue(serviceProvider);
    }
}
