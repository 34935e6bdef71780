/*
 * Builds the bindings that ResourceTranslateExtension returns. A key becomes a one-way binding to
 * a StringTranslationHandler, while a user binding is cloned and given a converter that translates
 * its value; both handlers re-run the binding on a language change.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using RalsaFen.Controls.MVVM;

namespace BrareVan.UI.Localization.Internal;

internal static class TranslationHelper
{
    /// <summary>
    /// BindingBase.Clone(BindingMode) is non-public, so it is reached by reflection.
    /// </summary>
    private static readonly MethodInfo _bindingCloneMethodInfo = typeof(System.Windows.Data.BindingBase)
        .GetMethod("Clone", BindingFlags.Instance | BindingFlags.NonPublic)!;

    internal static object CreateFromString(ResourceTranslateExtension extension, IServiceProvider serviceProvider)
    {
        // The handler is referenced through the binding's Source; the weak event manager alone
        // does not keep it alive.
        Binding binding = new Binding("Value")
        {
            Source = new StringTranslationHandler(extension.Key!),
            Mode = BindingMode.OneWay,
            StringFormat = extension.StringFormat,
        };
        return binding.ProvideValue(serviceProvider);
    }

    internal static object CreateFromBinding(ResourceTranslateExtension extension,
        IServiceProvider serviceProvider, IProvideValueTarget target)
    {
        // The user's binding may already be in use and sealed, so the clone is changed instead of
        // the original.
        var binding = (Binding)_bindingCloneMethodInfo.Invoke(extension.Binding!, new object[] { extension.Binding!.Mode })!;

        var targetObject = (DependencyObject)target.TargetObject;
        var targetProperty = (DependencyProperty)target.TargetProperty;

        // With no local value set, the notifier re-applies the clone each time the property
        // changes while it still has no local value.
        if (targetObject.ReadLocalValue(targetProperty).Equals(DependencyProperty.UnsetValue))
        {
            PropertyChangeNotifier notifier = new(targetObject, targetProperty.Name);
            notifier.ValueChanged += (_, _) =>
            {
                if (targetObject.ReadLocalValue(targetProperty).Equals(DependencyProperty.UnsetValue))
                {
                    BindingOperations.SetBinding(targetObject, targetProperty, binding);
                }
            };
        }

        // Replaces any converter copied from the user's binding; TranslationConverter calls that
        // converter itself before translating.
        binding.Converter = new TranslationConverter(new BindingTranslationHandler(target), extension);

        // Init binding
        var bindingExpression = (BindingExpression)binding.ProvideValue(serviceProvider);
        bindingExpression.UpdateTarget();

        return binding.ProvideValue(serviceProvider);
    }

    /// <summary>
    /// Holds the handler so that it lives as long as the binding that uses this converter.
    /// </summary>
    private class TranslationConverter : IValueConverter
    {
        private readonly TranslationManager _translationManager;
        private readonly TranslationHandlerBase _handler;
        private ResourceTranslateExtension k;

        public TranslationConverter(TranslationHandlerBase handler, ResourceTranslateExtension extension)
        {
            k = extension;
            _handler = handler;
            _translationManager = TranslationManagerProvider.GetSingletonManager();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (k.Binding?.Converter is not null)
                value = k.Binding.Converter.Convert(value, targetType, k.Binding.ConverterParameter, culture);

            // The converted value's string form is the key, so an enum value Ready looks up
            // "Ready".
            string translatedValue = _translationManager!.Translate(value is not null ? value.ToString()! : null!);

            // The default StringFormat "{0}" leaves the text unchanged, while "State: {0}" would
            // put "State: " before the translation.
            if (!string.IsNullOrEmpty(k.StringFormat))
            {
                translatedValue = string.Format(k.StringFormat, translatedValue);
            }

            return translatedValue;
        }

        /// <summary>
        /// Always throws, so the translated binding cannot write back to its source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
