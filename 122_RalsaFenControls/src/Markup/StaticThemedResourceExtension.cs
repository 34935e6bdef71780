/*
 * Markup extension that gives a XAML property a value which switches between a light and a dark
 * resource. ProvideValue resolves both keys to objects and wraps them in a ThemedResourceData. It
 * returns a binding to that object's Value and subscribes an element to ThemeChangedManager so
 * theme changes reach the data object. The XAML root seen on the first call is cached in _root and
 * reused for both resource lookup and subscription on later calls.
 */
using RalsaFen.Controls.Theming;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace RalsaFen.Controls.Markup
{
    public class StaticThemedResourceExtension : MarkupExtension
    {
        /// <summary>
        /// Root of the XAML being loaded, set once by ??=; it decides where keys are looked up and
        /// which element receives theme subscriptions.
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

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var rootProvider = serviceProvider.GetService(typeof(System.Xaml.IRootObjectProvider)) as System.Xaml.IRootObjectProvider;
            var target = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;

            _root ??= rootProvider?.RootObject;
            var targetObject = target?.TargetObject;

            if (LightResource == null)
                throw new ArgumentNullException(nameof(LightResource));

            if (DarkResource == null)
                throw new ArgumentNullException(nameof(DarkResource));

            // Inside templates and styles the target is WPF's internal shared-property
            // placeholder; returning the extension itself defers evaluation until the template is
            // applied to a real element.
            if (targetObject?.GetType().FullName == "System.Windows.SharedDp")
                return this;

            var lightResourceObject = ResolveResource(serviceProvider, LightResource);
            var darkResourceObject = ResolveResource(serviceProvider, DarkResource);

            var resourceData = new ThemedResourceData(lightResourceObject, darkResourceObject);
            // The target reads resourceData.Value through this binding rather than receiving a
            // fixed object.
            var resourceBinding = new Binding(nameof(resourceData.Value)) { Source = resourceData };

            // Subscriptions go on the XAML root when it is a FrameworkElement, else on the target
            // element; if neither is one, no theme handler is attached.
            if (_root is FrameworkElement rootElement)
            {
                SubscribeToThemeChanges(rootElement, resourceData);
            }
            else if (targetObject is FrameworkElement targetElement)
            {
                SubscribeToThemeChanges(targetElement, resourceData);
            }

            return resourceBinding.ProvideValue(serviceProvider);
        }

        private void SubscribeToThemeChanges(FrameworkElement target, ThemedResourceData resourceData)
        {
            // Unloading removes the element's handlers from ThemeChangedManager, and each Loaded
            // adds one again, so an element that is reloaded is subscribed anew.
            target.Unloaded += (_, _) => ThemeChangedManager.RemoveViewHandlers(target);
            // An element that is already loaded is subscribed and refreshed at once instead of
            // waiting for its next Loaded.
            if (target.IsLoaded)
            {
                ThemeChangedManager.AddHandlerTyped(target, resourceData.OnThemeChanged);
                resourceData.RefreshValue();
            }
            target.Loaded += (_, _) =>
            {
                ThemeChangedManager.AddHandlerTyped(target, resourceData.OnThemeChanged);
                resourceData.RefreshValue();
            };
        }

        /// <summary>
        /// Lookup order: a ResourceDictionary root is indexed directly with no fallback; a
        /// FrameworkElement root is searched with TryFindResource; if that finds nothing or the
        /// root is neither, a StaticResourceExtension resolves the key from the parser context.
        /// </summary>
        private object ResolveResource(IServiceProvider serviceProvider, object resourceKey)
        {
            if (_root is ResourceDictionary resourceDictionary)
            {
                return resourceDictionary[resourceKey];
            }

            object? result = null;
            if (_root is FrameworkElement frameworkElement)
            {
                result = frameworkElement.TryFindResource(resourceKey);
            }

            return result ?? new StaticResourceExtension(resourceKey).ProvideValue(serviceProvider);
        }
    }
}
